using UnityEngine;

/// <summary>
/// Script showing how to represent a storage container.
/// </summary>

[AddComponentMenu("NGUI/Examples/UI Storage Slot")]
public class UIStorageSlot : UIItemSlot {
	/// <summary>
	/// slot is an index into storage. Without storage, nothing is observed and Replace hands back
	/// the offered item.
	/// </summary>
	public UIItemStorage storage;
	public int slot;

	/// <summary>
	/// Observe the item in the player's inventory.
	/// </summary>

	protected override InvGameItem observedItem { get { return (storage != null) ? storage.GetItem(slot) : null; } }

	/// <summary>
	/// Replace the item in the player's inventory.
	/// </summary>

	protected override InvGameItem Replace (InvGameItem item) { return (storage != null) ? storage.Replace(slot, item) : item; }
}
