/*
 * Configures an activity button from an underscore-separated string and, on click, sends the
 * stored talk name and function to the global client.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Activity按钮类
/// </summary>
public class NewButtonEvent : MonoBehaviour {

    /// <summary>
    /// 活动Talk名
    /// </summary>
    public string netCallName;

    /// <summary>
    /// 活动Talk功能名
    /// </summary>
    public string netCallFunction;

    public string btnSpriteLightName;

    public string btnSpriteDarkName;

    public string btnSpriteLQName;

    public string btnSpriteAltsName;

    public UILabel descOfBtn;

    /// <summary>
    /// 传入的值 对按钮类进行设置
    /// </summary>
    /// <param name="info">_Talkname_FunName</param>
    public void setValue(string info) {
        // "Talk_Fun_S" sets name Talk, function Fun and the S sprite; a string with no underscore
        // changes nothing.
        string[] list = info.Split('_');
        if(list.Length>1){
            this.netCallName = list[0];
            this.netCallFunction = list[1];
            if (list.Length > 2) SetBtnSprite(list[2]);
        }
    }

    public void SetBtnSprite(string msg) {
        UISprite sprite = this.gameObject.GetComponent<UISprite>();
        switch (msg) {
            case "S":
                // All three cases test only btnSpriteLightName: when it is null, each falls back
                // to a built-in sprite name, otherwise it uses its own field. S and H show the
                // description label, L hides it, and any other code leaves the button unchanged.
                sprite.spriteName = btnSpriteLightName == null ? "zianniu" : btnSpriteLightName;
                if (!descOfBtn.gameObject.activeSelf) {
                    descOfBtn.gameObject.SetActive(true);
                }
                break;
            case "H":
                sprite.spriteName = btnSpriteLightName == null ? "zuoan_hei" : btnSpriteDarkName;
                if (!descOfBtn.gameObject.activeSelf) {
                    descOfBtn.gameObject.SetActive(true);
                }
                break;
            case "L":
                sprite.spriteName = btnSpriteLightName == null ? "yilingqu" : btnSpriteLQName;
                if (descOfBtn.gameObject.activeSelf) {
                    descOfBtn.gameObject.SetActive(false);
                }
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// 对按钮设置后的 点击功能
    /// </summary>
    public void OnClickRightBtn() { 
        // The middle argument is always passed empty.
        Global.mInterClient.IconTalk(netCallName, string.Empty, netCallFunction);
    }
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	    
	}
}
