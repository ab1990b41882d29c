/*
 * On click, builds an item from a random entry of the first database's list and equips it on the
 * linked equipment.
 */
using UnityEngine;

/// <summary>
/// Simple script that will equip a random item from NGUI's demo item database.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Random Item")]
public class EquipRandomItem : MonoBehaviour
{
	public InvEquipment equipment;

	void OnClick ()
	{
		if (equipment == null) return;

		var items = InvDatabase.list[0].items;
		if (items.Count == 0) return;

		int qualityCount = 12;
		
		int index = Random.Range(0, items.Count);
		var bi = items[index];
		// The list index, not a database ID, is passed as the item's ID.
		var item = new InvGameItem(index, bi);
		item.quality = (InvGameItem.Quality)Random.Range(0, qualityCount);
		item.itemLevel = NGUITools.RandomRange(bi.minItemLevel, bi.maxItemLevel);

		equipment.Equip(item);
	}
}
