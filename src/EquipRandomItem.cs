using UnityEngine;

/// <summary>
/// Example script showing how to create a random inventory item and replace whatever the player was previously wearing, if possible.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Random Item")]
public class EquipRandomItem : MonoBehaviour {
    public InvEquipment equipment;

    /// <summary>
    /// NGUI sends OnClick. Nothing happens without an equipment target.
    /// </summary>
    private void OnClick() {
        if(equipment == null) {
            return;
        }

        // List of possible items.
        var items = InvDatabase.list[0].items;
        // This guard is needed because Random.Range(0, 0) returns 0 and items[0] would throw.
        if(items.Count == 0) {
            return;
        }

        // List of possible qualities of the item.
        var quals = (int)InvGameItem.Quality._LastDoNotUse;

        // Create a random item ID
        var itemID = Random.Range(0, items.Count);

        // Take the database's item
        var dbItem = items[itemID];

        // Create a new item of this type
        var item = new InvGameItem(itemID, dbItem);

        // Set a random quality
        item.quality = (InvGameItem.Quality)Random.Range(0, quals);

        // Set a random item level between the item's minimum and maximum
        item.itemLevel = NGUITools.RandomRange(dbItem.minItemLevel, dbItem.maxItemLevel);

        // Equip the newly created item
        equipment.Equip(item);
    }
}
