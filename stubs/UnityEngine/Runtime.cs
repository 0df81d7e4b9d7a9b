// Stand-in for the Unity engine's runtime services: Time, Input, Application, Debug, PlayerPrefs
// (kept in a file), Resources (read from the build output), WWW (files and real HTTP) and Screen.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine {

	public enum KeyCode {
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt
	}

	public static class Time {
		public static float deltaTime { get { return inFixed ? fixedDeltaTime * timeScale : frameDelta; } }
		public static float unscaledDeltaTime { get; private set; }
		public static float time { get { return inFixed ? Engine.fixedTime : frameTime; } }
		public static float timeScale = 1;
		public static float fixedDeltaTime = Engine.fixedStep;
		/// <summary>The host's unscaled clock, so runs repeat exactly.</summary>
		public static float realtimeSinceStartup { get; private set; }
		public static int frameCount { get { return Engine.frameCount; } }
		internal static bool inFixed;
		static float frameDelta, frameTime;

		internal static void Advance(float dt) {
			unscaledDeltaTime = dt;
			realtimeSinceStartup += dt;
			frameDelta = dt * timeScale;
			frameTime += frameDelta;
		}
		internal static void Reset() { timeScale = 1; realtimeSinceStartup = frameDelta = frameTime = 0; inFixed = false; }
	}

	public static class Input {
		static HashSet<object> held = new HashSet<object>(), down = new HashSet<object>(), up = new HashSet<object>();
		static List<KeyValuePair<object, bool>> pending = new List<KeyValuePair<object, bool>>();

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
		/// <summary>
		/// A button is down here only if the host passed that exact name to Set; Unity maps button
		/// names to keys and axes from its input settings.
		/// </summary>
		public static bool GetButtonDown(string buttonName) { return down.Contains(buttonName); }

		/// <summary>The host presses (true) or releases (false) a KeyCode or a virtual button name; seen from the next frame.</summary>
		public static void Set(object keyOrButton, bool pressed) { pending.Add(new KeyValuePair<object, bool>(keyOrButton, pressed)); }

		internal static void BeginFrame() {
			down.Clear();
			up.Clear();
			foreach (var p in pending) {
				if (p.Value && held.Add(p.Key)) down.Add(p.Key);
				if (!p.Value && held.Remove(p.Key)) up.Add(p.Key);
			}
			pending.Clear();
		}
		internal static void Reset() { held.Clear(); down.Clear(); up.Clear(); pending.Clear(); }
	}

	public static class Application {
		public static int loadedLevel { get; internal set; } = -1;
		public static string loadedLevelName { get; internal set; } = "";
		public static int targetFrameRate = -1;
		/// <summary>The build output folder; the host may point it elsewhere.</summary>
		public static string dataPath = AppContext.BaseDirectory.TrimEnd('/', '\\');
		/// <summary>Where PlayerPrefs are kept; the host or a test may point it elsewhere.</summary>
		public static string persistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "arena");
		/// <summary>Every ExternalCall, as "function(arg, ...)".</summary>
		public static List<string> externalCalls = new List<string>();

		public static void LoadLevel(int index) { Engine.RequestLevel(index); }
		public static void LoadLevel(string name) {
			int index = Engine.LevelIndex(name);
			if (index < 0) Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
			else Engine.RequestLevel(index);
		}
		/// <summary>
		/// Unity calls a JavaScript function in the hosting web page; this stub only records the
		/// call text and logs it.
		/// </summary>
		public static void ExternalCall(string functionName, params object[] args) {
			string call = functionName + "(" + string.Join(", ", args) + ")";
			externalCalls.Add(call);
			Debug.Log("ExternalCall " + call);
		}
		internal static void Reset() { loadedLevel = -1; loadedLevelName = ""; externalCalls.Clear(); }
	}

	public static class Debug {
		/// <summary>Every line logged, for the host and tests to read.</summary>
		public static List<string> log = new List<string>();
		public static bool echo = true;

		static void Write(string kind, object message) {
			string line = kind + (message == null ? "Null" : message.ToString());
			log.Add(line);
			if (echo) Console.Error.WriteLine(line);
		}
		public static void Log(object message) { Write("", message); }
		public static void Log(object message, Object context) { Write("", message); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogWarning(object message, Object context) { Write("Warning: ", message); }
		public static void LogError(object message) { Write("Error: ", message); }
		public static void LogError(object message, Object context) { Write("Error: ", message); }
		public static void LogException(Exception exception) { Write("Exception: ", exception); }
		/// <summary>
		/// These draw nothing in this stub; Unity draws the line in the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
	}

	public static class PlayerPrefs {
		static Dictionary<string, string> values;
		static string file { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		static Dictionary<string, string> Values {
			get {
				if (values == null) {
					values = new Dictionary<string, string>();
					if (File.Exists(file))
						foreach (string line in File.ReadAllLines(file)) {
							int tab = line.IndexOf('\t');
							if (tab > 0) values[line.Substring(0, tab)] = line.Substring(tab + 1);
						}
				}
				return values;
			}
		}
		/// <summary>Forgets what was read, so the next call reads the file of the current persistentDataPath.</summary>
		public static void Reload() { values = null; }

		static string Get(string key) { return Values.TryGetValue(key, out string v) ? v : null; }
		/// <summary>
		/// Every change is written to the file at once here; Unity keeps changes in memory until
		/// Save or a normal quit.
		/// </summary>
		static void Set(string key, string value) { Values[key] = value; Save(); }

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { return int.TryParse(Get(key), out int v) ? v : defaultValue; }
		public static void SetInt(string key, int value) { Set(key, value.ToString()); }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteAll() { Values.Clear(); Save(); }
		public static void Save() {
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllLines(file, Values.Select(p => p.Key + "\t" + p.Value.Replace("\n", " ")));
		}
	}

	public class TextAsset : Object {
		public string text { get; internal set; }
		public byte[] bytes { get; internal set; }
	}

	public static class Resources {
		static string root { get { return Path.Combine(Application.dataPath, "Resources"); } }

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		public static Object Load(string path, Type systemTypeInstance) {
			string dir = Path.GetDirectoryName(Path.Combine(root, path));
			if (!Directory.Exists(dir)) return null;
			// The first file of that name with any extension is taken, whatever type was asked
			// for; Unity returns only an asset of the requested type and null otherwise.
			string file = Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault();
			return file == null ? null : Asset(file, systemTypeInstance);
		}

		static Object Asset(string file, Type type) {
			string name = Path.GetFileNameWithoutExtension(file);
			byte[] data = File.ReadAllBytes(file);
			if (type == typeof(Sprite)) {
				var texture = new Texture2D(1, 1) { name = name };
				texture.LoadImage(data);
				return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
			}
			if (type == typeof(Texture2D) || type == typeof(Texture)) {
				var texture = new Texture2D(1, 1) { name = name };
				texture.LoadImage(data);
				return texture;
			}
			// The clip carries only the file's name and none of its sound, unlike Unity, which
			// loads the audio.
			if (type == typeof(AudioClip)) return new AudioClip { name = name };
			if (type == typeof(Font)) return new Font(name);
			if (type == typeof(Object) || type == typeof(TextAsset))
				return new TextAsset { name = name, bytes = data, text = System.Text.Encoding.UTF8.GetString(data) };
			// Any other type gets an empty instance holding nothing from the file; Unity would
			// load the asset's contents.
			var asset = (Object)Activator.CreateInstance(type, true);
			asset.name = name;
			return asset;
		}
	}

	public sealed class WWWForm {
		internal List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
	}

	/// <summary>Reads a file (a path or file:// URL) or does a real HTTP GET, or a form POST when given a form.</summary>
	public class WWW {
		static readonly HttpClient client = new HttpClient();
		readonly Task<byte[]> request;
		public string url { get; private set; }

		public WWW(string url) : this(url, null) { }
		public WWW(string url, WWWForm form) {
			this.url = url;
			if (url.StartsWith("http://") || url.StartsWith("https://")) {
				request = form == null ? Fetch(client.GetAsync(url)) : Fetch(client.PostAsync(url, new FormUrlEncodedContent(form.fields)));
			} else {
				string path = url.StartsWith("file://") ? url.Substring(7) : url;
				// Read at once rather than on a worker thread, so runs repeat exactly whatever the machine's load.
				try { request = Task.FromResult(File.ReadAllBytes(path)); } catch (Exception e) { request = Task.FromException<byte[]>(e); }
			}
		}
		static async Task<byte[]> Fetch(Task<HttpResponseMessage> send) {
			HttpResponseMessage response = await send;
			if (!response.IsSuccessStatusCode) throw new Exception((int)response.StatusCode + " " + response.ReasonPhrase);
			return await response.Content.ReadAsByteArrayAsync();
		}

		/// <summary>Done when the request has ended; the host's frames go on meanwhile.</summary>
		public bool isDone { get { return request.IsCompleted; } }
		public string error {
			get {
				if (!request.IsCompleted || !request.IsFaulted) return null;
				Exception e = request.Exception.GetBaseException();
				return e is FileNotFoundException || e is DirectoryNotFoundException ? "Couldn't open file " + url : e.Message;
			}
		}
		public byte[] bytes { get { return isDone && !request.IsFaulted ? request.Result : new byte[0]; } }
		public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
		public Texture2D texture {
			get {
				var t = new Texture2D(1, 1);
				LoadImageIntoTexture(t);
				return t;
			}
		}
		public void LoadImageIntoTexture(Texture2D tex) { tex.LoadImage(bytes); }
	}

	public static class Screen {
		/// <summary>
		/// Fixed sizes in this stub; Unity reports the current window or display size.
		/// </summary>
		public static int width = 1280;
		public static int height = 720;
	}
}
