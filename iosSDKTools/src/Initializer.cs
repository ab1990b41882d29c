/// <summary>
/// 资源更新服务器的一个地址
/// </summary>
public class IpAddr
{
    public string Ip;
}

/// <summary>
/// 启动时的设置：资源更新服务器地址取自 config.updateIPs
/// </summary>
public class Initializer
{
    private static Initializer instance;

    /// <summary>
    /// Creates the single instance on the first call and returns that same object on every later
    /// call.
    /// </summary>
    public static Initializer GetInstance()
    {
        if (instance == null)
        {
            instance = new Initializer();
        }
        return instance;
    }

    /// <summary>
    /// Builds a new array on each call, with one IpAddr per config.updateIPs entry in the same
    /// order, so an empty config gives an empty array.
    /// </summary>
    public IpAddr[] GetAllIps()
    {
        IpAddr[] ips = new IpAddr[config.updateIPs.Length];
        for (int i = 0; i < ips.Length; i++)
        {
            ips[i] = new IpAddr();
            ips[i].Ip = config.updateIPs[i];
        }
        return ips;
    }
}
