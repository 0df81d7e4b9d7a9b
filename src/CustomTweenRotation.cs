using UnityEngine;

/// <summary>
/// Tweens the local rotation through the Euler angles between from and to, so a turn of more
/// than 180 degrees keeps its direction.
/// </summary>
public class CustomTweenRotation : UITweener {
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float factor, bool isFinished) {
		transform.localEulerAngles = Vector3.Lerp(from, to, factor);
	}

	/// <summary>
	/// Starts a tween on go from its current rotation to rot, each angle turning the short way.
	/// </summary>
	static public CustomTweenRotation Begin(GameObject go, float duration, Quaternion rot) {
		CustomTweenRotation comp = UITweener.Begin<CustomTweenRotation>(go, duration);
		Vector3 from = comp.transform.localEulerAngles, target = rot.eulerAngles;
		comp.from = from;
		comp.to = from + new Vector3(Mathf.DeltaAngle(from.x, target.x), Mathf.DeltaAngle(from.y, target.y), Mathf.DeltaAngle(from.z, target.z));
		return comp;
	}
}
