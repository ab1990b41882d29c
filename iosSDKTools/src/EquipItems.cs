/*
 * Equips the listed item IDs on this object once at startup, adding an InvEquipment if none
 * exists, then removes itself.
 */
using UnityEngine;

/// <summary>
/// Simple script that will equip the attached game object with items.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Items")]
public class EquipItems : MonoBehaviour
{
	public int[] itemIDs;

	void Start ()
	{
		if (itemIDs != null && itemIDs.Length > 0)
		{
			InvEquipment eq = GetComponent<InvEquipment>();
			if (eq == null) eq = gameObject.AddComponent<InvEquipment>();

			int qualityCount = 12;

			for (int i = 0, imax = itemIDs.Length; i < imax; ++i)
			{
				int id = itemIDs[i];
				InvBaseItem bi = InvDatabase.FindByID(id);

				if (bi != null)
				{
					InvGameItem item = new InvGameItem(id, bi);
					// Random.Range with int bounds excludes the maximum, so quality runs from 0 to
					// 11.
					item.quality = (InvGameItem.Quality)Random.Range(0, qualityCount);
					item.itemLevel = NGUITools.RandomRange(bi.minItemLevel, bi.maxItemLevel);
					eq.Equip(item);
				}
				else Debug.LogWarning("Can't resolve the item ID of " + id);
			}
		}
		// Only this component is destroyed, so the items are equipped a single time.
		Destroy(this);
	}
}
