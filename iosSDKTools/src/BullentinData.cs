/// <summary>
/// 一条游戏公告
/// </summary>
public class BullentinData
{
    public int ggID;
    public string Type;
    /// <summary>
    /// Start and end times stay strings; nothing here parses them.
    /// </summary>
    public string startTime;
    public string endTime;
    public string title;
    public string textureUrl;
}
