/*
 * Handles SDK login callbacks. OnLogin keeps the user id, stores the token and main channel in a
 * static dictionary, then sends OPEN_NEWLOGIN to UIMsgReceive's object through uiToui. GetSDKValue
 * reads those values back and returns an empty string for a missing key. SwitchAccount clears the
 * id and starts a new SDK login.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// SDK回调接收（场景中名为 AF_Recieve 的对象）：保存SDK登录的用户与登录数据
/// </summary>
public class Recieve : MonoBehaviour
{
    public bool EnterInnerNet;              //是否进入内网测试服
    public string uid = string.Empty;       //SDK用户ID

    //SDK数据：SDK_LOGIN_EXTRA 登录验证串，SDK_MAIN_CHANNEL 主渠道，SDK_SUB_CHANNEL 子渠道
    private static Dictionary<string, string> mSDKValues = new Dictionary<string, string>();

    public static string GetSDKValue(string key)
    {
        string value;
        if (mSDKValues.TryGetValue(key, out value))
        {
            return value;
        }
        return string.Empty;
    }

    /// <summary>
    /// 渠道，格式 "运营商_平台"
    /// </summary>
    public string getChannel()
    {
        // The result is the channel type's text followed by "_android".
        return quicksdk.QuickSDK.getInstance().channelType() + "_android";
    }

    /// <summary>
    /// SDK登录结果，user 为空表示取消登录；成功后打开登录界面(显示SDK帐号)
    /// </summary>
    public void OnLogin(quicksdk.UserInfo user)
    {
        if (user == null)
        {
            Debug.Log("SDK登录取消");
            return;
        }
        uid = user.uid;
        // Each login overwrites the earlier entries; nothing here writes SDK_SUB_CHANNEL, so
        // GetSDKValue returns an empty string for it unless another part of the program sets it.
        mSDKValues["SDK_LOGIN_EXTRA"] = user.token;
        mSDKValues["SDK_MAIN_CHANNEL"] = quicksdk.QuickSDK.getInstance().channelType().ToString();
        // The two-argument Msgparam leaves direction 0 and sends no param.
        Global.mUIReceive.SendMessage("uiToui", new InterSource.Msgparam((int)Msgtype.eMsgType.OPEN_NEWLOGIN, null));
    }

    /// <summary>
    /// 切换帐号：重新SDK登录
    /// </summary>
    public void SwitchAccount()
    {
        uid = string.Empty;
        OwnSdk.Instance.SDKLogin();
    }
}
