/// <summary>
/// 物品图标ID转成图标文件名
/// </summary>
public class ToolsID2String
{
    public static string tran(int id)
    {
        return id.ToString();
    }
}
