/*
 * Stores an achievement's text, badge id and progress, which counts as unlocked once it reaches
 * the target.
 */
using UnityEngine;

public struct Achievement {

	public string name { get ; set; }
	public string unlocked { get ; set; }
	public string badgeId { get ; set; }
	public int targetValue { get ; set; }
	public int currentValue { get ; set; }

	public bool isUnlocked {
		get {
			return currentValue >= targetValue;
		}
	}
}
