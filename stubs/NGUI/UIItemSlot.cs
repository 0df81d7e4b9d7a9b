// Stand-in for NGUI's example item UI: UIItemSlot (a clicked slot swaps its item with the one held
// by the cursor) and UIItemStorage (a fixed number of item places), written from the game's calls.
using System.Collections.Generic;
using UnityEngine;

public abstract class UIItemSlot : MonoBehaviour {
	public static InvGameItem mDraggedItem;

	protected abstract InvGameItem observedItem { get; }
	protected abstract InvGameItem Replace(InvGameItem item);

	protected virtual void OnClick() {
		if (mDraggedItem != null || observedItem != null) mDraggedItem = Replace(mDraggedItem);
	}
}

public class UIItemStorage : MonoBehaviour {
	public int maxItemCount = 8;

	[System.NonSerialized] List<InvGameItem> mItems;

	public List<InvGameItem> items {
		get {
			if (mItems == null) mItems = new List<InvGameItem>();
			while (mItems.Count < maxItemCount) mItems.Add(null);
			return mItems;
		}
	}

	public InvGameItem GetItem(int slot) { return (slot >= 0 && slot < items.Count) ? items[slot] : null; }

	public InvGameItem Replace(int slot, InvGameItem item) {
		if (slot < 0 || slot >= maxItemCount) return item;
		InvGameItem prev = items[slot];
		mItems[slot] = item;
		return prev;
	}
}
