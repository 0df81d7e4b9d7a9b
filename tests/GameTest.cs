using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts as a fresh run of the game: the game's static fields as they were at first
/// load, a new engine, and PlayerPrefs in a folder of its own.
/// </summary>
public abstract class GameTest : IDisposable {
	static List<KeyValuePair<FieldInfo, object>> statics;
	protected readonly Host host;
	protected readonly string folder = Path.Combine(Path.GetTempPath(), "arena-test-" + Guid.NewGuid().ToString("N"));

	protected GameTest() {
		IEnumerable<FieldInfo> fields = typeof(Player).Assembly.GetTypes().Where(t => !t.IsGenericTypeDefinition)
			.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
			.Where(f => !f.IsLiteral && !f.IsInitOnly);
		if (statics == null) statics = fields.Select(f => new KeyValuePair<FieldInfo, object>(f, f.GetValue(null))).ToList();
		foreach (var s in statics) s.Key.SetValue(null, s.Value);
		Directory.CreateDirectory(folder);
		Application.persistentDataPath = folder;
		Debug.echo = false;
		Time.timeScale = 1;
		host = new Host { output = new StringWriter() };
	}

	public void Dispose() { Directory.Delete(folder, true); }

	/// <summary>Opens the game level directly, as the level allows, with the language loaded and the in-game hints off unless asked for.</summary>
	protected void Arena(PlayerType second = PlayerType.None, bool hints = false) {
		Localize.load();
		UIManager.playerTwoType = second;
		TutorialUI.runTutorial = false;
		TutorialManager.runInGameTutorial = hints;
		Engine.LoadLevelNow("singleplayer");
		host.Wait(0.1f);
	}

	/// <summary>Runs frames until the condition holds, at most the given seconds; false if it never does.</summary>
	protected bool Until(Func<bool> done, float seconds = 10) {
		for (float t = 0; t < seconds && !done(); t += Host.FrameTime) host.Wait(Host.FrameTime);
		return done();
	}

	protected static void NoExceptions() { Assert.DoesNotContain(Debug.log, l => l.StartsWith("Exception")); }

	/// <summary>The active objects' components of a type.</summary>
	protected static T[] All<T>() where T : Component {
		return Engine.AllObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<T>()).ToArray();
	}
	protected static T One<T>() where T : Component { return All<T>().Single(); }
	protected static GameObject Find(string name) { return Engine.AllObjects().First(g => g.name == name); }
}
