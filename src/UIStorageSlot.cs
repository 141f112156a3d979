using UnityEngine;

/// <summary>
/// Example script showing how you can drag items in and out of generic storage.
/// Attach this to the item's icon in the scene.
/// </summary>

[AddComponentMenu("NGUI/Examples/UI Storage Slot")]
public class UIStorageSlot : UIItemSlot
{
	// Reference to the storage, usually set by the Item Slot
	public UIItemStorage storage;
	public int slot;

	// Returns the item this slot should be observing
	override protected InvGameItem observedItem
	{
		get
		{
			// With no storage assigned, the slot observes nothing.
			return (storage != null) ? storage.GetItem(slot) : null;
		}
	}

	// Item is being replaced
	override protected InvGameItem Replace (InvGameItem item)
	{
		// Make sure we're hanging on to the right storage
		if (storage != null)
		{
			// Tell the current storage to replace its current item with this one
			return storage.Replace(slot, item);
		}
		// With no storage, the offered item is handed back unchanged.
		return item;
	}
}
