namespace iosSDKTools
{
    /// <summary>
    /// IOS SDK 登录回调的帐号
    /// </summary>
    public class SDKBackLoginInfo
    {
        public static string MLogName;
    }
}
