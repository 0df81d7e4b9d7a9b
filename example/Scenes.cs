/*
 * Builds each level in code. Register hands Engine a builder per level name. A builder starts with
 * Holder, then makes objects with Obj, Add, Many and Label, and Fill supplies any public fields
 * still left null. The static prefabs field is shared by the builders and Fill, so Holder must run
 * before anything is parented under it; otherwise those objects land active at the scene root.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The four levels, built in code as their scene files would build them. Art is blank
/// placeholders: sprites, fonts, materials and audio clips carry only a name.
/// </summary>
public static partial class Scenes {
	public static void Register() {
		Engine.AddLevel("MainMenu", MainMenu);
		Engine.AddLevel("Credits", Credits);
		Engine.AddLevel("playerSelection", PlayerSelection);
		Engine.AddLevel("singleplayer", Singleplayer);
	}

	/// <summary>The inactive holder that keeps a level's prefabs from running.</summary>
	static Transform prefabs;

	static Transform Holder() {
		prefabs = new GameObject("Prefabs").transform;
		// Inactive, so every prefab under it is inactive in the hierarchy and its components do
		// not run.
		prefabs.gameObject.SetActive(false);
		return prefabs;
	}

	public static GameObject Obj(string name, Transform parent = null, bool active = true) {
		var go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent, false);
		// The object is parented before its active state is set, so under the inactive holder it
		// stays inactive in the hierarchy even when active is true.
		go.SetActive(active);
		return go;
	}

	public static T Add<T>(string name, Transform parent = null, bool active = true) where T : Component {
		return Obj(name, parent, active).AddComponent<T>();
	}

	public static Animator Clip(Animator animator, string trigger, float length, params string[] events) {
		var clip = new AnimationClip { name = trigger, length = length };
		// The events are spread evenly over the clip, the last one at its end.
		for (int i = 0; i < events.Length; i++) clip.AddEvent(new AnimationEvent { time = length * (i + 1) / events.Length, functionName = events[i] });
		// A second clip with the same trigger replaces the first; with length 3.2 and three
		// events, they fall at about 1.07, 2.13 and 3.2 s.
		animator.clips[trigger] = clip;
		return animator;
	}

	/// <summary>
	/// Gives each still-empty public field of a component or asset type a child object carrying
	/// it (a prefab under the holder for a GameObject field named like one), or a placeholder asset.
	/// </summary>
	public static T Fill<T>(T component) where T : Component {
		foreach (FieldInfo f in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)) {
			// Fields the caller set before Fill, and HideInInspector fields, are left as they are.
			if (f.GetValue(component) != null || f.IsDefined(typeof(HideInInspector), false)) continue;
			Type t = f.FieldType;
			object value = null;
			// A field such as tentaclePrefab, or any GameObject field of a ParticleManager, goes
			// under the holder; other GameObject fields become children of the component.
			if (t == typeof(GameObject)) value = Obj(f.Name, f.Name.EndsWith("Prefab") || component is ParticleManager ? prefabs : component.transform);
			else if (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract) {
				// UI fields need their RectTransform when the object is created, so it is passed
				// to the GameObject constructor.
				GameObject child = t == typeof(RectTransform) ? new GameObject(f.Name, typeof(RectTransform)) : Obj(f.Name);
				child.transform.SetParent(component.transform, false);
				// A Transform-typed field takes the child's own transform instead of a second
				// component.
				value = typeof(Transform).IsAssignableFrom(t) ? child.transform : child.AddComponent(t);
				if (value is AudioSource source) {
					source.playOnAwake = false;
					source.clip = new AudioClip { name = f.Name };
				}
			} else if (typeof(UnityEngine.Object).IsAssignableFrom(t) && !typeof(Component).IsAssignableFrom(t) && t != typeof(UnityEngine.Object)) {
				value = Asset(t, f.Name);
			} else if (t == typeof(AnimationCurve)) {
				// A straight line from (0,0) to (1,1) with slope 1, so it returns its input, for
				// example 0.5 at 0.5.
				value = new AnimationCurve(new Keyframe(0, 0, 1, 1), new Keyframe(1, 1, 1, 1));
			}
			// Fields of other types, such as numbers, strings and arrays, stay unset.
			if (value != null) f.SetValue(component, value);
		}
		return component;
	}

	public static UnityEngine.Object Asset(Type type, string name) {
		UnityEngine.Object asset;
		if (type == typeof(Sprite)) asset = Sprite.Create(new Texture2D(64, 64) { name = name }, new Rect(0, 0, 64, 64), new Vector2(0.5f, 0.5f));
		else if (type == typeof(Material)) asset = new Material((Shader)null);
		else if (type == typeof(Texture2D)) asset = new Texture2D(64, 64);
		else asset = (UnityEngine.Object)Activator.CreateInstance(type, true);
		asset.name = name;
		return asset;
	}

	public static Sprite[] Sprites(string name, int count) {
		// Sprites("BarP1_", 4) gives BarP1_0 to BarP1_3.
		return Enumerable.Range(0, count).Select(i => (Sprite)Asset(typeof(Sprite), name + i)).ToArray();
	}

	public static T[] Many<T>(string name, Transform parent, int count, bool active = true) where T : Component {
		return Enumerable.Range(0, count).Select(i => Add<T>(name + i, parent, active)).ToArray();
	}

	public static Text Label(string name, Transform parent, string text = "", string localizeKey = null) {
		Text label = Add<Text>(name, parent);
		label.text = text;
		if (localizeKey != null) {
			Localize localize = label.gameObject.AddComponent<Localize>();
			localize.key = localizeKey;
		}
		return label;
	}

	public static Button UIButton(string name, Transform parent, Action onClick, string localizeKey = null) {
		Button button = Label(name, parent, name, localizeKey).gameObject.AddComponent<Button>();
		button.onClick.AddListener(() => onClick());
		return button;
	}

	static Camera MainCamera() {
		Camera camera = Add<Camera>("Main Camera");
		camera.tag = "MainCamera";
		camera.transform.position = new Vector3(0, 30, -20);
		camera.transform.rotation = Quaternion.Euler(55, 0, 0);
		return camera;
	}
}
