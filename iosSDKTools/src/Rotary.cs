/*
 * Keeps cooldown end times per skill: BeginSkillCD stores Time.time plus the cooldown seconds and
 * overwrites any earlier entry for that skill.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 幻阵技能的冷却：技能到冷却结束的时刻
/// </summary>
public static class Rotary
{
    public static Dictionary<int, float> mCDEnd = new Dictionary<int, float>();

    public static void BeginSkillCD(int skill, int cdTime)
    {
        mCDEnd[skill] = Time.time + cdTime;
    }
}
