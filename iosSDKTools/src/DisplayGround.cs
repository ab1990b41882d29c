/*
 * Keeps a link to the left-top controller and the current range target.
 */
using UnityEngine;

/// <summary>
/// 主场景界面
/// </summary>
public class DisplayGround : MonoBehaviour
{
    public LeftTopController _LeftTopController;
    public int mRangeTarget;        //范围目标

    public void ChangeRangeTarget(int target)
    {
        mRangeTarget = target;
    }
}
