// Stand-in for the Unity engine's player loop, run headless: the host registers the levels, feeds
// input and calls Frame; this sends the lifecycle messages, runs coroutines, invokes, physics,
// deferred destruction and level loads in Unity's order.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine {

	public static class Engine {
		internal class Invocation { public MonoBehaviour owner; public string method; public float at, repeat; }

		internal static List<GameObject> roots = new List<GameObject>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<Invocation> invokes = new List<Invocation>();
		internal static List<Object> destroyQueue = new List<Object>();
		internal static List<KeyValuePair<float, Object>> delayedDestroys = new List<KeyValuePair<float, Object>>();
		internal static List<Action> endOfFrame = new List<Action>();
		static List<KeyValuePair<string, Action>> levels = new List<KeyValuePair<string, Action>>();
		static int pendingLevel = -1;
		internal static int frameCount;
		internal static float fixedTime;
		internal static bool building;
		internal const float fixedStep = 0.02f;

		/// <summary>Registers a level in build order; build makes its objects, as the scene file would.</summary>
		public static void AddLevel(string name, Action build) { levels.Add(new KeyValuePair<string, Action>(name, build)); }
		public static int LevelIndex(string name) { return levels.FindIndex(l => l.Key == name); }
		internal static void RequestLevel(int index) {
			if (index < 0 || index >= levels.Count) { Debug.LogError("Level " + index + " couldn't be loaded"); return; }
			pendingLevel = index;
		}

		/// <summary>Forgets every object, level, key, time and log line, for a fresh start in one process.</summary>
		public static void Reset() {
			// The old objects are gone, as when the player quits: they compare equal to null, so registries that hold them drop them.
			foreach (GameObject go in AllObjects().ToList()) {
				go.destroyed = true;
				foreach (Component c in go.components) c.destroyed = true;
			}
			roots.Clear(); coroutines.Clear(); invokes.Clear(); destroyQueue.Clear(); delayedDestroys.Clear();
			endOfFrame.Clear(); levels.Clear(); pendingLevel = -1; frameCount = 0; fixedTime = 0;
			Time.Reset(); Input.Reset(); Debug.log.Clear(); Application.Reset(); PlayerPrefs.Reload(); Physics.Reset();
		}

		/// <summary>Loads the level at once, as the player does on start.</summary>
		public static void LoadLevelNow(string name) {
			pendingLevel = LevelIndex(name);
			LoadPendingLevel();
		}

		public static IEnumerable<GameObject> AllObjects() {
			var stack = new Stack<Transform>(roots.Select(r => r.transform).Reverse());
			while (stack.Count > 0) {
				Transform t = stack.Pop();
				if (t.destroyed) continue;
				yield return t.gameObject;
				for (int i = t.children.Count - 1; i >= 0; i--) stack.Push(t.children[i]);
			}
		}
		static List<Behaviour> Behaviours() {
			var list = new List<Behaviour>();
			foreach (GameObject go in AllObjects().ToList())
				if (go.activeInHierarchy) list.AddRange(go.components.OfType<Behaviour>());
			return list;
		}

		/// <summary>Runs one frame of dt unscaled seconds.</summary>
		public static void Frame(float dt) {
			frameCount++;
			Time.Advance(dt);
			Input.BeginFrame();
			float target = Time.time;
			while (fixedTime + fixedStep <= target + 1e-6f) {
				fixedTime += fixedStep;
				Time.inFixed = true;
				foreach (Behaviour b in StartPending()) if (Live(b)) Call(b, "FixedUpdate");
				Physics.Step(fixedStep);
				Time.inFixed = false;
			}
			foreach (Behaviour b in StartPending()) if (Live(b)) Call(b, "Update");
			RunInvokes();
			// A coroutine that yields any value outside this list or WaitForEndOfFrame, such as a
			// plain object or a WaitForFixedUpdate, is never resumed by this stub, while Unity
			// resumes a plain object on the next frame and a WaitForFixedUpdate after the next
			// physics step.
			RunCoroutines(c => c.waitFor == null || c.waitFor is int || c.waitFor is WaitForSeconds || c.waitFor is WWW || c.waitFor is Coroutine);
			foreach (Behaviour b in StartPending()) if (Live(b)) Call(b, "LateUpdate");
			foreach (Action a in endOfFrame.ToArray()) a();
			endOfFrame.Clear();
			RunCoroutines(c => c.waitFor is WaitForEndOfFrame);
			foreach (var d in delayedDestroys.Where(d => d.Key <= Time.time).ToList()) { delayedDestroys.Remove(d); destroyQueue.Add(d.Value); }
			while (destroyQueue.Count > 0) {
				Object o = destroyQueue[0];
				destroyQueue.RemoveAt(0);
				DestroyNow(o);
			}
			LoadPendingLevel();
		}

		static void LoadPendingLevel() {
			if (pendingLevel < 0) return;
			int index = pendingLevel;
			pendingLevel = -1;
			foreach (GameObject go in roots.ToArray()) if (!go.keepOnLoad) DestroyNow(go);
			Application.loadedLevel = index;
			Application.loadedLevelName = levels[index].Key;
			var kept = roots.ToList();
			building = true;
			try { levels[index].Value(); } finally { building = false; }
			// Like a scene file: every object exists before the first Awake.
			foreach (GameObject go in roots.Except(kept).ToList()) if (go.activeInHierarchy) ActiveChanged(go, true);
			foreach (GameObject go in roots.ToArray())
				foreach (MonoBehaviour b in go.GetComponentsInChildren<MonoBehaviour>()) Call(b, "OnLevelWasLoaded", index);
		}

		// Every enabled behaviour gets Start before any FixedUpdate, Update or LateUpdate that follows.
		static List<Behaviour> StartPending() {
			List<Behaviour> list = Behaviours();
			foreach (Behaviour b in list)
				if (!b.started && Live(b)) {
					b.started = true;
					Call(b, "Start");
				}
			return list;
		}
		static bool Live(Behaviour b) { return b.enabled && !b.destroyed && b.gameObject.activeInHierarchy; }

		// ---- lifecycle ----

		internal static void Activate(Component c) {
			if (building || !(c is Behaviour b) || b.destroyed) return;
			if (!b.awoken) {
				b.awoken = true;
				Call(b, "Awake");
			}
			if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) Call(b, "OnEnable");
		}

		internal static void ActiveChanged(GameObject go, bool nowActive) {
			if (building) return;
			var objects = new List<GameObject>();
			Collect(go, objects);
			if (nowActive) {
				foreach (GameObject g in objects)
					foreach (Component c in g.components.ToArray()) if (g.activeInHierarchy) Activate(c);
			} else {
				foreach (GameObject g in objects) {
					StopRoutines(g);
					foreach (Behaviour b in g.components.OfType<Behaviour>().ToArray())
						if (b.enabled && b.awoken) Call(b, "OnDisable");
				}
			}
		}
		static void Collect(GameObject go, List<GameObject> into) {
			into.Add(go);
			foreach (Transform child in go.transform.children.ToArray())
				if (child.gameObject.activeSelf) Collect(child.gameObject, into);
		}
		static void StopRoutines(GameObject go) {
			foreach (Coroutine c in coroutines) if (c.owner.gameObject == go) c.done = true;
			invokes.RemoveAll(i => i.owner.gameObject == go);
		}

		internal static void DestroyNow(Object o) {
			if (ReferenceEquals(o, null) || o.destroyed) return;
			if (o is GameObject go) {
				foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
				bool active = go.activeInHierarchy;
				foreach (Component c in go.components.ToArray().Reverse()) DestroyComponent(c, active);
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
				else roots.Remove(go);
				go.destroyed = true;
			} else if (o is Transform t) {
				// Destroying a Transform destroys its whole GameObject here; Unity instead
				// refuses, logging an error that the Transform can't be destroyed, and leaves the
				// object in place.
				DestroyNow(t.gameObject);
			} else if (o is Component comp) {
				DestroyComponent(comp, comp.gameObject.activeInHierarchy);
				comp.gameObject.components.Remove(comp);
			} else {
				o.destroyed = true;
			}
		}
		static void DestroyComponent(Component c, bool active) {
			if (c.destroyed) return;
			if (c is Behaviour b) {
				if (active && b.enabled && b.awoken) Call(b, "OnDisable");
				if (b.awoken) Call(b, "OnDestroy");
				coroutines.ForEach(r => { if (r.owner == b) r.done = true; });
				invokes.RemoveAll(i => i.owner == b);
			}
			c.destroyed = true;
		}

		// ---- messages ----

		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		internal static MethodInfo FindMethod(Type type, string name) {
			if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(m => m.Name == name && m.GetParameters().Length <= 1).OrderBy(m => m.GetParameters().Length).FirstOrDefault();
			return methods[(type, name)] = found;
		}

		/// <summary>Calls the named method on the component if it has one; a coroutine method is started.</summary>
		internal static bool Call(Component target, string name, object arg = null) {
			MethodInfo m = FindMethod(target.GetType(), name);
			if (m == null) return false;
			ParameterInfo[] ps = m.GetParameters();
			object result;
			try {
				result = m.Invoke(target, ps.Length == 0 ? null : new[] { arg });
			} catch (TargetInvocationException e) {
				Debug.LogException(e.InnerException);
				return true;
			}
			if (result is IEnumerator routine && target is MonoBehaviour mb) StartCoroutine(mb, routine);
			return true;
		}

		// ---- coroutines and invokes ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine) {
			var c = new Coroutine { routine = routine, owner = owner };
			if (!owner.gameObject.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				c.done = true;
				return c;
			}
			coroutines.Add(c);
			Step(c);
			return c;
		}

		static void Step(Coroutine c) {
			bool more;
			try {
				more = c.routine.MoveNext();
			} catch (Exception e) {
				Debug.LogException(e);
				more = false;
			}
			if (!more) { c.done = true; return; }
			c.waitFor = c.routine.Current;
			if (c.waitFor is WaitForSeconds w) c.resumeAt = Time.time + w.seconds;
		}

		static bool Due(Coroutine c) {
			switch (c.waitFor) {
				case WaitForSeconds _: return Time.time >= c.resumeAt;
				case WWW www: return www.isDone;
				case Coroutine other: return other.done;
				default: return true;
			}
		}

		static void RunCoroutines(Func<Coroutine, bool> kind) {
			foreach (Coroutine c in coroutines.ToArray()) {
				if (c.done || !kind(c) || !Due(c)) continue;
				if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { c.done = true; continue; }
				Step(c);
			}
			coroutines.RemoveAll(c => c.done);
		}

		static void RunInvokes() {
			foreach (Invocation i in invokes.Where(i => i.at <= Time.time).OrderBy(i => i.at).ToList()) {
				if (!invokes.Contains(i)) continue;
				if (i.repeat > 0) i.at += i.repeat; else invokes.Remove(i);
				if (!i.owner.destroyed) Call(i.owner, i.method);
			}
		}

		/// <summary>Like Unity's serializer, gives empty serialized fields an empty array, list, string or serializable object.</summary>
		internal static void InitSerialized(object target) {
			for (Type t = target.GetType(); t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (f.IsNotSerialized || !f.IsPublic && !f.IsDefined(typeof(SerializeField)) || f.GetValue(target) != null) continue;
					Type type = f.FieldType;
					// Only array, string, List<T> and AnimationCurve fields are filled in; a null
					// field of a custom serializable class stays null in this stub, while Unity's
					// serializer gives it a new instance.
					if (type.IsArray) f.SetValue(target, Array.CreateInstance(type.GetElementType(), 0));
					else if (type == typeof(string)) f.SetValue(target, "");
					else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) || type == typeof(AnimationCurve))
						f.SetValue(target, Activator.CreateInstance(type));
				}
		}

		// ---- cloning ----

		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation) {
			if (!(original is GameObject) && !(original is Component)) {
				var copy = (Object)Activator.CreateInstance(original.GetType(), true);
				CopyFields(original, copy, new Dictionary<object, object>());
				copy.name = original.name + "(Clone)";
				return copy;
			}
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject clone = CloneHierarchy(source, null, map);
			foreach (var pair in map.ToList()) if (pair.Key is Component c) CopyFields(c, pair.Value, map);
			clone.name = source.name + "(Clone)";
			clone.transform.localPosition = position ?? source.transform.position;
			clone.transform.localRotation = rotation ?? source.transform.rotation;
			roots.Add(clone);
			if (clone.activeInHierarchy) ActiveChanged(clone, true);
			return (Object)map[original];
		}

		static GameObject CloneHierarchy(GameObject source, Transform parent, Dictionary<object, object> map) {
			var go = new GameObject(false) { name = source.name };
			CopyFields(source, go, map, typeof(Object));
			map[source] = go;
			foreach (Component c in source.components) {
				if (c.destroyed) continue;
				var copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.Attach(go);
				map[c] = copy;
			}
			go.transform.AttachClone(parent);
			foreach (Transform child in source.transform.children) CloneHierarchy(child.gameObject, go.transform, map);
			return go;
		}

		static void CopyFields(object from, object to, Dictionary<object, object> map, Type stopAt = null) {
			for (Type t = from.GetType(); t != null && t != typeof(object) && t != stopAt; t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					object value = f.GetValue(from);
					// The engine's own parts copy their tables; like Unity, a script's fields that it
					// doesn't serialize keep the copy's own initial value.
					if (value is IDictionary && t.Assembly == typeof(Engine).Assembly) value = Activator.CreateInstance(value.GetType(), value);
					else if (f.IsNotSerialized || value is Delegate || value is IEnumerable && !(value is string) && !(value is IList) && !(value is Object)) continue;
					// Apart from fields marked NonSerialized, delegates and collections that are
					// not lists, every field is copied, including private ones without
					// SerializeField and fields of types Unity can't serialize; Unity's
					// Instantiate leaves those at the clone's own initial values.
					f.SetValue(to, Remap(value, map));
				}
			}
		}

		static object Remap(object value, Dictionary<object, object> map) {
			if (value == null) return null;
			if (value is Object o) return map.TryGetValue(o, out object mapped) ? mapped : o;
			if (value is Array array) {
				Array copy = (Array)array.Clone();
				for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
				return copy;
			}
			Type type = value.GetType();
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) {
				var list = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value) list.Add(Remap(item, map));
				return list;
			}
			// Values of UnityEngine types come back unchanged, so a class such as AnimationCurve
			// ends up shared by the original and the clone here, whereas Unity's Instantiate gives
			// the clone its own copy of the curve.
			if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type.Namespace == "UnityEngine") return value;
			if (!type.IsValueType && !type.IsSerializable || (type.Namespace ?? "").StartsWith("System")) return value;
			{
				object copy = type.IsValueType ? value : RuntimeHelpers.GetUninitializedObject(type);
				for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						f.SetValue(copy, Remap(f.GetValue(value), map));
				return copy;
			}
			return value;
		}
	}
}
