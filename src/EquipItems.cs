using UnityEngine;

/// <summary>
/// Example script showing how to randomly add items to the inventory and equip them to the player on start.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Items")]
public class EquipItems : MonoBehaviour {
    public int[] itemIDs;

    /// <summary>
    /// Equips each listed item once, then removes this script.
    /// </summary>
    private void Start() {
        if(itemIDs != null && itemIDs.Length > 0) {
            // Equipment is what stores items and lets us access them
            var equipment = GetComponent<InvEquipment>();
            // An InvEquipment is added when the object has none.
            if(equipment == null) {
                equipment = gameObject.AddComponent<InvEquipment>();
            }

            // List of possible qualities of the item.
            var quals = (int)InvGameItem.Quality._LastDoNotUse;

            // Random.Range with ints excludes the upper bound, so quality ranges from 0 to 11.
            for(int i = 0, imax = itemIDs.Length; i < imax; ++i) {
                // Get the item ID
                var itemID = itemIDs[i];

                // Take the database's item
                var dbItem = InvDatabase.FindByID(itemID);
                if(dbItem != null) {
                    var item = new InvGameItem(itemID, dbItem);

                    // Random quality
                    item.quality = (InvGameItem.Quality) Random.Range(0, quals);

                    // Random item level
                    item.itemLevel = NGUITools.RandomRange(dbItem.minItemLevel, dbItem.maxItemLevel);

                    // Equip the newly created item
                    equipment.Equip(item);
                } else {
                    // Unknown IDs are logged and skipped, and the remaining items are still
                    // equipped.
                    Debug.LogWarning("Can't resolve the item ID of " + itemID);
                }
            }
        }

        // Only this component is destroyed, not the GameObject. This also runs when itemIDs is
        // empty.
        Destroy(this);
    }
}
