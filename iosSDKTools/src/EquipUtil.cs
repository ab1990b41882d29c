/// <summary>
/// 装备相关工具
/// </summary>
public class EquipUtil
{
    //品质 1~5 的特效颜色（特效图集中的精灵名前缀）
    private static readonly string[] EffectColors = { string.Empty, "lan", "zi", "huang", "cheng", "hong" };

    /// <summary>
    /// 品质对应的特效颜色，没有特效的品质返回空串
    /// </summary>
    public static string GetEffectColor(int quality)
    {
        // Quality 3 returns EffectColors[3]; 0, negatives and anything from 6 up return an empty
        // string.
        if (quality > 0 && quality < EffectColors.Length)
        {
            return EffectColors[quality];
        }
        return string.Empty;
    }
}
