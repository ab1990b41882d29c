/*
 * Sets the bonus badge's title text and position on start.
 */
using UnityEngine;

public class ZengSong : MonoBehaviour {
	public UILabel TitleFont;
	public UILabel mYuanBaoLabel;
	void Start () {
		TitleFont.transform.localPosition = new Vector3(60,-2,0);
		TitleFont.text = "首充赠送";
	}
}
