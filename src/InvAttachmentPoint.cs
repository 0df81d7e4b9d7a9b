using UnityEngine;

/// <summary>
/// Attach this script to a child of a skeletal game character in order to attach a prefab representing an item. This is used to show equipped weapons and gear.
/// </summary>

[AddComponentMenu("NGUI/Examples/Item Attachment Point")]
public class InvAttachmentPoint : MonoBehaviour {
	public InvBaseItem.Slot slot;

	GameObject mPrefab;
	GameObject mChild;

	/// <summary>
	/// Instantiate the specified prefab and attach it to itself.
	/// </summary>

	public GameObject Attach (GameObject prefab) {
		// Attaching the same prefab again does nothing and returns the existing child. Passing
		// null removes the current child.
		if (mPrefab != prefab) {
			mPrefab = prefab;
			if (mChild != null) Destroy(mChild);

			if (mPrefab != null) {
				Transform t = transform;
				// The child is spawned at the point's pose, then parented and reset, so it sits
				// exactly on the point with unit local scale.
				mChild = Instantiate(mPrefab, t.position, t.rotation) as GameObject;
				Transform ct = mChild.transform;
				ct.parent = t;
				ct.localPosition = Vector3.zero;
				ct.localRotation = Quaternion.identity;
				ct.localScale = Vector3.one;
			}
		}
		return mChild;
	}
}
