/*
 * Panel that appends an entered channel name to DisplayMap's login name on confirm, then hides
 * itself.
 */
using UnityEngine;

public class guildChannelPanel : MonoBehaviour {

    public UILabel mChannel;

	// Use this for initialization
	void Start () {
        UnityEngine.Debug.Log("开始GuildChannel了！");
	}
    void Awake() {
        UnityEngine.Debug.Log("开始GuildChann212el了！");
    }
	
	// Update is called once per frame
	void Update () {
	    
	}
    public void OnClickSure() 
    {
        Debug.Log( mChannel.text);
        // For login "abc" and channel text "7", the login name becomes "abc_7"; empty text leaves
        // it unchanged.
        if (mChannel.text != string.Empty && mChannel.text != null)
        DisplayMap.mLoginName = DisplayMap.mLoginName + "_" + mChannel.text;
        this.gameObject.SetActive(false);
    }
}
