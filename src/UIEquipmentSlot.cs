using UnityEngine;

/// <summary>
/// Example script showing how you can drag items in and out of equipment storage.
/// Attach this to the item's icon in the scene.
/// </summary>

[AddComponentMenu("NGUI/Examples/UI Equipment Slot")]
public class UIEquipmentSlot : UIItemSlot
{
	// Reference to the equipment, usually set by the Item Slot
	public InvEquipment equipment;
	public InvBaseItem.Slot slot;

	// Returns the item this slot should be observing
	override protected InvGameItem observedItem
	{
		get
		{
			// With no equipment assigned, the slot observes nothing.
			return (equipment != null) ? equipment.GetItem(slot) : null;
		}
	}

	// Item is being replaced
	override protected InvGameItem Replace (InvGameItem item)
	{
		// Make sure we're hanging on to the right equipment
		if (equipment != null)
		{
			// Tell the current equipment to replace its current item with this one
			return equipment.Replace(slot, item);
		}
		// With no equipment, the offered item is handed back unchanged, so nothing is swallowed.
		return item;
	}
}
