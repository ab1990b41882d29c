/*
 * Closes itself by passing AVATIPS and isDelete to UIMsgReceive.ClosePanel.
 */
using UnityEngine;

/// <summary>
/// 雕像召唤提示
/// </summary>
public class ActivateTips : MonoBehaviour
{
    public void CloseActivate(bool isDelete)
    {
        Global.uiMsgReceive.ClosePanel(UIMsgReceive.AVATIPS, isDelete);
    }
}
