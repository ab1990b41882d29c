/*
 * Keeps the equipment to show and opens the tip; closing goes through UIMsgReceive.ClosePanel with
 * EQTIPS.
 */
using UnityEngine;

/// <summary>
/// 组队在线装备提示
/// </summary>
public class EquipTips : MonoBehaviour
{
    public object mEquip;   //提示的装备

    public void ShowEquipTips(object equip)
    {
        mEquip = equip;
        gameObject.SetActive(true);
    }

    public void CloseShowEquipTips(bool isDelete)
    {
        Global.uiMsgReceive.ClosePanel(UIMsgReceive.EQTIPS, isDelete);
    }
}
