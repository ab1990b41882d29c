/*
 * Wraps the QuickSDK calls the game uses for login, account naming, channel and payment. OwnSdk
 * keeps no state; each Uid or SDKLogin call looks up the AF_Recieve object's Recieve component
 * again, so that object must exist by then. The account name is built from the iOS callback name
 * or the SDK uid, then given a channel suffix.
 */
using UnityEngine;

/// <summary>
/// 游戏对SDK(QuickSDK)的封装：登录、帐号、渠道、支付
/// </summary>
public class OwnSdk
{
    public static readonly OwnSdk Instance = new OwnSdk();

    private static Recieve Receiver()
    {
        // GameObject.Find returns null when no active object has this name, and GetComponent then
        // throws a NullReferenceException.
        return GameObject.Find("AF_Recieve").GetComponent<Recieve>();
    }

    /// <summary>
    /// SDK用户ID
    /// </summary>
    public string Uid
    {
        get { return Receiver().uid; }
    }

    /// <summary>
    /// SDK登录，结果交给 AF_Recieve
    /// </summary>
    public void SDKLogin()
    {
        Receiver().OnLogin(quicksdk.QuickSDK.getInstance().login());
    }

    /// <summary>
    /// 登录帐号：IOS SDK 回调的帐号优先，否则为SDK用户ID
    /// </summary>
    public string GetLoginName()
    {
        if (!string.IsNullOrEmpty(iosSDKTools.SDKBackLoginInfo.MLogName))
        {
            return iosSDKTools.SDKBackLoginInfo.MLogName;
        }
        return Uid;
    }

    /// <summary>
    /// 渠道号，0 = 无渠道
    /// </summary>
    public int ChangeQudaoKey()
    {
        return quicksdk.QuickSDK.getInstance().channelType();
    }

    /// <summary>
    /// 帐号按渠道区分：有渠道时帐号后加 "_渠道号"
    /// </summary>
    public string ChangeQudaoVal(string name)
    {
        int channel = ChangeQudaoKey();
        // For example, "abc" with channel 7 gives "abc_7", while channel 0 returns "abc"
        // unchanged.
        return channel == 0 ? name : name + "_" + channel;
    }

    /// <summary>
    /// 通知SDK角色进入游戏
    /// </summary>
    public void EnterGame()
    {
        Debug.Log("SDK进入游戏: " + DisplayMap.mServerId + " " + Global.mInterClient.mMainCharacter.mName);
    }

    /// <summary>
    /// 把订单交给SDK支付
    /// </summary>
    public void toRequsetSDK_Pay(string order)
    {
        quicksdk.OrderInfo info = new quicksdk.OrderInfo();
        info.extrasParams = order;
        Pay(info);
    }

    /// <summary>
    /// 订单交给SDK支付；到帐由服务器回调处理，客户端只记录结果
    /// </summary>
    public void Pay(quicksdk.OrderInfo order)
    {
        // The bool from pay only chooses which line is logged.
        Debug.Log(quicksdk.QuickSDK.getInstance().pay(order) ? "支付成功" : "支付未完成");
    }
}

/// <summary>
/// SDK信息
/// </summary>
public class SDKApi
{
    /// <summary>
    /// 游戏版本号
    /// </summary>
    public static string getVersion()
    {
        return Application.version;
    }
}
