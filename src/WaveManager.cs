/*
 * Runs the enemy waves of a round. It keeps pre-built pools of horse, lamp and fan enemies, builds
 * a list of spawn items for the current wave index, and feeds that list to a coroutine that spawns
 * each item at a door, pausing on wait items. Update starts a wave whenever no wave is running and
 * waveIndex is zero or more, so nothing happens until reset sets waveIndex to 0. When the list is
 * empty and every enemy is dead, the coroutine may place a bonus heart, advances waveIndex, shows
 * the wave banner, and after a break clears isProcessingWave so that Update builds the next wave.
 * Three countdown fields in Update chain the greeting text, the wave label and the wave count
 * label into a timed show-and-hide sequence.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// Kinds of spawn item. Horse is the first member and so the default value, which means a WaveItem
/// built with only a position spawns a horse. LampWait, HorseWait and FanWait each spawn one enemy
/// and then hold the wave until no enemy is alive. Wait spawns nothing and pauses the wave for four
/// seconds. RandomEnemy is turned into a lamp, horse or fan at the moment it is processed.
/// </summary>
public enum WaveEnemy
{
	Horse,
	Lamp,
	Cleaner,
	LampWait,
	HorseWait,
	FanWait,
	Fan,
	Wait,
	Tentacle,
	RandomEnemy,
	Tornado
}

/// <summary>
/// Spawn door of an item. Door01 is 0, so casting Door01 to Door06 gives indices 0 to 5 into
/// enemyDoors directly. Random asks getNextDoor for a door. NotDefined casts to -1, which
/// processWave treats as no door, so it skips the spawn.
/// </summary>
public enum WavePosition
{
	NotDefined = -1,
	Door01,
	Door02,
	Door03,
	Door04,
	Door05,
	Door06,
	Random
}

/// <summary>
/// One entry of a wave list: what to spawn and where. Both fields default to their zero value, so
/// an item with only position set is a horse, and an item with no position set would use Door01
/// rather than NotDefined.
/// </summary>
public struct WaveItem
{
	public WaveEnemy enemy;
	public WavePosition position;
}

public class WaveManager : MonoBehaviour
{
	/// <summary>
	/// Prefabs instantiated into the pools in Awake. Index 0 must carry a Horse component, 1 a Lamp
	/// and 2 a Fan, because GetComponent on each result goes straight into the matching typed pool.
	/// </summary>
	public GameObject[] enemyPrefab;
	/// <summary>
	/// Pool sizes, using the same index as enemyPrefab: entry 0 for horses, 1 for lamps, 2 for
	/// fans. Awake and reset read only these first three entries. Each count caps how many enemies
	/// of that kind can be active at once, because a spawn that finds no inactive pool slot
	/// produces nothing.
	/// </summary>
	public int[] numberOfEnemies = new int[5];
	/// <summary>
	/// Spawn points indexed by door number 0 to 5; entry 2 also places the bonus heart. Random
	/// doors for fans are drawn only from 0 to 3.
	/// </summary>
	public Transform[] enemyDoors;
	/// <summary>
	/// Index of the wave being run or about to run. At -1 Update starts nothing. reset sets it to 0
	/// to begin play, and processWave raises it by one after each cleared wave, which selects the
	/// next scripted or randomized list.
	/// </summary>
	[HideInInspector]
	public int waveIndex = -1;
	public Text waveCountLabel;
	public Animator goodMorningText;
	public Animator waveLabelAnimator;
	public Animator waveCountLabelAnimator;
	public Animator ugBottom;
	public Animator ugLeft;
	public Animator ugRight;
	/// <summary>
	/// Pickup placed at door 2 by spawnBonusHeart. Its active state is the check that keeps a
	/// second heart from being placed while one is still out.
	/// </summary>
	public Heart bonusHeart;

	/// <summary>
	/// Pools filled once in Awake. A pooled enemy counts as free while its GameObject is inactive
	/// in the hierarchy.
	/// </summary>
	private Horse[] horsePool;
	private Lamp[] lampPool;
	private Fan[] fanPool;
	/// <summary>
	/// True from the first line of processWave until its final step. While it is set, Update
	/// neither builds nor starts another wave.
	/// </summary>
	private bool isProcessingWave;
	/// <summary>
	/// Remaining items of the running wave; processWave consumes it from the front.
	/// </summary>
	private BetterList<WaveItem> currentWave;
	/// <summary>
	/// Doors used since the last Wait item or the last failed door pick. getNextDoor draws around
	/// these, so spawns between two pauses tend to land on different doors. Fixed positions are
	/// added without a check, so size counts entries, not distinct doors.
	/// </summary>
	private BetterList<int> lastDoors = new BetterList<int>();
	private int randomWaveCount;
	/// <summary>
	/// Shared list created in Start, set to null in OnDestroy and emptied by reset. No code in this
	/// class adds to it.
	/// </summary>
	public static BetterList<Enemy> activeEnemies;
	/// <summary>
	/// Countdowns in seconds, ticked by Update. Each one fires its action once, on the frame it
	/// crosses from positive to zero or below; a value of zero means idle.
	/// </summary>
	private float timerToShowWaveCount;
	private float timerToHideWaveInterface;
	private float timerToHideGoodMorningText;
	/// <summary>
	/// Keeps the bonus heart chance at 80 percent until the first heart has actually spawned. reset
	/// sets it back.
	/// </summary>
	private bool firstBonusHeart = true;

	/// <summary>
	/// Backing field for Instance: set by the last WaveManager to run Awake and cleared in
	/// OnDestroy.
	/// </summary>
	private static WaveManager _instance = null;
	public static WaveManager Instance {
		get {
			return _instance;
		}
	}

	/// <summary>
	/// Sets Instance and builds the three enemy pools once. Each prefab is instantiated at the
	/// origin, parented to this object and deactivated, so a later spawn only repositions and
	/// activates an existing instance.
	/// </summary>
	void Awake ()
	{
		_instance = this;

		// The code below reads indices 0, 1 and 2 of both numberOfEnemies and enemyPrefab, so each
		// array has to hold at least three entries.
		if (numberOfEnemies.Length > 0) {
			horsePool = new Horse[numberOfEnemies [0]];

			for (int i = 0; i < numberOfEnemies[0]; i++) {
				horsePool [i] = GameObject.Instantiate (enemyPrefab [0], new Vector3 (0, 0, 0), Quaternion.identity).GetComponent <Horse> ();
				horsePool [i].transform.parent = this.transform;
				horsePool [i].gameObject.SetActive (false);
			}

			lampPool = new Lamp[numberOfEnemies[1]];

			for (int i = 0; i < numberOfEnemies[1]; i++) {
				lampPool [i] = GameObject.Instantiate (enemyPrefab [1], new Vector3 (0, 0, 0), Quaternion.identity).GetComponent <Lamp> ();
				lampPool [i].transform.parent = this.transform;
				lampPool [i].gameObject.SetActive (false);
			}

			fanPool = new Fan[numberOfEnemies[2]];

			for (int i = 0; i < numberOfEnemies[2]; i++) {
				fanPool [i] = GameObject.Instantiate (enemyPrefab [2], new Vector3 (0, 0, 0), Quaternion.identity).GetComponent <Fan> ();
				fanPool [i].transform.parent = this.transform;
				fanPool [i].gameObject.SetActive (false);
			}
		}
	}

	/// <summary>
	/// Clears both statics so that nothing keeps reaching a destroyed manager or its enemy list.
	/// </summary>
	void OnDestroy ()
	{
		_instance = null;
		activeEnemies = null;
	}

	void Start ()
	{
		// Created in Start rather than Awake, so activeEnemies is null until this object's Start
		// has run.
		activeEnemies = new BetterList<Enemy> ();
	}

	/// <summary>
	/// Each frame, starts a wave when idle, then advances the three interface countdowns.
	/// </summary>
	void Update ()
	{
		// StartCoroutine runs processWave up to its first yield inside this call, and its first
		// line sets isProcessingWave, so the next frame does not start a second copy. A single
		// player gets generateWave; any other player count gets the two-player table.
		if (!isProcessingWave && waveIndex >= 0) {
			currentWave = PlayerCollection.Instance.players.Count == 1 ? generateWave (waveIndex) : generateWave2Players (waveIndex);

			// Only the very first wave shows the greeting. Its hide timer later calls
			// showWaveInterface, while later waves get the banner from processWave.
			if (waveIndex == 0)
				showGoodMorningText ();

			StartCoroutine (processWave ());
		}

		// The greeting stays for 3 seconds, then hides and hands over to the wave label.
		if (timerToHideGoodMorningText > 0) {
			timerToHideGoodMorningText -= Time.deltaTime;
			
			if (timerToHideGoodMorningText <= 0) {
				goodMorningText.SetTrigger ("hide");
				showWaveInterface ();
			}
		}

		// Set to 0.3 by showWaveInterface, so the count label appears 0.3 seconds after the wave
		// label. When it fires, it starts a 5 second timer that hides both labels.
		if (timerToShowWaveCount > 0) {
			timerToShowWaveCount -= Time.deltaTime;

			if (timerToShowWaveCount <= 0) {
				// The first time, the label object is inactive and is switched on. On later waves
				// it is already active and gets the show trigger instead.
				if (waveCountLabelAnimator.gameObject.activeInHierarchy)
					waveCountLabelAnimator.SetTrigger ("show");
				else
					waveCountLabelAnimator.gameObject.SetActive (true);
				timerToHideWaveInterface = 5;
			}
		}

		// Hides both labels together, about 5.3 seconds after showWaveInterface ran.
		if (timerToHideWaveInterface > 0) {
			timerToHideWaveInterface -= Time.deltaTime;
			
			if (timerToHideWaveInterface <= 0) {
				waveLabelAnimator.SetTrigger ("hide");
				waveCountLabelAnimator.SetTrigger ("hide");
			}
		}
	}

	/// <summary>
	/// Consumes currentWave one item at a time. A spawn item takes a door, activates a free pooled
	/// enemy there and waits 0.5 seconds. A Wait item clears the door history and pauses 4 seconds.
	/// LampWait, HorseWait and FanWait also block until Enemy.totalEnemiesAlive reaches zero. Once
	/// the list is empty, it waits for the field to clear, runs the end-of-wave steps and takes an
	/// 8 second break before letting Update build the next wave.
	/// </summary>
	IEnumerator processWave ()
	{
		isProcessingWave = true;

		// The null check covers a list that was never built. An empty list skips straight to the
		// end-of-wave steps.
		while (currentWave != null && currentWave.size > 0) {
			// Items are taken from the front, so the list plays in the order the generator added
			// them.
			WaveItem item = currentWave [0];
			currentWave.RemoveAt (0);

			// Resolved before the door is chosen, so a random pick that becomes a fan is limited
			// to fan doors. The float roll gives about a third each: below 33.33 a lamp, below
			// 66.66 a horse, otherwise a fan. For example, a roll of 50.0 gives a horse.
			if (item.enemy == WaveEnemy.RandomEnemy) {
				float score = UnityEngine.Random.Range (0f, 100f);

				if (score < 33.33f)
					item.enemy = WaveEnemy.Lamp;
				else if (score < 66.66f)
					item.enemy = WaveEnemy.Horse;
				else
					item.enemy = WaveEnemy.Fan;
			}

			// Random positions draw from doors 0 to 5, or 0 to 3 for fans. A fixed position is
			// cast straight to its index; for example, Door04 casts to 3, so the enemy appears at
			// enemyDoors[3].
			int nextDoor = item.position == WavePosition.Random ? getNextDoor (item.enemy == WaveEnemy.Fan || item.enemy == WaveEnemy.FanWait ? 4 : 6) : (int)item.position;
			
			// A Wait item, or an item that found no free door (nextDoor -1), goes to the else
			// branch. There nothing spawns and the door history is cleared, so the next item may
			// use any door again. An item dropped this way is not retried.
			if (item.enemy != WaveEnemy.Wait && nextDoor >= 0) {
				Vector3 pos = enemyDoors [nextDoor].position;
				// The door is recorded even for a tentacle, or when the pool has no free slot, so
				// these still use up a door until the next clear.
				lastDoors.Add (nextDoor);

				// Each branch takes the first inactive member of its pool. If every member is
				// active, no enemy spawns for this item.
				if (item.enemy == WaveEnemy.Horse) {
					for (int i = 0; i < horsePool.Length; i++) {
						if (!horsePool [i].gameObject.activeInHierarchy) {
							horsePool [i].activate (pos);
							break;
						}
					}
				}
				else if (item.enemy == WaveEnemy.Lamp) {
					for (int i = 0; i < lampPool.Length; i++) {
						if (!lampPool [i].gameObject.activeInHierarchy) {
							lampPool [i].activate (pos);
							break;
						}
					}
				}
				else if (item.enemy == WaveEnemy.Fan) {
					for (int i = 0; i < fanPool.Length; i++) {
						if (!fanPool [i].gameObject.activeInHierarchy) {
							fanPool [i].activate (pos);
							break;
						}
					}
				}
				else if (item.enemy == WaveEnemy.LampWait) {
					for (int i = 0; i < lampPool.Length; i++) {
						if (!lampPool [i].gameObject.activeInHierarchy) {
							lampPool [i].activate (pos);
							break;
						}
					}

					// Holds the wave here, checking once per frame, until every enemy is gone. The
					// HorseWait and FanWait branches below end with the same wait.
					while (Enemy.totalEnemiesAlive > 0) {
						yield return new WaitForEndOfFrame ();
					}
				}
				else if (item.enemy == WaveEnemy.HorseWait) {
					for (int i = 0; i < horsePool.Length; i++) {
						if (!horsePool [i].gameObject.activeInHierarchy) {
							horsePool [i].activate (pos);
							break;
						}
					}

					while (Enemy.totalEnemiesAlive > 0) {
						yield return new WaitForEndOfFrame ();
					}
				}
				else if (item.enemy == WaveEnemy.FanWait) {
					for (int i = 0; i < fanPool.Length; i++) {
						if (!fanPool [i].gameObject.activeInHierarchy) {
							fanPool [i].activate (pos);
							break;
						}
					}

					while (Enemy.totalEnemiesAlive > 0) {
						yield return new WaitForEndOfFrame ();
					}
				}
				else if (item.enemy == WaveEnemy.Tentacle) {
					// The tentacle does not use the chosen door; it only uses up a door slot.
					TentacleManager.Instance.activateTentacle ();
				}
				// Spacing between spawns. Wait items skip this delay and get only their own 4
				// seconds.
				yield return new WaitForSeconds(0.5f);
			}
			else if (lastDoors.size > 0)
				lastDoors.Release ();
			
			// The pause for a Wait item, which has already passed through the else branch above
			// and cleared lastDoors.
			if (item.enemy == WaveEnemy.Wait)
				yield return new WaitForSeconds (4);
		}

		// After the last item, the wave counts as cleared only when no enemy is left alive.
		while (Enemy.totalEnemiesAlive > 0) {
			yield return new WaitForEndOfFrame ();
		}

		ComboManager.Instance.hideCombo ();
		
		// Two second gap before the heart and the banner.
		yield return new WaitForSeconds (2);
		
		// Runs while waveIndex still names the wave just cleared, which is the value its
		// thresholds compare against.
		spawnBonusHeart ();
		
		// From here on waveIndex names the coming wave, so the banner shows that wave's number and
		// showUGWave sees the new index.
		waveIndex++;
		
		showWaveInterface ();
		showUGWave ();

		// Break in seconds between the banner and the first item of the next wave.
		int timeToNextWave = 8;

		yield return new WaitForSeconds (timeToNextWave);
		
		// Cleared last, so Update builds the next wave on a later frame. reset also clears it,
		// after StopAllCoroutines.
		isProcessingWave = false;
		
		yield return null;
	}

	/// <summary>
	/// Picks a random door in [0, length) that is not in lastDoors, or returns -1. It draws at most
	/// 30 times and returns -1 if the last draw is still taken. It also returns -1 without drawing
	/// once six or more entries are recorded. Example: with lastDoors {0, 1, 2, 3}, a fan (length
	/// 4) can never find a free door and gets -1, while another enemy can still draw 4 or 5.
	/// </summary>
	private int getNextDoor (int length)
	{
		int r = -1;
		if (lastDoors.size < 6) {
			int count = 0;

			do {
				count++;
				// Integer Range excludes its upper bound, so a length of 6 yields 0 to 5 and a
				// length of 4 yields 0 to 3.
				r = UnityEngine.Random.Range (0, length);
			} while (lastDoors.Contains (r) && count < 30);
			
			// The loop can also end by running out of tries, so the last draw is checked again
			// before it is returned.
			if (lastDoors.Contains (r))
				r = -1;
		}

		return r;
	}

	/// <summary>
	/// Prepares a new run. It clears the shared Enemy counters, sets waveIndex to 0 so Update
	/// starts wave 0 on its next frame, and deactivates every pooled enemy.
	/// </summary>
	public void reset ()
	{
		Enemy.totalEnemiesAlive = 0;
		Enemy.totalHorseAlive = 0;
		Enemy.totalLampAlive = 0;
		Enemy.totalFanAlive = 0;
		Enemy.totalHorseSkipped = 0;
		Enemy.totalLampSkipped = 0;
		Enemy.totalFanSkipped = 0;
		Enemy.horseCooldown = 0;
		Enemy.lampCooldown = 1;
		Enemy.fanCooldown = 2;
		Enemy.totalCreated = 0;
		waveIndex = 0;
		randomWaveCount = 0;
		firstBonusHeart = true;
		// A fresh run starts with every door available.
		lastDoors.Release ();
		// A running processWave is stopped before the flag is cleared. Otherwise the old coroutine
		// could still finish, raise waveIndex and clear the flag while the new wave runs.
		StopAllCoroutines ();
		isProcessingWave = false;

		// activeEnemies is null before Start and after OnDestroy, so it is checked first.
		if (activeEnemies != null && activeEnemies.size > 0)
			activeEnemies.Release ();

		// These loops take their counts from numberOfEnemies, which match the pool lengths built
		// in Awake only while those counts stay unchanged.
		for (int i = 0; i < numberOfEnemies[0]; i++) {
			horsePool [i].gameObject.SetActive (false);
		}

		for (int i = 0; i < numberOfEnemies[1]; i++) {
			lampPool [i].gameObject.SetActive (false);
		}

		for (int i = 0; i < numberOfEnemies[2]; i++) {
			fanPool [i].gameObject.SetActive (false);
		}
	}

	/// <summary>
	/// Returns the spawn list for a single player. Waves 0 to 5 are fixed scripts; every later
	/// index builds a randomized list from two rolls. Items written with only a position are
	/// horses, because Horse is the default WaveEnemy.
	/// </summary>
	private BetterList<WaveItem> generateWave (int index)
	{
		BetterList<WaveItem> wave = new BetterList<WaveItem> ();

		switch (index) {
			// Opening wave. The first lamp, at Door03 (index 2), is a LampWait, so nothing else
			// comes until it is gone. The last two lamps use fixed doors 3 and 5.
			case 0:
				wave.Add (new WaveItem { enemy = WaveEnemy.Wait, position = WavePosition.Random });
				wave.Add (new WaveItem { enemy = WaveEnemy.LampWait, position = WavePosition.Door03});
				wave.Add (new WaveItem { enemy = WaveEnemy.Wait, position = WavePosition.Random });
				wave.Add (new WaveItem { enemy = WaveEnemy.Lamp, position = WavePosition.Random });
				wave.Add (new WaveItem { enemy = WaveEnemy.Wait, position = WavePosition.Random });
				wave.Add (new WaveItem { enemy = WaveEnemy.Lamp, position = WavePosition.Random });
				wave.Add (new WaveItem { enemy = WaveEnemy.Wait, position = WavePosition.Random });
				wave.Add (new WaveItem { enemy = WaveEnemy.Lamp, position = WavePosition.Door04 });
				wave.Add (new WaveItem { enemy = WaveEnemy.Lamp, position = WavePosition.Door06 });
				break;
			// Starts with a horse that must be cleared before anything else appears.
			case 1:
				wave.Add (new WaveItem { enemy = WaveEnemy.HorseWait, position = WavePosition.Random });
				wave.Add (new WaveItem { enemy = WaveEnemy.Lamp, position = WavePosition.Door04 });
				wave.Add (new WaveItem { enemy = WaveEnemy.Tentacle, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Wait, position = WavePosition.Random });
				wave.Add (new WaveItem { enemy = WaveEnemy.Lamp, position = WavePosition.Random });
				wave.Add (new WaveItem { enemy = WaveEnemy.Lamp, position = WavePosition.Random });
				wave.Add (new WaveItem { enemy = WaveEnemy.Wait, position = WavePosition.Random });
				wave.Add (new WaveItem { enemy = WaveEnemy.Tentacle, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Wait, position = WavePosition.Random});
				// No enemy is set, so this item and the next are horses.
				wave.Add (new WaveItem { position = WavePosition.Random});
				wave.Add (new WaveItem { position = WavePosition.Random});
				break;
			case 2:
				wave.Add (new WaveItem { enemy = WaveEnemy.Tentacle, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Tentacle, position = WavePosition.Random});
				wave.Add (new WaveItem { position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Wait, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Wait, position = WavePosition.Random});
				wave.Add (new WaveItem { position = WavePosition.Random});
				wave.Add (new WaveItem { position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Lamp, position = WavePosition.Random});
				wave.Add (new WaveItem { position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Lamp, position = WavePosition.Random});
				wave.Add (new WaveItem { position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Tentacle, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Tentacle, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Wait, position = WavePosition.Random});
				break;
			// Opens with a fan that blocks the wave until it is gone; its door is drawn from 0 to
			// 3.
			case 3:
				wave.Add (new WaveItem { enemy = WaveEnemy.FanWait, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Tentacle, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Lamp, position = WavePosition.Random});
				wave.Add (new WaveItem { position = WavePosition.Random});
				wave.Add (new WaveItem { position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Tentacle, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Wait, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Wait, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Lamp, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Lamp, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Lamp, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Lamp, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Lamp, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Tentacle, position = WavePosition.Random});
				break;
			case 4:
				wave.Add (new WaveItem { position = WavePosition.Random});
				wave.Add (new WaveItem { position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Tentacle, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Wait, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Lamp, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Lamp, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Lamp, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Lamp, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Lamp, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Tentacle, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Wait, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Wait, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Fan, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Fan, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Tentacle, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Tentacle, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Wait, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Wait, position = WavePosition.Random});
				wave.Add (new WaveItem { position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Tentacle, position = WavePosition.Random});
				wave.Add (new WaveItem { position = WavePosition.Random});
				wave.Add (new WaveItem { position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Wait, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Tentacle, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Lamp, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Wait, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Lamp, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Lamp, position = WavePosition.Random});
				break;
			case 5:
				wave.Add (new WaveItem { enemy = WaveEnemy.Tentacle, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Tentacle, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Tentacle, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Tentacle, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Fan, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Wait, position = WavePosition.Random});
				wave.Add (new WaveItem { position = WavePosition.Random});
				wave.Add (new WaveItem { position = WavePosition.Random});
				wave.Add (new WaveItem { position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Wait, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Lamp, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Lamp, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Lamp, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Lamp, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Wait, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Wait, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Fan, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Fan, position = WavePosition.Random});
				wave.Add (new WaveItem { position = WavePosition.Random});
				wave.Add (new WaveItem { position = WavePosition.Random});
				wave.Add (new WaveItem { position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Wait, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Tentacle, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Tentacle, position = WavePosition.Random});
				break;
			// Waves 6 and up: a randomly chosen opening block, a fixed middle, a second randomly
			// chosen block and a fixed closing. The two rolls are independent, so nine block
			// combinations are possible.
			default:
				// Integer Random.Range excludes the upper bound, so roll is 0 to 99: 35% first
				// block, 35% second, 30% third.
				int roll = UnityEngine.Random.Range (0, 100);

				if (roll < 35) {
					wave.Add (new WaveItem { enemy = WaveEnemy.Tentacle, position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Tentacle, position = WavePosition.Random});
					wave.Add (new WaveItem { position = WavePosition.Random});
					wave.Add (new WaveItem { position = WavePosition.Random});
					wave.Add (new WaveItem { position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Tentacle, position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Tentacle, position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Wait, position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Lamp, position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Lamp, position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Lamp, position = WavePosition.Random});
				}
				else if (roll < 70){
					wave.Add (new WaveItem { enemy = WaveEnemy.Lamp, position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Lamp, position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Lamp, position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Lamp, position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Wait, position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Tentacle, position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Tentacle, position = WavePosition.Random});
					wave.Add (new WaveItem { position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Fan, position = WavePosition.Random});
				}
				else {
					wave.Add (new WaveItem { enemy = WaveEnemy.Fan, position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Fan, position = WavePosition.Random});
					wave.Add (new WaveItem { position = WavePosition.Random});
					wave.Add (new WaveItem { position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Tentacle, position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Wait, position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Wait, position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Fan, position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Fan, position = WavePosition.Random});
				}
				// Fixed middle: five RandomEnemy items, each resolved to a lamp, horse or fan in
				// processWave, broken up by Wait pauses.
				wave.Add (new WaveItem { enemy = WaveEnemy.Wait, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.RandomEnemy, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Wait, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.RandomEnemy, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.RandomEnemy, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.RandomEnemy, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.RandomEnemy, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Wait, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Wait, position = WavePosition.Random});
				
				// A second, independent roll with the same 35/35/30 split picks the longer closing
				// block.
				roll = UnityEngine.Random.Range (0, 100);

				if (roll < 35) {
					wave.Add (new WaveItem { enemy = WaveEnemy.Tentacle, position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Tentacle, position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Lamp, position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Lamp, position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Lamp, position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Lamp, position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Lamp, position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Lamp, position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Wait, position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Lamp, position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Lamp, position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Lamp, position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Wait, position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Lamp, position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Lamp, position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Lamp, position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Wait, position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Lamp, position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Lamp, position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Lamp, position = WavePosition.Random});
				}
				else if (roll < 70){
					wave.Add (new WaveItem { enemy = WaveEnemy.Tentacle, position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Tentacle, position = WavePosition.Random});
					wave.Add (new WaveItem { position = WavePosition.Random});
					wave.Add (new WaveItem { position = WavePosition.Random});
					wave.Add (new WaveItem { position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Wait, position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Lamp, position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Lamp, position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Lamp, position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Fan, position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Wait, position = WavePosition.Random});
					wave.Add (new WaveItem { position = WavePosition.Random});
					wave.Add (new WaveItem { position = WavePosition.Random});
					wave.Add (new WaveItem { position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Wait, position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Tentacle, position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Tentacle, position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Fan, position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Fan, position = WavePosition.Random});
				}
				else {
					wave.Add (new WaveItem { enemy = WaveEnemy.Fan, position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Fan, position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Wait, position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Fan, position = WavePosition.Random});
					wave.Add (new WaveItem { position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Lamp, position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Wait, position = WavePosition.Random});
					wave.Add (new WaveItem { position = WavePosition.Random});
					wave.Add (new WaveItem { position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Lamp, position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Wait, position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Fan, position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Fan, position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Wait, position = WavePosition.Random});
					wave.Add (new WaveItem { position = WavePosition.Random});
					wave.Add (new WaveItem { position = WavePosition.Random});
					wave.Add (new WaveItem { position = WavePosition.Random});
				}
				// Fixed closing items shared by every randomized wave.
				wave.Add (new WaveItem { enemy = WaveEnemy.Wait, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Tentacle, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Tentacle, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.RandomEnemy, position = WavePosition.Random});
				break;
		}

		return wave;
	}

	/// <summary>
	/// Two-player counterpart of generateWave, chosen in Update whenever the player count is not 1.
	/// Waves 0, 3, 4 and 5 and the randomized tail match the single-player lists item for item.
	/// Only waves 1 and 2 differ.
	/// </summary>
	private BetterList<WaveItem> generateWave2Players (int index)
	{
		BetterList<WaveItem> wave = new BetterList<WaveItem> ();

		switch (index) {
			// Same opening script as the single-player wave 0.
			case 0:
				wave.Add (new WaveItem { enemy = WaveEnemy.Wait, position = WavePosition.Random });
				wave.Add (new WaveItem { enemy = WaveEnemy.LampWait, position = WavePosition.Door03});
				wave.Add (new WaveItem { enemy = WaveEnemy.Wait, position = WavePosition.Random });
				wave.Add (new WaveItem { enemy = WaveEnemy.Lamp, position = WavePosition.Random });
				wave.Add (new WaveItem { enemy = WaveEnemy.Wait, position = WavePosition.Random });
				wave.Add (new WaveItem { enemy = WaveEnemy.Lamp, position = WavePosition.Random });
				wave.Add (new WaveItem { enemy = WaveEnemy.Wait, position = WavePosition.Random });
				wave.Add (new WaveItem { enemy = WaveEnemy.Lamp, position = WavePosition.Door04 });
				wave.Add (new WaveItem { enemy = WaveEnemy.Lamp, position = WavePosition.Door06 });
				break;
			// Five lamps and five tentacles here, against three and two in the single-player wave
			// 1.
			case 1:
				wave.Add (new WaveItem { enemy = WaveEnemy.HorseWait, position = WavePosition.Random });
				wave.Add (new WaveItem { enemy = WaveEnemy.Lamp, position = WavePosition.Door04 });
				wave.Add (new WaveItem { enemy = WaveEnemy.Tentacle, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Tentacle, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Wait, position = WavePosition.Random });
				wave.Add (new WaveItem { enemy = WaveEnemy.Lamp, position = WavePosition.Random });
				wave.Add (new WaveItem { enemy = WaveEnemy.Lamp, position = WavePosition.Random });
				wave.Add (new WaveItem { enemy = WaveEnemy.Tentacle, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Wait, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Lamp, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Lamp, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Tentacle, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Tentacle, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Wait, position = WavePosition.Random});
				wave.Add (new WaveItem { position = WavePosition.Random});
				wave.Add (new WaveItem { position = WavePosition.Random});
				break;
			// Seven horses and four lamps, against five and two in the single-player wave 2, but
			// only two tentacles instead of four.
			case 2:
				wave.Add (new WaveItem { enemy = WaveEnemy.Tentacle, position = WavePosition.Random});
				wave.Add (new WaveItem { position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Wait, position = WavePosition.Random});
				wave.Add (new WaveItem { position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Tentacle, position = WavePosition.Random});
				wave.Add (new WaveItem { position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Lamp, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Wait, position = WavePosition.Random});
				wave.Add (new WaveItem { position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Lamp, position = WavePosition.Random});
				wave.Add (new WaveItem { position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Lamp, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Wait, position = WavePosition.Random});
				wave.Add (new WaveItem { position = WavePosition.Random});
				wave.Add (new WaveItem { position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Lamp, position = WavePosition.Random});
				break;
			case 3:
				wave.Add (new WaveItem { enemy = WaveEnemy.FanWait, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Tentacle, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Lamp, position = WavePosition.Random});
				wave.Add (new WaveItem { position = WavePosition.Random});
				wave.Add (new WaveItem { position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Tentacle, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Wait, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Wait, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Lamp, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Lamp, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Lamp, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Lamp, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Lamp, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Tentacle, position = WavePosition.Random});
				break;
			case 4:
				wave.Add (new WaveItem { position = WavePosition.Random});
				wave.Add (new WaveItem { position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Tentacle, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Wait, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Lamp, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Lamp, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Lamp, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Lamp, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Lamp, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Tentacle, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Wait, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Wait, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Fan, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Fan, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Tentacle, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Tentacle, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Wait, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Wait, position = WavePosition.Random});
				wave.Add (new WaveItem { position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Tentacle, position = WavePosition.Random});
				wave.Add (new WaveItem { position = WavePosition.Random});
				wave.Add (new WaveItem { position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Wait, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Tentacle, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Lamp, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Wait, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Lamp, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Lamp, position = WavePosition.Random});
				break;
			case 5:
				wave.Add (new WaveItem { enemy = WaveEnemy.Tentacle, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Tentacle, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Tentacle, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Tentacle, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Fan, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Wait, position = WavePosition.Random});
				wave.Add (new WaveItem { position = WavePosition.Random});
				wave.Add (new WaveItem { position = WavePosition.Random});
				wave.Add (new WaveItem { position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Wait, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Lamp, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Lamp, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Lamp, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Lamp, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Wait, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Wait, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Fan, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Fan, position = WavePosition.Random});
				wave.Add (new WaveItem { position = WavePosition.Random});
				wave.Add (new WaveItem { position = WavePosition.Random});
				wave.Add (new WaveItem { position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Wait, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Tentacle, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Tentacle, position = WavePosition.Random});
				break;
			default:
				// Picks the opening block exactly as generateWave does, and the block contents are
				// identical.
				int roll = UnityEngine.Random.Range (0, 100);

				if (roll < 35) {
					wave.Add (new WaveItem { enemy = WaveEnemy.Tentacle, position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Tentacle, position = WavePosition.Random});
					wave.Add (new WaveItem { position = WavePosition.Random});
					wave.Add (new WaveItem { position = WavePosition.Random});
					wave.Add (new WaveItem { position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Tentacle, position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Tentacle, position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Wait, position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Lamp, position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Lamp, position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Lamp, position = WavePosition.Random});
				}
				else if (roll < 70){
					wave.Add (new WaveItem { enemy = WaveEnemy.Lamp, position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Lamp, position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Lamp, position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Lamp, position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Wait, position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Tentacle, position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Tentacle, position = WavePosition.Random});
					wave.Add (new WaveItem { position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Fan, position = WavePosition.Random});
				}
				else {
					wave.Add (new WaveItem { enemy = WaveEnemy.Fan, position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Fan, position = WavePosition.Random});
					wave.Add (new WaveItem { position = WavePosition.Random});
					wave.Add (new WaveItem { position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Tentacle, position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Wait, position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Wait, position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Fan, position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Fan, position = WavePosition.Random});
				}
				wave.Add (new WaveItem { enemy = WaveEnemy.Wait, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.RandomEnemy, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Wait, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.RandomEnemy, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.RandomEnemy, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.RandomEnemy, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.RandomEnemy, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Wait, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Wait, position = WavePosition.Random});
				
				// Independent second roll for the closing block.
				roll = UnityEngine.Random.Range (0, 100);
				
				if (roll < 35) {
					wave.Add (new WaveItem { enemy = WaveEnemy.Tentacle, position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Tentacle, position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Lamp, position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Lamp, position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Lamp, position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Lamp, position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Lamp, position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Lamp, position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Wait, position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Lamp, position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Lamp, position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Lamp, position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Wait, position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Lamp, position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Lamp, position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Lamp, position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Wait, position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Lamp, position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Lamp, position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Lamp, position = WavePosition.Random});
				}
				else if (roll < 70){
					wave.Add (new WaveItem { enemy = WaveEnemy.Tentacle, position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Tentacle, position = WavePosition.Random});
					wave.Add (new WaveItem { position = WavePosition.Random});
					wave.Add (new WaveItem { position = WavePosition.Random});
					wave.Add (new WaveItem { position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Wait, position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Lamp, position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Lamp, position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Lamp, position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Fan, position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Wait, position = WavePosition.Random});
					wave.Add (new WaveItem { position = WavePosition.Random});
					wave.Add (new WaveItem { position = WavePosition.Random});
					wave.Add (new WaveItem { position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Wait, position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Tentacle, position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Tentacle, position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Fan, position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Fan, position = WavePosition.Random});
				}
				else {
					wave.Add (new WaveItem { enemy = WaveEnemy.Fan, position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Fan, position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Wait, position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Fan, position = WavePosition.Random});
					wave.Add (new WaveItem { position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Lamp, position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Wait, position = WavePosition.Random});
					wave.Add (new WaveItem { position = WavePosition.Random});
					wave.Add (new WaveItem { position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Lamp, position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Wait, position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Fan, position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Fan, position = WavePosition.Random});
					wave.Add (new WaveItem { enemy = WaveEnemy.Wait, position = WavePosition.Random});
					wave.Add (new WaveItem { position = WavePosition.Random});
					wave.Add (new WaveItem { position = WavePosition.Random});
					wave.Add (new WaveItem { position = WavePosition.Random});
				}
				// Closing items, the same as the single-player tail.
				wave.Add (new WaveItem { enemy = WaveEnemy.Wait, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Tentacle, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.Tentacle, position = WavePosition.Random});
				wave.Add (new WaveItem { enemy = WaveEnemy.RandomEnemy, position = WavePosition.Random});
				break;
		}
		
		return wave;
	}

	/// <summary>
	/// Decides after a cleared wave whether to place a heart at door 2, and only when Susie's life
	/// is below 3. After waves 0 and 1 a heart always appears; after waves 2 to 6 it appears by
	/// chance; from wave 7 on, never. Example: with life at 3 through the first two waves and at 2
	/// after wave 2, the chance is 80 percent, because no heart has spawned yet.
	/// </summary>
	private void spawnBonusHeart ()
	{
		bool spawn = false;
		
		if (Susie.Instance.life < 3) {
			if (waveIndex < 2)
				spawn = true;
			else if (waveIndex < 7) {
				// The chance is 80 percent until the first heart actually appears and 20 percent
				// after. r runs from 0 to 99, so r < 80 passes for 80 of the 100 values.
				int chance = firstBonusHeart ? 80 : 20;

				int r = UnityEngine.Random.Range (0, 100);
				
				if (r < chance)
					spawn = true;
			}
		}
		
		// A heart still in the scene blocks a new one. In that case firstBonusHeart stays set, so
		// the higher chance carries over to the next wave.
		if (spawn && !bonusHeart.gameObject.activeInHierarchy) {
			firstBonusHeart = false;
			Vector3 pos = enemyDoors [2].position;
			bonusHeart.activate (pos);
		}
	}

	/// <summary>
	/// Shows the wave label and the number of the wave at waveIndex, then starts the 0.3 second
	/// timer that brings in the count label.
	/// </summary>
	private void showWaveInterface ()
	{
		if (!waveLabelAnimator.gameObject.activeInHierarchy)
			waveLabelAnimator.gameObject.SetActive (true);
		else
			waveLabelAnimator.SetTrigger ("show");
		
		// The shown number is one-based and padded to two digits: waveIndex 0 gives "01" and 9
		// gives "10". From waveIndex 99 on, the text grows to three digits.
		waveCountLabel.text = String.Format ("{0:00}", waveIndex + 1);
		timerToShowWaveCount = 0.3f;

		SoundManager.Instance.playInterfaceNewWave ();
	}

	/// <summary>
	/// Turns on interface pieces by progress: the bottom one once waveIndex passes 0, and the side
	/// ones once it passes 2. Because this runs after the increment, clearing wave 0 enables the
	/// bottom piece and clearing wave 2 enables the sides.
	/// </summary>
	private void showUGWave ()
	{	
		if (waveIndex > 0)
			ugBottom.gameObject.SetActive (true);

		if (waveIndex > 2) {
			ugLeft.gameObject.SetActive (true);
			ugRight.gameObject.SetActive (true);
		}
	}

	/// <summary>
	/// Called only for wave 0, from Update. The 3 second timer both hides the greeting and brings
	/// in the first wave banner.
	/// </summary>
	private void showGoodMorningText ()
	{
		goodMorningText.gameObject.SetActive (true);
		timerToHideGoodMorningText = 3;
	}
}
