/// <summary>
/// 一个游戏服务器（区服）的数据
/// </summary>
public class ServerData
{
    /// <summary>
    /// Every field is kept as text, so numeric values such as state, playerstate and port must be
    /// compared as strings or parsed by the caller.
    /// </summary>
    public string id;           //服务器ID
    public string name;         //服务器名称
    public string recommend;    //是否推荐
    public string state;        //繁忙=1，正常=2，维护=3
    public string gamearea;     //游戏区域
    public string server;       //验证地址
    public string ip;           //游戏服务器IP
    public string res;          //资源地址
    public string area_id;      //所在区域
    public string playerstate;  //是否有角色(无=0，有=1)
    public string port;         //端口
    public string serverhost;   //服务器地址(IP或域名)
    public string errormsg;     //不可访问时的提示
    public string nav;          //导航序号
}

/// <summary>
/// 服务器列表中的一个分区
/// </summary>
public class ServerArea
{
    public string navName;
    /// <summary>
    /// The servers listed under this area's navName.
    /// </summary>
    public ServerData[] servers;
}
