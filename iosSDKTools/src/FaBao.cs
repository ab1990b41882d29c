/*
 * Registers itself as uiMsgReceive.mFaBao on Awake, so that object must already exist, and a later
 * instance replaces the reference. Each setter writes its text into one label.
 */
using UnityEngine;

/// <summary>
/// 法宝窗口：打开时登记到 UIMsgReceive，显示服务器发来的数据
/// </summary>
public class FaBao : MonoBehaviour
{
    public UILabel mInfoLabel;
    public UILabel mTipsLabel;
    public UILabel mTimeLabel;
    public UILabel mCritLabel;

    void Awake()
    {
        Global.uiMsgReceive.mFaBao = this;
    }

    public void FaBaoInit(string msg)
    {
        mInfoLabel.text = msg;
    }

    public void TipsData(string msg)
    {
        mTipsLabel.text = msg;
    }

    public void TimeChange(string msg)
    {
        mTimeLabel.text = msg;
    }

    public void CritData(string msg)
    {
        mCritLabel.text = msg;
    }
}
