// Stand-in for NGUI's UICamera event dispatch, written from the game's calls: notifications go to the
// selected object by SendMessage; NotifyTouch turns the accept key's edges into OnPress and OnClick.
using UnityEngine;

public class UICamera : MonoBehaviour {
	static GameObject mSelected;
	static GameObject mPressed;

	public static GameObject selectedObject {
		get { return mSelected; }
		set {
			if (mSelected == value) return;
			if (mSelected != null) Notify(mSelected, "OnSelect", false);
			mSelected = value;
			if (mSelected != null) Notify(mSelected, "OnSelect", true);
		}
	}

	public static void Notify(GameObject go, string funcName, object obj) {
		if (go != null && go.activeInHierarchy) go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
	}

	public static void Notify(string funcName, object obj) { Notify(mSelected, funcName, obj); }

	public void NotifyTouch(bool pressed, bool unpressed) {
		if (pressed) {
			mPressed = mSelected;
			Notify(mPressed, "OnPress", true);
		}
		if (unpressed && mPressed != null) {
			GameObject go = mPressed;
			mPressed = null;
			Notify(go, "OnPress", false);
			if (go == mSelected) Notify(go, "OnClick", null);
		}
	}
}
