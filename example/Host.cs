using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's part of the player: registers the levels, starts at the main menu and runs frames of
/// 1/60 s, feeding keys and buttons between them as a command script says.
/// </summary>
public class Host {
	public const float FrameTime = 1f / 60f;
	public TextWriter output = Console.Out;

	public Host() {
		Engine.Reset();
		// A fixed seed, so a script plays the same way each run.
		UnityEngine.Random.seed = 1;
		Scenes.Register();
	}

	public void Start() { Engine.LoadLevelNow("MainMenu"); }

	public void Wait(float seconds) {
		for (int i = Mathf.RoundToInt(seconds / FrameTime); i > 0; i--) Engine.Frame(FrameTime);
	}

	/// <summary>Presses a key or virtual button for one frame.</summary>
	public void Press(object keyOrButton) { Hold(keyOrButton, FrameTime); }

	public void Hold(object keyOrButton, float seconds) {
		Input.Set(keyOrButton, true);
		Wait(Mathf.Max(seconds, FrameTime));
		Input.Set(keyOrButton, false);
		Wait(FrameTime);
	}

	/// <summary>Clicks a UI button: calls that public method on the active object that has it.</summary>
	public bool Click(string method) {
		foreach (GameObject go in Engine.AllObjects().Where(g => g.activeInHierarchy).ToList())
			foreach (MonoBehaviour b in go.GetComponents<MonoBehaviour>()) {
				MethodInfo m = b.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.Instance, Type.EmptyTypes);
				if (m == null) continue;
				m.Invoke(b, null);
				Wait(FrameTime);
				return true;
			}
		return false;
	}

	/// <summary>The level, the time scale and the text of every active Text.</summary>
	public string Show() {
		var texts = Engine.AllObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Text>())
			.Where(t => t.enabled && !string.IsNullOrEmpty(t.text)).Select(t => t.name + ": " + t.text.Replace("\n", " "));
		return "level " + Application.loadedLevelName + ", time scale " + Time.timeScale + "\n  " + string.Join("\n  ", texts);
	}

	/// <summary>Runs one command of the script: wait S, press KEY, hold KEY S, button NAME, click METHOD, show.</summary>
	public void Run(string line) {
		string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0 || words[0].StartsWith("#")) return;
		switch (words[0]) {
			case "wait": Wait(Number(words[1])); break;
			case "press": Press(Key(words[1])); break;
			case "hold": Hold(Key(words[1]), Number(words[2])); break;
			case "button": Press(words[1]); break;
			case "click": if (!Click(words[1])) output.WriteLine("no active object has " + words[1]); break;
			case "show": output.WriteLine(Show()); break;
			default: output.WriteLine("unknown command: " + line); break;
		}
	}

	static float Number(string text) { return float.Parse(text, System.Globalization.CultureInfo.InvariantCulture); }
	static KeyCode Key(string name) { return (KeyCode)Enum.Parse(typeof(KeyCode), name, true); }
}

public static class Program {
	public static int Main(string[] args) {
		TextReader script = args.Length > 0 ? File.OpenText(args[0]) : Console.In;
		var host = new Host();
		host.Start();
		string line;
		while ((line = script.ReadLine()) != null) host.Run(line);
		return 0;
	}
}
