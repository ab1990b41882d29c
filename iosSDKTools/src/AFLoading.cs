/*
 * Shows a loading icon: it ensures a UISprite from Global.ItemAtlas exists, then spins the object.
 */
using UnityEngine;

public class AFLoading : MonoBehaviour
{
	public int depth;

	float time;
	Vector3 rotateStep = new Vector3(0, 0, -8);

	void Start()
	{
		UISprite sprite = this.gameObject.GetComponent<UISprite>();

		if (sprite == null)
		{
			sprite = this.gameObject.AddComponent<UISprite>();
			sprite.depth = this.depth;
			sprite.SetDimensions(96, 96);
		}
		sprite.atlas = Global.ItemAtlas;
		sprite.spriteName = "yuanl";
	}

	void Update()
	{
		// Unscaled time keeps the icon turning while Time.timeScale is zero. Because time resets
		// to 0, the object turns at most one 8-degree step per frame.
		this.time += Time.unscaledDeltaTime;
		if (this.time >= 0.01f)
		{
			this.time = 0f;
			this.transform.Rotate(this.rotateStep);
		}
	}
}
