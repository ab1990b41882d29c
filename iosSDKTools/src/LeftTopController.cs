/*
 * Refreshes the top-left role block: it shows or hides the role panel and copies the current level
 * and power into their labels.
 */
using UnityEngine;

/// <summary>
/// 左上角：角色属性、等级和战力
/// </summary>
public class LeftTopController : MonoBehaviour
{
    public GameObject RolePanel;
    public UILabel mLevelLabel;
    public UILabel mPowerLabel;

    public void HideRolePanel(bool show)
    {
        // The flag goes straight to SetActive, so true shows the panel.
        RolePanel.SetActive(show);
    }

    public void RebornlevelUp()
    {
        mLevelLabel.text = Global.mInterClient.mMainCharacter.mLevel.ToString();
    }

    //战力取最新一次战力动画的值
    public void UpdatePower()
    {
        // Shows the value that the latest PowerAnimation.Init received.
        mPowerLabel.text = Global.uiMsgReceive.PowerAnimationObj.mNewPower.ToString();
    }
}
