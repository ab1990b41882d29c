/*
 * Holds the prefix that NetLoadData.LoadData puts before every relative URL; it starts empty.
 */
namespace InterSource
{
    /// <summary>
    /// 当前服务器的资源地址，网络资源按它加载
    /// </summary>
    public class StaticData
    {
        public static string MAINURL = string.Empty;
    }
}
