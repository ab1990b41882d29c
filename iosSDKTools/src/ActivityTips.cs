/*
 * Closes itself by passing ACTIPS and isDelete to UIMsgReceive.ClosePanel.
 */
using UnityEngine;

/// <summary>
/// 活动开启提示
/// </summary>
public class ActivityTips : MonoBehaviour
{
    public void CloseActivity(bool isDelete)
    {
        Global.uiMsgReceive.ClosePanel(UIMsgReceive.ACTIPS, isDelete);
    }
}
