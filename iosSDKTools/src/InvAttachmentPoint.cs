/*
 * Marks a slot point on a model and keeps at most one instance of a prefab spawned there as a
 * child.
 */
using UnityEngine;

/// <summary>
/// Simple component used to indicate where on a character's model is an item to be attached. Used as an example only.
/// </summary>

[AddComponentMenu("NGUI/Examples/Item Attachment Point")]
public class InvAttachmentPoint : MonoBehaviour
{
	public InvBaseItem.Slot slot;

	GameObject mPrefab;
	GameObject mChild;

	/// <summary>
	/// Attach the specified prefab to this attachment point.
	/// </summary>

	public GameObject Attach (GameObject prefab)
	{
		// Passing the current prefab again returns the existing child without re-spawning it.
		if (mPrefab != prefab)
		{
			mPrefab = prefab;

			if (mChild != null) Destroy(mChild);

			if (mPrefab != null)
			{
				Transform t = transform;
				mChild = Instantiate(mPrefab, t.position, t.rotation) as GameObject;
				Transform ct = mChild.transform;
				// Local transform values are reset after parenting so the child sits exactly on
				// this point at unit scale.
				ct.parent = t;
				ct.localPosition = Vector3.zero;
				ct.localRotation = Quaternion.identity;
				ct.localScale = Vector3.one;
			}
		}
		return mChild;
	}
}
