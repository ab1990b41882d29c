/*
 * Awake registers this window in UIMsgReceive.mMedal so other code can reach RefreshData, which
 * stores the talk id and shows the text.
 */
using UnityEngine;

/// <summary>
/// 勋章窗口：打开时登记到 UIMsgReceive，显示服务器发来的数据
/// </summary>
public class Medal : MonoBehaviour
{
    public UILabel mDataLabel;
    public int mTalkID;

    void Awake()
    {
        Global.uiMsgReceive.mMedal = this;
    }

    public void RefreshData(int talkid, string msg)
    {
        mTalkID = talkid;
        mDataLabel.text = msg;
    }
}
