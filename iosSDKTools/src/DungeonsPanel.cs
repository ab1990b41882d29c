/*
 * Writes param.ToString() into the countdown label; a null param throws.
 */
using UnityEngine;

/// <summary>
/// 副本倒计时
/// </summary>
public class DungeonsPanel : MonoBehaviour
{
    public UILabel mTimeLabel;

    public void Init(object param)
    {
        mTimeLabel.text = param.ToString();
    }
}
