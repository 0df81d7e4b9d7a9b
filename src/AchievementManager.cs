/*
 * Keeps six achievements as a singleton: on Awake it builds them with localized names and restores
 * each counter from PlayerPrefs under its AchievementType name. Gameplay calls
 * addProgressAchievement to bump a counter, and any achievement that reaches its target during
 * that call is copied into unclockedAchievements. saveAchievements writes the six counters back
 * under the same keys and empties that list, so the list holds only what was unlocked since the
 * last save.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Member order matters: addProgressAchievement uses each value's int as the index into
/// achievementList, so ScorePoints is 0 through BestScoreChicken at 5, matching
/// createAchievementList.
/// </summary>
public enum AchievementType
{
	ScorePoints,
	PlayWithFriend,
	ScorePointWithFriend,
	BounceKillEnemies,
	ShootTentacles,
	BestScoreChicken
}

public class AchievementManager : MonoBehaviour {

	private static AchievementManager _instace = null;
	public static AchievementManager Instance { get { return _instace; }}

	public Achievement[] achievementList;

	public List<Achievement> unclockedAchievements;

	private void Awake() {
		_instace = this;
		unclockedAchievements = new List<Achievement>();
		createAchievementList();
	}

	private void OnDestroy() {
		_instace = null;
	}

	private void Start() {
	}

	private void createAchievementList() {
		// The slot order here must follow AchievementType order, since both saving and progress
		// look entries up by the enum's int value.
		achievementList = new Achievement[6];

		int index = 0;
		achievementList[index] = new Achievement();
		achievementList[index].name = Localize.get("Score100Points");
		achievementList[index].unlocked = string.Empty;
		achievementList[index].badgeId = "UGAfraidDark_Score100";
		achievementList[index].targetValue = 100;
		// A key that was never saved reads as 0, so on a first run every counter starts from zero.
		achievementList[index].currentValue = PlayerPrefs.GetInt(AchievementType.ScorePoints.ToString(), 0);

		index = 1;
		achievementList[index] = new Achievement();
		achievementList[index].name = Localize.get("PlayWithFriend");
		achievementList[index].unlocked = string.Empty;
		achievementList[index].badgeId = "UGAfraidDark_PlayWithFriend";
		achievementList[index].targetValue = 1;
		achievementList[index].currentValue = PlayerPrefs.GetInt(AchievementType.PlayWithFriend.ToString(), 0);

		index = 2;
		achievementList[index] = new Achievement();
		achievementList[index].name = Localize.get("Score200Points");
		achievementList[index].unlocked = Localize.get("DragSuitUnlocked");
		achievementList[index].badgeId = "UGAfraidDark_Score200";
		achievementList[index].targetValue = 200;
		// The Score200Points entry is stored under the ScorePointWithFriend key.
		achievementList[index].currentValue = PlayerPrefs.GetInt(AchievementType.ScorePointWithFriend.ToString(), 0);

		index = 3;
		achievementList[index] = new Achievement();
		achievementList[index].name = Localize.get("BounceShoot");
		achievementList[index].unlocked = Localize.get("ChickenManSuitUnlocked");
		achievementList[index].badgeId = "UGAfraidDark_BounceShoot";
		achievementList[index].targetValue = 5;
		achievementList[index].currentValue = PlayerPrefs.GetInt(AchievementType.BounceKillEnemies.ToString(), 0);

		index = 4;
		achievementList[index] = new Achievement();
		achievementList[index].name = Localize.get("Shoot100Tentacles");
		achievementList[index].unlocked = Localize.get("MetalheadSuitUnlocked");
		achievementList[index].badgeId = "UGAfraidDark_ShootTentacles";
		achievementList[index].targetValue = 100;
		achievementList[index].currentValue = PlayerPrefs.GetInt(AchievementType.ShootTentacles.ToString(), 0);

		index = 5;
		achievementList[index] = new Achievement();
		achievementList[index].name = Localize.get("BestScoreChickenSuit");
		achievementList[index].unlocked = Localize.get("BathingSuitUnlocked");
		achievementList[index].badgeId = "UGAfraidDark_BestScoreChicken";
		achievementList[index].targetValue = 1;
		achievementList[index].currentValue = PlayerPrefs.GetInt(AchievementType.BestScoreChicken.ToString(), 0);

	}

	public void saveAchievements() {
		debugAchievements();
		int index = 0;
		PlayerPrefs.SetInt(AchievementType.ScorePoints.ToString(), achievementList[index].currentValue);
			
		index = 1;
		PlayerPrefs.SetInt(AchievementType.PlayWithFriend.ToString(), achievementList[index].currentValue);

		index = 2;
		PlayerPrefs.SetInt(AchievementType.ScorePointWithFriend.ToString(), achievementList[index].currentValue);
			
		index = 3;
		PlayerPrefs.SetInt(AchievementType.BounceKillEnemies.ToString(), achievementList[index].currentValue);
		
		index = 4;
		PlayerPrefs.SetInt(AchievementType.ShootTentacles.ToString(), achievementList[index].currentValue);

		index = 5;
		PlayerPrefs.SetInt(AchievementType.BestScoreChicken.ToString(), achievementList[index].currentValue);

		// Clearing here leaves only achievements unlocked after this save in the list.
		unclockedAchievements.Clear();
	}

	public void debugAchievements() {
	}

	private void clearSaveAchievements() {
		// Deletes every PlayerPrefs key, not only the six achievement counters.
		PlayerPrefs.DeleteAll();
	}

	public void addProgressAchievement(AchievementType type) {
		int index = (int)type;
		// Progress stops once an entry is unlocked, so this method never pushes a counter past its
		// target. Example: with target 5, value 4 becomes 5, isUnlocked turns true and the entry
		// is added once; later calls do nothing.
		if(!achievementList[index].isUnlocked) {
			achievementList[index].currentValue++;

			if(achievementList[index].isUnlocked) {
				// The struct is copied into the list, so later changes to achievementList do not
				// show in it.
				unclockedAchievements.Add(achievementList[index]);
			}
		}
	}

}
