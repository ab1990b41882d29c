/*
 * One static instance, set in Awake, shows the next feature to unlock. Initialze activates it and
 * refreshes; Refresh does nothing without an instance or while it is hidden.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 功能预告：显示下一个按等级开放的功能(UIMsgReceive.FunctionLevel)
/// </summary>
public class FunPreNotice : MonoBehaviour
{
    static FunPreNotice mInstance;
    public UILabel mNoticeLabel;

    void Awake()
    {
        mInstance = this;
    }

    public static void Initialze()
    {
        if (mInstance == null)
        {
            return;
        }
        mInstance.gameObject.SetActive(true);
        Refresh();
    }

    public static void Refresh()
    {
        if (mInstance == null || !mInstance.gameObject.activeSelf)
        {
            return;
        }
        int level = Global.mInterClient.mMainCharacter.mLevel;
        string next = string.Empty;
        int nextLevel = int.MaxValue;
        foreach (KeyValuePair<string, int> fun in Global.uiMsgReceive.FunctionLevel)
        {
            // Picks the lowest unlock level above the hero's level: at level 30 with A at 25, B at
            // 40 and C at 35 it shows "35级开放C". With none above, the label is emptied; on a tie,
            // the first entry enumerated wins.
            if (fun.Value > level && fun.Value < nextLevel)
            {
                next = fun.Key;
                nextLevel = fun.Value;
            }
        }
        mInstance.mNoticeLabel.text = next == string.Empty ? string.Empty : nextLevel + "级开放" + next;
    }
}
