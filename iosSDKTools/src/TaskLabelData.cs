/*
 * Records each effect's local position in Awake and puts them all back in ResetEffectPos; the two
 * lists match by index.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 任务标签相关效果：记住各效果的初始位置，需要时放回
/// </summary>
public class TaskLabelData : MonoBehaviour
{
    public List<Transform> mEffects = new List<Transform>();
    private List<Vector3> mStartPos = new List<Vector3>();

    void Awake()
    {
        foreach (Transform effect in mEffects)
        {
            mStartPos.Add(effect.localPosition);
        }
    }

    /// <summary>
    /// 效果回到初始位置
    /// </summary>
    public void ResetEffectPos()
    {
        // The loop runs over mStartPos, so effects added to mEffects after Awake are not reset.
        for (int i = 0; i < mStartPos.Count; i++)
        {
            mEffects[i].localPosition = mStartPos[i];
        }
    }
}
