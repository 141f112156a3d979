/*
 * Equips the items listed in itemIDs once at startup, adding an InvEquipment component if none
 * exists, then removes itself. Each found item gets a random quality and level; unknown ids only
 * log a warning.
 */
using UnityEngine;

/// <summary>
/// Example script showing how you can equip specific items.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Items")]
public class EquipItems : MonoBehaviour
{
	public int[] itemIDs;

	void Start ()
	{
		if (itemIDs != null && itemIDs.Length > 0)
		{
			InvEquipment equip = GetComponent<InvEquipment>();
			if (equip == null) equip = gameObject.AddComponent<InvEquipment>();

			int maxQuality = (int)InvGameItem.Quality._LastDoNotUse;

			for (int i = 0, imax = itemIDs.Length; i < imax; ++i)
			{
				int id = itemIDs[i];
				InvBaseItem inv = InvDatabase.FindByID(id);

				if (inv != null)
				{
					InvGameItem item = new InvGameItem(id, inv);
					// Random.Range excludes the max, so _LastDoNotUse is never chosen.
					item.quality = (InvGameItem.Quality)Random.Range(0, maxQuality);
					item.itemLevel = NGUITools.RandomRange(inv.minItemLevel, inv.maxItemLevel);
					equip.Equip(item);
				}
				else Debug.LogWarning("Can't resolve the item ID of " + id);
			}
		}
		Destroy(this);
	}
}
