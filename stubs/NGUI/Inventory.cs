// Stand-in for NGUI's example inventory (InvBaseItem, InvGameItem, InvDatabase, InvEquipment,
// UIItemSlot, UIItemStorage), which the game's EquipItems, EquipRandomItem, UIEquipmentSlot and
// UIStorageSlot build on. Not NGUI's code.
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class InvBaseItem
{
    public enum Slot { None, Weapon, _LastDoNotUse }

    /// <summary>The item's id inside its database (a full id is the database id &lt;&lt; 16 | this).</summary>
    public int id16;
    public string name;
    public Slot slot = Slot.None;
    public int minItemLevel = 1;
    public int maxItemLevel = 50;
    public string iconName = "";
    /// <summary>The prefab shown at the attachment point of the slot while the item is equipped.</summary>
    public GameObject attachment;
}

public class InvGameItem
{
    public enum Quality { Broken, Cursed, Damaged, Worn, Sturdy, Polished, Improved, Crafted, Superior, Enchanted, Epic, Legendary }

    public Quality quality = Quality.Sturdy;
    public int itemLevel = 1;
    readonly int mBaseItemID;
    InvBaseItem mBaseItem;

    public InvGameItem(int id, InvBaseItem bi)
    {
        mBaseItemID = id;
        mBaseItem = bi;
    }

    public InvBaseItem baseItem
    {
        get
        {
            if (mBaseItem == null) mBaseItem = InvDatabase.FindByID(mBaseItemID);
            return mBaseItem;
        }
    }

    public string name { get { return baseItem == null ? null : quality + " " + baseItem.name; } }
}

public class InvDatabase : MonoBehaviour
{
    public int databaseID;
    public List<InvBaseItem> items = new List<InvBaseItem>();

    /// <summary>The enabled databases in the scene.</summary>
    public static InvDatabase[] list { get { return UnityHost.Live<InvDatabase>().ToArray(); } }

    /// <summary>Finds an item by its full id: the database id in the high 16 bits.</summary>
    public static InvBaseItem FindByID(int id32)
    {
        foreach (InvDatabase db in list)
        {
            if (db.databaseID != id32 >> 16) continue;
            foreach (InvBaseItem item in db.items)
                if (item.id16 == (id32 & 0xFFFF)) return item;
        }
        return null;
    }
}

public class InvEquipment : MonoBehaviour
{
    readonly InvGameItem[] mItems = new InvGameItem[(int)InvBaseItem.Slot._LastDoNotUse];

    /// <summary>Puts the item in its own slot; returns what the slot held before.</summary>
    public InvGameItem Equip(InvGameItem item)
    {
        if (item == null || item.baseItem == null) return item;
        return Replace(item.baseItem.slot, item);
    }

    /// <summary>Puts the item (or nothing) in the slot and returns what was there. An item made
    /// for another slot is refused and given back.</summary>
    public InvGameItem Replace(InvBaseItem.Slot slot, InvGameItem item)
    {
        if (slot == InvBaseItem.Slot.None || (item != null && item.baseItem != null && item.baseItem.slot != slot)) return item;
        InvGameItem prev = mItems[(int)slot - 1];
        mItems[(int)slot - 1] = item;
        Attach(transform, slot, item != null && item.baseItem != null ? item.baseItem.attachment : null);
        return prev;
    }

    // Shows the prefab (null takes it away) at the game's attachment points (InvAttachmentPoint,
    // in part 003) of the slot under this object.
    static void Attach(Transform t, InvBaseItem.Slot slot, GameObject prefab)
    {
        foreach (Component c in t.gameObject.components.ToArray())
            if (c.GetType().Name == "InvAttachmentPoint" && ((dynamic)c).slot == slot) ((dynamic)c).Attach(prefab);
        foreach (Transform child in t.children.ToArray()) Attach(child, slot, prefab);
    }

    public InvGameItem GetItem(InvBaseItem.Slot slot)
    {
        return slot == InvBaseItem.Slot.None ? null : mItems[(int)slot - 1];
    }
}

public class UIItemStorage : MonoBehaviour
{
    public int maxItemCount = 8;
    readonly List<InvGameItem> mItems = new List<InvGameItem>();

    public InvGameItem GetItem(int slot) { return slot < mItems.Count ? mItems[slot] : null; }

    /// <summary>Puts the item in the slot and returns what was there; past maxItemCount the item
    /// is given back.</summary>
    public InvGameItem Replace(int slot, InvGameItem item)
    {
        if (slot >= maxItemCount) return item;
        while (mItems.Count <= slot) mItems.Add(null);
        InvGameItem prev = mItems[slot];
        mItems[slot] = item;
        return prev;
    }
}

/// <summary>A slot showing an item; a click picks its item up, or puts the held item down in it
/// (picking up what was there).</summary>
public abstract class UIItemSlot : MonoBehaviour
{
    public UISprite icon;
    public UILabel label;
    static InvGameItem mDraggedItem;
    InvGameItem mItem;

    protected abstract InvGameItem observedItem { get; }
    protected abstract InvGameItem Replace(InvGameItem item);

    /// <summary>The item the cursor holds.</summary>
    public static InvGameItem draggedItem { get { return mDraggedItem; } }

    void OnClick()
    {
        if (mDraggedItem != null) mDraggedItem = Replace(mDraggedItem);
        else if (observedItem != null) mDraggedItem = Replace(null);
    }

    void Update()
    {
        InvGameItem i = observedItem;
        if (mItem == i) return;
        mItem = i;
        if (label != null) label.text = i != null ? i.name : "";
        if (icon != null) icon.spriteName = i != null ? i.baseItem.iconName : "";
    }
}
