/// <summary>
/// 后台地址与内网服务器设置。地址都是静态字段，宿主可以改。
/// </summary>
public class config
{
    //后台PHP地址（getjson.php 等）
    public static string PHPIP = "203.0.113.10";
    //资源更新服务器地址列表，依次尝试
    public static string[] updateIPs = { "203.0.113.10" };

    //内网服务器：验证地址、游戏服务器、资源地址
    public static string server = "http://203.0.113.10/server/login.php";
    /// <summary>
    /// The game server's host and port are set apart from the login URL in server, so each must be
    /// changed on its own.
    /// </summary>
    public static string serverIP = "203.0.113.10";
    public static int serverPort = 6999;
    public static string serverRes = "http://203.0.113.10/res/";
}
