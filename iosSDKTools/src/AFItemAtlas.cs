/*
 * Assigns Global.ItemAtlas to this object's UISprite on start, if it has one.
 */
using UnityEngine;

public class AFItemAtlas : MonoBehaviour
{
	void Start()
	{
		UISprite sprite = this.gameObject.GetComponent<UISprite>();

		if (sprite == null)
		{
			return;
		}
		sprite.atlas = Global.ItemAtlas;
	}
}
