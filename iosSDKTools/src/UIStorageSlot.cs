/*
 * Inventory slot bound to one index of a UIItemStorage, reading and swapping items through that
 * storage.
 */
using UnityEngine;

/// <summary>
/// Inventory slot meant to display or alter the contents of the attached storage.
/// </summary>

[AddComponentMenu("NGUI/Examples/UI Storage Slot")]
public class UIStorageSlot : UIItemSlot
{
	public UIItemStorage storage;
	/// <summary>
	/// Index into the storage's item list, starting at the first entry.
	/// </summary>
	public int slot = 0;

	/// <summary>
	/// Observe the current inventory's items.
	/// </summary>

	protected override InvGameItem observedItem { get { return (storage != null) ? storage.GetItem(slot) : null; } }

	/// <summary>
	/// Remember the item if it's on our item list.
	/// </summary>

	protected override InvGameItem Replace (InvGameItem item) { return (storage != null) ? storage.Replace(slot, item) : item; }
}
