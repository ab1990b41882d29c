/*
 * Shows the given equipment text in one label.
 */
using UnityEngine;

/// <summary>
/// 死亡后赠送装备的界面
/// </summary>
public class DeadGift : MonoBehaviour
{
    public UILabel mEquipLabel;

    public void SetData(string equip)
    {
        mEquipLabel.text = equip;
    }
}
