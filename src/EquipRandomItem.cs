using UnityEngine;

/// <summary>
/// Example script showing how you can equip a random item from the database.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Random Item")]
public class EquipRandomItem : MonoBehaviour
{
	public InvEquipment equipment;

	void OnClick ()
	{
		if (equipment == null) return;
		
		// Only the first database list is used. The random index into it is also passed as the
		// item id.
		var list = InvDatabase.list[0].items;
		if (list.Count == 0) return;

		int max = (int)InvGameItem.Quality._LastDoNotUse;
		
		// Create a random item
		int itemID = Random.Range(0, list.Count);
		InvBaseItem inv = list[itemID];
		InvGameItem item = new InvGameItem(itemID, inv);
		// The upper bound is exclusive, so the _LastDoNotUse quality is never produced.
		item.quality = (InvGameItem.Quality)Random.Range(0, max);
		item.itemLevel = NGUITools.RandomRange(inv.minItemLevel, inv.maxItemLevel);

		// Equip it
		equipment.Equip(item);
	}
}
