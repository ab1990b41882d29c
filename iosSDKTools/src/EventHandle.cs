/*
 * Shared SDK state in one static Instance: channel mark, which server-list call to use, and its
 * resource tag. Both methods are coroutines, so a MonoBehaviour must run them with StartCoroutine.
 * getGameServerTpye posts func and channel to the backend on config.PHPIP and sets type and res
 * from the JSON reply; Pay hands an order to OwnSdk.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// SDK事件：渠道标识、区服列表类型、支付
/// </summary>
public class EventHandle
{
    public enum mServerType
    {
        getServerList,
        getServerListTest
    }

    public static readonly EventHandle Instance = new EventHandle();

    public bool isAlert;                                //调试时弹出提示
    public string channelNameMark = string.Empty;       //渠道标识
    public mServerType mGameServerType = mServerType.getServerList;
    public string mGameServerRes = string.Empty;        //区服资源标识

    /// <summary>
    /// 按渠道标识向后台取区服列表类型，回复 {"type":"test"或其他,"res":"..."}
    /// </summary>
    public IEnumerator getGameServerTpye()
    {
        WWWForm form = new WWWForm();
        form.AddField("func", "getGameServerType");
        form.AddField("channel", channelNameMark);
        WWW www = new WWW("http://" + config.PHPIP + "/server/getjson.php", form);
        yield return www;
        // On a request error both fields keep their earlier values; any type other than "test"
        // selects the normal list.
        if (www.error == null)
        {
            JsonData jd = JsonMapper.ToObject(www.text);
            mGameServerType = (string)jd["type"] == "test" ? mServerType.getServerListTest : mServerType.getServerList;
            mGameServerRes = (string)jd["res"];
        }
    }

    /// <summary>
    /// 下一帧把订单交给SDK支付(OwnSdk.Pay)
    /// </summary>
    public IEnumerator Pay(quicksdk.OrderInfo order)
    {
        // yield return null resumes on the next frame, so the payment call never runs in the frame
        // that started it.
        yield return null;
        OwnSdk.Instance.Pay(order);
    }
}
