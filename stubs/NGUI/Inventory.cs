// Stand-in for NGUI's example inventory classes (InvBaseItem, InvGameItem, InvDatabase, InvEquipment),
// written from the game's calls. An item ID packs (databaseID << 16) | the item's index in its database.
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class InvBaseItem {
	public enum Slot { None, Weapon, Shield, Body, Shoulders, Bracers, Boots, Trinket, _LastDoNotUse }

	public string name;
	public Slot slot = Slot.None;
	public int minItemLevel = 1;
	public int maxItemLevel = 50;
	public GameObject attachment;
}

[System.Serializable]
public class InvGameItem {
	public enum Quality { Broken, Cursed, Damaged, Worn, Sturdy, Polished, Improved, Crafted, Superior, Enchanted, Epic, Legendary, _LastDoNotUse }

	[SerializeField] int mBaseItemID;
	InvBaseItem mBaseItem;
	public Quality quality = Quality.Sturdy;
	public int itemLevel = 1;

	public InvGameItem(int id) { mBaseItemID = id; }
	public InvGameItem(int id, InvBaseItem bi) { mBaseItemID = id; mBaseItem = bi; }

	public int baseItemID { get { return mBaseItemID; } }

	public InvBaseItem baseItem {
		get {
			if (mBaseItem == null) mBaseItem = InvDatabase.FindByID(mBaseItemID);
			return mBaseItem;
		}
	}

	public string name { get { return baseItem == null ? null : quality + " " + baseItem.name; } }
}

public class InvDatabase : MonoBehaviour {
	static readonly List<InvDatabase> mActive = new List<InvDatabase>();

	public int databaseID = 0;
	public List<InvBaseItem> items = new List<InvBaseItem>();

	public static InvDatabase[] list {
		get {
			mActive.RemoveAll(db => db == null);
			return mActive.ToArray();
		}
	}

	void OnEnable() { if (!mActive.Contains(this)) mActive.Add(this); }
	void OnDisable() { mActive.Remove(this); }

	static InvDatabase GetDatabase(int dbID) {
		foreach (InvDatabase db in list) if (db.databaseID == dbID) return db;
		return null;
	}

	/// <summary>
	/// The low 16 bits are used as a list index, whereas NGUI's InvDatabase searches its items for
	/// the one whose own id16 equals them.
	/// </summary>
	public static InvBaseItem FindByID(int id32) {
		InvDatabase db = GetDatabase(id32 >> 16);
		int index = id32 & 0xFFFF;
		return (db != null && index < db.items.Count) ? db.items[index] : null;
	}


}

public class InvEquipment : MonoBehaviour {
	[System.NonSerialized] InvGameItem[] mItems;

	public InvGameItem[] equippedItems { get { return mItems; } }

	public InvGameItem Replace(InvBaseItem.Slot slot, InvGameItem item) {
		InvBaseItem baseItem = item != null ? item.baseItem : null;
		if (slot == InvBaseItem.Slot.None || slot == InvBaseItem.Slot._LastDoNotUse) {
			if (item != null) Debug.LogWarning("Can't equip \"" + item.name + "\" because it doesn't specify an item slot");
			return item;
		}
		if (baseItem != null && baseItem.slot != slot) return item;

		if (mItems == null) mItems = new InvGameItem[(int)InvBaseItem.Slot._LastDoNotUse - 1];
		InvGameItem prev = mItems[(int)slot - 1];
		mItems[(int)slot - 1] = item;

		// InvAttachmentPoint is the game's own script (Assembly-CSharp, which references this assembly),
		// so it is found by name and reached through reflection.
		foreach (MonoBehaviour ip in GetComponentsInChildren<MonoBehaviour>()) {
			System.Type t = ip.GetType();
			if (t.Name != "InvAttachmentPoint" || !slot.Equals(t.GetField("slot").GetValue(ip))) continue;
			// The object Attach returns is ignored, whereas NGUI tints its renderer with the
			// item's color. NGUI also collects the attachment points once, where this stub
			// searches the children on each call.
			t.GetMethod("Attach").Invoke(ip, new object[] { baseItem != null ? baseItem.attachment : null });
		}
		return prev;
	}

	public InvGameItem Equip(InvGameItem item) {
		if (item != null) {
			InvBaseItem baseItem = item.baseItem;
			if (baseItem != null) return Replace(baseItem.slot, item);
			Debug.LogWarning("Can't resolve the item ID of " + item.baseItemID);
		}
		return item;
	}

	public InvGameItem Unequip(InvGameItem item) {
		if (item != null && item.baseItem != null) return Replace(item.baseItem.slot, null);
		return item;
	}

	public InvGameItem Unequip(InvBaseItem.Slot slot) { return Replace(slot, null); }

	public bool HasEquipped(InvGameItem item) {
		if (mItems != null) foreach (InvGameItem i in mItems) if (i == item) return true;
		return false;
	}

	public bool HasEquipped(InvBaseItem.Slot slot) { return GetItem(slot) != null; }

	public InvGameItem GetItem(InvBaseItem.Slot slot) {
		int index = (int)slot - 1;
		if (mItems != null && index >= 0 && index < mItems.Length) return mItems[index];
		return null;
	}
}
