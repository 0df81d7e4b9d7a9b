// Stand-in for the Unity engine's state-only parts: Animator (with clip events), ParticleSystem,
// AudioSource, Material, Camera, Gizmos and the assets (Texture2D, Sprite, Font,
// AudioClip). They record what they are told so the host and tests can read it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {

	public sealed class AnimationEvent {
		public float time;
		public string functionName;
		public string stringParameter;
	}

	public class AnimationClip : Object {
		public float length;
		internal List<AnimationEvent> events = new List<AnimationEvent>();
		public void AddEvent(AnimationEvent evt) { events.Add(evt); }
	}

	public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }

	public class Animator : Behaviour {
		public float speed = 1;
		/// <summary>Under UnscaledTime the clips and their events run on the unscaled frame time.</summary>
		public AnimatorUpdateMode updateMode = AnimatorUpdateMode.Normal;
		/// <summary>Every trigger set, in order, for the host and tests to read.</summary>
		public List<string> triggers = new List<string>();
		public Dictionary<string, bool> bools = new Dictionary<string, bool>();
		public Dictionary<string, float> floats = new Dictionary<string, float>();
		/// <summary>Clips played by a trigger; their events are sent to this object after their time.</summary>
		public Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
		AnimationClip playing;
		float clipTime;
		int nextEvent;

		public void SetTrigger(string name) {
			triggers.Add(name);
			if (clips.TryGetValue(name, out AnimationClip clip)) {
				playing = clip;
				clipTime = 0;
				nextEvent = 0;
			}
		}
		public void SetBool(string name, bool value) { bools[name] = value; }
		public bool GetBool(string name) { return bools.TryGetValue(name, out bool v) && v; }
		public void SetFloat(string name, float value) { floats[name] = value; }
		public void Play(string stateName) { SetTrigger(stateName); }
		public string lastTrigger { get { return triggers.Count == 0 ? null : triggers[triggers.Count - 1]; } }

		/// <summary>The clip under "Entry", if any, plays each time the animator is enabled, as a default state does.</summary>
		void OnEnable() { if (clips.ContainsKey("Entry")) SetTrigger("Entry"); }
		void OnDisable() { playing = null; }

		void Update() {
			if (playing == null) return;
			clipTime += (updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime) * speed;
			List<AnimationEvent> events = playing.events.OrderBy(e => e.time).ToList();
			while (playing != null && nextEvent < events.Count && events[nextEvent].time <= clipTime) {
				AnimationEvent e = events[nextEvent++];
				gameObject.SendMessage(e.functionName, e.stringParameter, SendMessageOptions.DontRequireReceiver);
			}
			if (playing != null && nextEvent >= events.Count && clipTime >= playing.length) playing = null;
		}
	}

	public class ParticleSystem : Component {
		public bool isPlaying { get; private set; }
		public bool loop = true;
		public float duration = 5;
		public bool enableEmission = true;
		public int playCount { get; private set; }

		public void Play() { Play(true); }
		public void Play(bool withChildren) {
			isPlaying = true;
			playCount++;
			if (withChildren) foreach (ParticleSystem child in Children()) child.Play(false);
		}
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren) {
			isPlaying = false;
			if (withChildren) foreach (ParticleSystem child in Children()) child.Stop(false);
		}
		public void Pause() { isPlaying = false; }
		IEnumerable<ParticleSystem> Children() { return GetComponentsInChildren<ParticleSystem>(true).Where(p => p != this); }
	}

	public class AudioClip : Object {
		public float length = 1;
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float volume = 1;
		public bool loop;
		public bool playOnAwake = true;
		/// <summary>Every clip played, in order, for the host and tests to read.</summary>
		public List<AudioClip> played = new List<AudioClip>();
		float endsAt = -1;

		public bool isPlaying { get { return endsAt >= 0 && (loop || Time.realtimeSinceStartup < endsAt); } }
		public void Play() {
			if (clip == null) return;
			played.Add(clip);
			endsAt = Time.realtimeSinceStartup + clip.length;
		}
		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1); }
		public void PlayOneShot(AudioClip clip, float volumeScale) { if (clip != null) played.Add(clip); }
		public void Stop() { endsAt = -1; }
		public void Pause() { endsAt = -1; }

		void OnEnable() { if (playOnAwake) Play(); }
		void OnDisable() { Stop(); }
	}

	public class Shader : Object {
	}

	public class Material : Object {
		public Shader shader;
		public Dictionary<string, float> floats = new Dictionary<string, float>();
		public Dictionary<string, Color> colors = new Dictionary<string, Color>();

		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) {
			shader = source.shader;
			floats = new Dictionary<string, float>(source.floats);
			colors = new Dictionary<string, Color>(source.colors);
		}
		public void SetFloat(string propertyName, float value) { floats[propertyName] = value; }
		public void SetColor(string propertyName, Color color) { colors[propertyName] = color; }
	}

	public class Camera : Behaviour {
		public float fieldOfView = 60;
		/// <summary>A perspective projection onto the Screen's pixels; z is the depth in front of the camera.</summary>
		public Vector3 WorldToScreenPoint(Vector3 position) {
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float f = Screen.height / 2f / Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2);
			float z = Mathf.Abs(local.z) < 1e-5f ? 1e-5f : local.z;
			return new Vector3(Screen.width / 2f + local.x / z * f, Screen.height / 2f + local.y / z * f, local.z);
		}
		public static Camera main { get { return Engine.AllObjects().Where(g => g.activeInHierarchy && g.tag == "MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled); } }
	}

	public static class RectTransformUtility {
		public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) {
			return cam == null ? (Vector2)worldPoint : (Vector2)cam.WorldToScreenPoint(worldPoint);
		}
	}

	public static class Gizmos {
		public static Color color = Color.white;
		/// <summary>Every line drawn, as (from, to), for the host and tests to read.</summary>
		public static List<KeyValuePair<Vector3, Vector3>> lines = new List<KeyValuePair<Vector3, Vector3>>();
		public static void DrawLine(Vector3 from, Vector3 to) { lines.Add(new KeyValuePair<Vector3, Vector3>(from, to)); }
	}

	public class Texture : Object {
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture {
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		/// <summary>Takes a PNG's size from its header; other data leaves the texture as it is.</summary>
		public bool LoadImage(byte[] data) {
			if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
			width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
			height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
			return true;
		}
	}

	public class Sprite : Object {
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Vector2 pivot { get; private set; }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) {
			return new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture == null ? "" : texture.name };
		}
	}

	public class Font : Object {
		public Font() { }
		public Font(string name) { this.name = name; }
	}
}
