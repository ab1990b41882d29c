/*
 * Builds title buttons from this object's children and keeps them in step with network replies.
 * Start wires each button's click to a full-shield window request named after the button, then
 * polls every button each frame. Replies on enCmdUIReq arrive only while the panel is enabled;
 * their text goes to the buttons whose talkID matches, but only for the window ID tagged "button".
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using InterMsg;
using ZalvaNo;


public class NewTitlePanel : MonoBehaviour {
    [Serializable]
    public class netBackData {
        public int windowsID;
        public string tag;
    }
    GameObject[] allButtons;
    List<NetTitleButton> list_buttons;
    public netBackData[] netBack_Datas;
    /// <summary>
    /// Returns the windowsID of the first entry whose tag equals key, or -1 when none does.
    /// </summary>
    int getNetWindowsID(string key) {
        foreach (netBackData n in netBack_Datas) {
            if (n.tag.Equals(key)) {
                return n.windowsID;
            }
        }
        return -1;
    }
	void Start () {
		list_buttons = new List<NetTitleButton> ();
		int count = transform.childCount;
		allButtons=new GameObject[count];
		for (int i = 0; i < count; i++) {
            // Each child must have a first child holding a NetTitleButton; the button is that
            // grandchild, not the child itself.
            allButtons[i] = transform.GetChild(i).gameObject.transform.GetChild(0).gameObject;
            NetTitleButton btnBase = allButtons[i].GetComponent<NetTitleButton>();
            btnBase.init();
            list_buttons.Add(btnBase);
            UIEventListener.Get(allButtons[i]).onClick = clickButton;
		}
        Global.mInterClient.IconTalk("allnewaddactivitybutton", string.Empty, "111");
        StartCoroutine(updateNetButtons());
	}
    void clickButton(GameObject g) {
    	FullShieldWindowMsg fm = new FullShieldWindowMsg(g.name, null, null);
		InterSource.Msgparam param = new InterSource.Msgparam((int)LocalInfoRecv._windowList.FullShield, 0, fm);
        Global.mUIReceive.SendMessage("uiToui", param); 
    }
    void OnEnable()
    {
        MsgDispatch.AddListener((int)ProtoMsgId.enCmdUIReq, netCallBack);
        // OnEnable first runs before Start, while list_buttons is still null; Start then begins
        // the loop instead.
        if (list_buttons != null) {
            StartCoroutine(updateNetButtons());
        }
    }
    void OnDisable()
    {
        MsgDispatch.RemoveListener((int)ProtoMsgId.enCmdUIReq, netCallBack);
    }
    void netCallBack(object param) {
        Dictionary<object, object> retDic = (Dictionary<object, object>)param;
        int windowID = (int)retDic["windowid"];
        int talkID = (int)retDic["talkid"];
        string msg = (string)retDic["msg"];
        Debug.Log("回调结果w_ID=="+windowID+"//回调结果t_ID=="+talkID + "//msg::" + msg);
        // For example, with an entry {5, "button"}, a reply with windowid 5 and talkid 3 calls
        // setShow on each button whose talkID is 3.
        if (netBack_Datas.Length > 0 && windowID == getNetWindowsID("button")) {
            foreach (NetTitleButton n in list_buttons) {
                if (n.talkID == talkID) {
                    n.setShow(msg);
                }
            }
        }
    }
    IEnumerator updateNetButtons() {
        while (true) {
            foreach (NetTitleButton n in list_buttons) {
                n.updateNetButton();
            }
            yield return null;
        }
    }
}
