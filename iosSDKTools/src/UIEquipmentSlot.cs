/*
 * Inventory slot bound to one equipment slot: it shows whatever InvEquipment holds there, and
 * swaps in dropped items through InvEquipment.Replace.
 */
using UnityEngine;

/// <summary>
/// Inventory slot meant to display or alter the contents of the attached equipment.
/// </summary>

[AddComponentMenu("NGUI/Examples/UI Equipment Slot")]
public class UIEquipmentSlot : UIItemSlot
{
	/// <summary>
	/// When equipment is unset, the slot shows nothing and Replace hands the item straight back.
	/// </summary>
	public InvEquipment equipment;
	public InvBaseItem.Slot slot;

	/// <summary>
	/// Observe the current equipment's items.
	/// </summary>

	protected override InvGameItem observedItem { get { return (equipment != null) ? equipment.GetItem(slot) : null; } }

	/// <summary>
	/// Try to retrieve an item from the equipment.
	/// </summary>

	protected override InvGameItem Replace (InvGameItem item) { return (equipment != null) ? equipment.Replace(slot, item) : item; }
}
