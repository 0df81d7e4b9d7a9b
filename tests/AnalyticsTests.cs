/*
 * Checks that the game's analytics forms reach a local analytics server through an HTTP proxy, and
 * that each reply is logged. The test points the default proxy at that server, submits the three
 * forms and waits for three success lines in Debug.log. It then matches those lines against the
 * server's log file and checks the fields of each form, which is parsed from JSON and keyed by its
 * "game" value. WaitForLog drives host frames and sleeps in real time so the network replies can
 * arrive between frames.
 */
using System.Collections.Generic;
using Stopwatch = System.Diagnostics.Stopwatch;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.Json;
using System.Threading;
using UnityEngine;
using Xunit;

public class AnalyticsTests : GameTest {
	[Fact]
	public void SubmitsPostTheFormsThroughTheProxyAndLogTheReply() {
		string file = Path.Combine(folder, "analytics.log");
		// Port 0 lets the OS pick a free port, which is read back from LocalEndpoint on the next
		// line.
		using var server = AnalyticsServer.Start(0, file, TextWriter.Null);
		// WWW's client takes the default proxy at its first request, so this comes before any.
		HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + ((IPEndPoint)server.LocalEndpoint).Port);
		host.Start();
		var analytics = new GameObject("Analytics").AddComponent<Analytics>();
		analytics.surivalType = PlayerType.Metalhead; analytics.survivalDeath = "Lamp";
		analytics.survivalSkulls = 3; analytics.survivalKilledEnemies = 12; analytics.survivalGameTimer = 61.5f;
		analytics.lastManGameTimer = 90.25f; analytics.lastManTotalWoodHits = 4; analytics.lastManTotalTripleCombo = 2;
		analytics.arenaPlayer2Kills = 7; analytics.arenaPlayer3Skulls = 1; analytics.arenaTotalKills = 9;
		analytics.submitSurvivalData(); analytics.submitLastManData(); analytics.submitArenaData();
		string[] replies = WaitForLog("WWW Ok!: ", 3);
		server.Stop();

		string[] lines = File.ReadAllLines(file);
		// Substring(9) strips the 9-character "WWW Ok!: " prefix; both sides are sorted, so the
		// order the replies arrive in doesn't matter.
		Assert.Equal(lines.OrderBy(l => l), replies.Select(r => r.Substring(9)).OrderBy(l => l));
		var forms = lines.Select(l => JsonSerializer.Deserialize<Dictionary<string, string>>(l)).ToDictionary(f => f["game"]);
		Assert.Equal(new[] { "arena", "lastman", "survival" }, forms.Keys.OrderBy(k => k));
		Assert.Equal(("Metalhead", "Lamp", 61.5f.ToString(), "12", "3"), (forms["survival"]["type"], forms["survival"]["death"],
			forms["survival"]["totalTime"], forms["survival"]["totalEnemies"], forms["survival"]["totalSkulls"]));
		Assert.Equal((90.25f.ToString(), "4", "2", "0"), (forms["lastman"]["totalTime"], forms["lastman"]["totalWood"],
			forms["lastman"]["totalTripleKills"], forms["lastman"]["totalSelfKills"]));
		Assert.Equal(("7", "1", "9", "0"), (forms["arena"]["player2Kills"], forms["arena"]["player3Skulls"],
			forms["arena"]["totalKills"], forms["arena"]["player1Kills"]));
		// Fields never set, such as player1Kills, are still sent, here as "0".
		Assert.Equal(14, forms["arena"].Count);

		// The server is gone, so the proxy's port is closed: the submit logs the error.
		analytics.submitSurvivalData();
		// Substring(11) strips "WWW Error: ", and what remains must be a non-empty error text.
		Assert.NotEqual("", WaitForLog("WWW Error: ", 1)[0].Substring(11));
	}

	/// <summary>Runs frames until `count` lines start with `prefix` (at most 10 s of real time).</summary>
	string[] WaitForLog(string prefix, int count) {
		var clock = Stopwatch.StartNew();
		// Stops once `count` matching lines exist or 10 s pass; the exact-count assert below then
		// fails on too few or too many.
		while (Debug.log.Count(l => l.StartsWith(prefix)) < count && clock.ElapsedMilliseconds < 10000) {
			host.Wait(Host.FrameTime);
			Thread.Sleep(5);
		}
		string[] found = Debug.log.Where(l => l.StartsWith(prefix)).ToArray();
		Assert.Equal(count, found.Length);
		return found;
	}
}
