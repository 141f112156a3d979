// Stand-in for the base types of NGUI's inventory example (item database, items, equipment,
// storage and item slots), which the game's example scripts build on. Written from those scripts'
// calls, not NGUI's code: items are held and swapped for real, and equipping an item attaches its
// prefab at the attachment point of its slot. See README.
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class InvBaseItem
{
    public enum Slot { None, Weapon, Shield, Body }

    public int id;
    public string name;
    public Slot slot;
    public int minItemLevel = 1;
    public int maxItemLevel = 10;
    /// <summary>The prefab shown at the attachment point while the item is equipped.</summary>
    public GameObject attachment;
}

public class InvGameItem
{
    public enum Quality { Worn, Common, Fine, Rare, _LastDoNotUse }

    public int id;
    public InvBaseItem baseItem;
    public Quality quality = Quality.Common;
    public int itemLevel = 1;

    public InvGameItem(int id, InvBaseItem baseItem)
    {
        this.id = id;
        this.baseItem = baseItem;
    }

    public string name { get { return quality + " " + baseItem.name + " (level " + itemLevel + ")"; } }
}

public class InvDatabase : MonoBehaviour
{
    public List<InvBaseItem> items = new List<InvBaseItem>();

    /// <summary>The databases in the scene.</summary>
    public static InvDatabase[] list { get { return FindObjectsOfType<InvDatabase>(); } }

    public static InvBaseItem FindByID(int id)
    {
        foreach (InvDatabase db in list)
            foreach (InvBaseItem item in db.items)
                if (item.id == id) return item;
        return null;
    }
}

public class InvEquipment : MonoBehaviour
{
    readonly Dictionary<InvBaseItem.Slot, InvGameItem> equipped = new Dictionary<InvBaseItem.Slot, InvGameItem>();

    /// <summary>Equips the item in its own slot and returns the item it replaced.</summary>
    public InvGameItem Equip(InvGameItem item) { return Replace(item.baseItem.slot, item); }

    /// <summary>Puts the item in the slot and returns the one that was there; an item of another slot is handed back.</summary>
    public InvGameItem Replace(InvBaseItem.Slot slot, InvGameItem item)
    {
        if (item != null && item.baseItem.slot != slot) return item;
        InvGameItem previous = GetItem(slot);
        equipped[slot] = item;
        // The attachment points are the example's own script (InvAttachmentPoint, in the game's code).
        foreach (MonoBehaviour b in GetComponentsInChildren<MonoBehaviour>())
        {
            if (b.GetType().Name != "InvAttachmentPoint") continue;
            dynamic point = b;
            if ((InvBaseItem.Slot)point.slot == slot) point.Attach(item != null ? item.baseItem.attachment : null);
        }
        return previous;
    }

    public InvGameItem GetItem(InvBaseItem.Slot slot)
    {
        InvGameItem item;
        return equipped.TryGetValue(slot, out item) ? item : null;
    }
}

public class UIItemStorage : MonoBehaviour
{
    public int maxItemCount = 8;
    readonly List<InvGameItem> items = new List<InvGameItem>();

    public InvGameItem GetItem(int slot) { return slot >= 0 && slot < items.Count ? items[slot] : null; }

    /// <summary>Puts the item in the slot and returns the one that was there; a slot out of range hands it back.</summary>
    public InvGameItem Replace(int slot, InvGameItem item)
    {
        if (slot < 0 || slot >= maxItemCount) return item;
        while (items.Count <= slot) items.Add(null);
        InvGameItem previous = items[slot];
        items[slot] = item;
        return previous;
    }
}

/// <summary>A slot on screen: a tap swaps the item held on the cursor with the slot's; its label names the slot's item.</summary>
public abstract class UIItemSlot : MonoBehaviour
{
    public UILabel label;

    /// <summary>The item picked up and not yet put down.</summary>
    public static InvGameItem held;

    protected abstract InvGameItem observedItem { get; }
    protected abstract InvGameItem Replace(InvGameItem item);

    void OnClick() { held = Replace(held); }

    void Update()
    {
        InvGameItem item = observedItem;
        if (label != null) label.text = item != null ? item.name : "";
    }
}
