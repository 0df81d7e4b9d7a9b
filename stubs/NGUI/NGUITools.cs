// Stand-in for NGUI's NGUITools helpers and its RealTime clock (unscaled time, so it keeps
// running while Time.timeScale is 0).
using UnityEngine;

public static class NGUITools {
	public static int RandomRange(int min, int max) {
		if (min == max) return min;
		return Random.Range(min, max + 1);
	}
}

public static class RealTime {
	public static float time { get { return Time.realtimeSinceStartup; } }
	public static float deltaTime { get { return Time.unscaledDeltaTime; } }
}
