/*
 * A click on exchange closes this tip through ClosePanel with CITIPS and deletes it.
 */
using UnityEngine;

/// <summary>
/// 背包满时的兑换提示
/// </summary>
public class ChangItemTips : MonoBehaviour
{
    //点击兑换：兑换完成，提示关闭
    public void ChangeItem_Click()
    {
        CloseChange(true);
    }

    public void CloseChange(bool isDelete)
    {
        Global.uiMsgReceive.ClosePanel(UIMsgReceive.CITIPS, isDelete);
    }
}
