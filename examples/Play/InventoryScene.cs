using System.Collections.Generic;
using UnityEngine;
using static Play.Build;

namespace Play
{
    /// <summary>
    /// The "Inventory" scene for NGUI's example scripts: an item database, a character whose
    /// equipment attaches items at its attachment points, a random-item button, an equipment slot
    /// and a storage slot, and a camera whose viewport follows two markers.
    /// </summary>
    public static class InventoryScene
    {
        public static void Build()
        {
            GameObject root = new GameObject("Inventory");
            root.SetActive(false);
            Child(root, "Camera").AddComponent<Camera>();

            InvDatabase database = Child(root, "Database").AddComponent<InvDatabase>();
            database.items = new List<InvBaseItem>
            {
                Item(1, "Sword", InvBaseItem.Slot.Weapon, "star"),
                Item(2, "Shield", InvBaseItem.Slot.Shield, "circle"),
                Item(3, "Armor", InvBaseItem.Slot.Body, "square"),
            };

            GameObject character = Child(root, "Character");
            InvEquipment equipment = character.AddComponent<InvEquipment>();
            Child(character, "RightHand", 1, 0).AddComponent<InvAttachmentPoint>().slot = InvBaseItem.Slot.Weapon;
            Child(character, "LeftHand", -1, 0).AddComponent<InvAttachmentPoint>().slot = InvBaseItem.Slot.Shield;
            Child(character, "Chest", 0, 0.5f).AddComponent<InvAttachmentPoint>().slot = InvBaseItem.Slot.Body;
            character.AddComponent<EquipItems>().itemIDs = new[] { 1, 2 };

            Button(root, "EquipRandom", 0, -3).gameObject.AddComponent<EquipRandomItem>().equipment = equipment;
            UIEquipmentSlot weapon = Child(root, "WeaponSlot", -3, 3).AddComponent<UIEquipmentSlot>();
            weapon.equipment = equipment;
            weapon.slot = InvBaseItem.Slot.Weapon;
            weapon.label = Label(weapon.gameObject, "Label", "");
            UIStorageSlot storage = Child(root, "StorageSlot", 3, 3).AddComponent<UIStorageSlot>();
            storage.storage = Child(root, "Storage").AddComponent<UIItemStorage>();
            storage.label = Label(storage.gameObject, "Label", "");

            GameObject preview = Child(root, "Preview");
            UIViewport viewport = preview.AddComponent<UIViewport>();
            preview.AddComponent<Camera>();
            viewport.topLeft = Child(root, "TopLeft", 2, 3).transform;
            viewport.bottomRight = Child(root, "BottomRight", 5, 0).transform;

            root.SetActive(true);
        }

        static InvBaseItem Item(int id, string name, InvBaseItem.Slot slot, string icon)
        {
            GameObject model = Host.Prefab(name);
            model.AddComponent<SpriteRenderer>().sprite = Sprite("Textures/Icons/" + icon);
            return new InvBaseItem { id = id, name = name, slot = slot, minItemLevel = 1, maxItemLevel = 5, attachment = model };
        }
    }
}
