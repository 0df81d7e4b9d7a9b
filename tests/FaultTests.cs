/*
 * Each test builds the game level with Arena(), runs one situation through host frames and checks
 * the end state a player would see.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The four places that gave a wrong result, each checked where a player meets it.</summary>
public class FaultTests : GameTest {
	[Fact]
	public void GameOverShowsUnlockedAchievementsAndThenSavesThem() {
		Arena();
		AchievementManager.Instance.addProgressAchievement(AchievementType.PlayWithFriend);
		Susie.Instance.life = 0;
		host.Wait(3);
		Assert.Equal(0, Time.timeScale);
		Assert.Contains("hide", One<GameOverUI>().achievementDoneAnimator.triggers);
		Assert.Equal(1, PlayerPrefs.GetInt("PlayWithFriend"));
	}

	[Fact]
	public void OverlappingShakesReturnTheCameraToItsRestPoint() {
		Arena();
		Vector3 rest = Camera.main.transform.position;
		// Seeding after Arena() makes the random shake offsets repeat from run to run.
		Random.seed = 3;
		for (int i = 0; i < 5; i++) {
			CameraShake.Instance.shake(Vector3.forward, 0.25f);
			host.Wait(0.1f);
		}
		host.Wait(1);
		Assert.Equal(rest, Camera.main.transform.position);
	}

	[Fact]
	public void EveryWallHitPlaysOneOfItsSounds() {
		Arena();
		Random.seed = 7;
		for (int i = 0; i < 1000; i++) SoundManager.Instance.playWeaponHitWall();
		// The plays summed over all wall-hit clips must equal the 1000 calls, so every call plays
		// one clip.
		Assert.Equal(1000, SoundManager.Instance.weaponHitWall.Sum(s => s.played.Count));
	}

	[Fact]
	public void ARespawnedPlayerIsVisibleAgain() {
		Arena();
		Player player = PlayerCollection.Instance.players[0];
		host.Wait(2);
		player.killPlayerByEnemy();
		Assert.False(player.modelTransform.gameObject.activeSelf);
		// The 0.2 s margin lets the respawn finish.
		host.Wait(player.respawTime + 0.2f);
		Assert.False(player.isDead);
		Assert.True(player.modelTransform.gameObject.activeSelf);
	}
}
