/*
 * Builds and tracks players: addPlayer instantiates the prefab for a PlayerType, places it at the
 * spawn for its InputIndex and hands it that index's UI indicator and shared particle systems.
 * Update re-sums every player's coins into score each frame, and reset restarts all players.
 */
using UnityEngine;
using System.Collections.Generic;
public class PlayerCollection : MonoBehaviour {

	public GameObject[] playersPrefab;
	public Transform[] respawnList;
	public RectTransform textIndicatorP1;
	public RectTransform textIndicatorP2;
	public ParticleSystem[] armTrailParticleSystem;
	public ParticleSystem[] bellyBagTrailParticleSystem;
	public ParticleSystem[] idleArmParticleSystem;

	[HideInInspector]
	public List<Player> players;

	// Multi
	[HideInInspector]
	public int score;

	private static PlayerCollection _instance = null;
	public static PlayerCollection Instance { get { return _instance;} }

	private void Awake() {
		_instance = this;
	}

	private void OnDestroy() {
		_instance = null;
	}

	[HideInInspector]
	public bool isTwoPlayerGame {
		get {
			// True only with two or more players in the list.
			return players.Count > 1;
		}
	}

	private void Update() {
		// Recomputed from coins every frame, so setting score elsewhere, as reset does, lasts only
		// until the next Update.
		score = 0;
		for(int i=0; i < players.Count; i++) {
			score += players[i].coins;
		}
	}

	public void clearPlayers() {
		// Only empties the list; the player objects stay in the scene.
		players.Clear();
	}

	public Player addPlayer(PlayerType type, InputIndex index) {

		Player player = null;
		// PlayerType.None creates nothing and returns null without touching the list.
		if(type != PlayerType.None) {
			GameObject g = (GameObject) Instantiate(playersPrefab[(int)type], Vector3.zero, Quaternion.identity);
			g.transform.parent = transform;
			player = g.GetComponentInChildren<Player>();
			player.transform.position = respawnList[(int)index].position;
			player.respawPosition = respawnList[(int)index].position;
			player.input.index = index;
			player.powerUpIndicatorButton = (player.input.index == InputIndex.One)? textIndicatorP1: textIndicatorP2;
			if(armTrailParticleSystem.Length > 0) {
				// Each player gets two arm systems: index 0 takes slots 0 and 1, index 1 takes 2
				// and 3; an empty array skips the assignment.
				player.weapon01.trailParticleSystem = armTrailParticleSystem[(int)index * 2];
				player.weapon02.trailParticleSystem = armTrailParticleSystem[(int)index * 2 + 1];
			}
			if(idleArmParticleSystem.Length > 0) {
				player.weapon01.idleParticleSystem = idleArmParticleSystem[(int)index * 2];
				player.weapon02.idleParticleSystem = idleArmParticleSystem[(int)index * 2 + 1];
			}
			if(bellyBagTrailParticleSystem.Length > 0) {
				player.bellyBag.trailParticleSystem = bellyBagTrailParticleSystem[(int)index];
			}

			players.Add(player);
		}

		return player;
	}

	public void reset() {
		for(int i=0; i < players.Count; i++) {
			players[i].restartPlayer();
		}
		score = 0;
	}

	public void addReloadTimer() {
		for(int i=0; i < players.Count; i++) {
			players[i].reloadTimer = 0.3f;
		}
	}
}
