/*
 * Checks at startup whether the player must download a newer full game build or can go straight to
 * hot updating resources. A coroutine first asks the game's PHP server for hot-update info and
 * stores the resource URL and version in RunScript's static fields. It then gets a channel key
 * from QuickSDK. Channel "0" starts RunScript's hot update at once. Any other channel starts
 * GetPhpInfo alongside and asks the platform server for that channel's big version and download
 * URL. If that version is above the built-in local one, the mask panel stays shown and hot update
 * never starts; DownloadVerGame then opens the stored URL.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BigVersionDowload : MonoBehaviour
{
    /// <summary>
    /// 服务端上的大版本号
    /// </summary>
     [HideInInspector]
    public int SERVER_VER;
    /// <summary>
    /// 本地版本号
    /// </summary>
    private int curVer;
    /// <summary>
    /// 版本管理资源下载URL
    /// </summary>
     [HideInInspector]
    public string DOWNLOAD_URL = string.Empty;
    /// <summary>
    /// 遮罩界面
    /// </summary>
    public GameObject bgPanel;
   
    private void Awake(){
    }
	/// <summary>
	/// The mask is hidden first so it only appears once CompareVersion finds a newer big version.
	/// </summary>
	private void Start () {
        bgPanel.SetActive(false);
        StartCoroutine(CompareVersion());
	}
    /// <summary>
    /// 服务端版本进行版本的比对
    /// </summary>
    /// <returns></returns>
    IEnumerator CompareVersion()
    {
        
        WWWForm form = new WWWForm();
        form.AddField("func", "get_version_info");
        WWW wwwdata = new WWW("http://" + config.PHPIP + "/server/getjson.php",form);
        // Yielding null once per frame polls the request without blocking the main thread.
        while (!wwwdata.isDone)
        {
            yield return null;
        }
        if (wwwdata.error==null)
        {
            try
            {
                // A missing key or a non-string value throws inside these casts, so neither
                // RunScript field is assigned and the catch only logs; the channel check below
                // runs either way.
                JsonData jd = JsonMapper.ToObject(wwwdata.text);
                Debug.Log("ID====" + (string)jd["id"]);
                Debug.Log("version====" + (string)jd["version"]);
                Debug.Log("hot_update_version====" + (string)jd["hot_update_version"]);
                Debug.Log("hot_update_res_url====" + (string)jd["hot_update_res_url"]);
                RunScript.SERVER_VERSION_FILE_URL = (string)jd["hot_update_res_url"];
                RunScript.SERVER_RES_VERSION = (string)jd["hot_update_version"];
            }
            catch
            {
                Debug.LogError("服务端热更资源地址出错！");
            }
        }
        else
        {
            Debug.LogError("服务端端ip地址热更资源出错！");
        }
        string channelID = string.Empty;
         channelID = quicksdk.QuickSDK.getInstance().ChangeQudaoKey();
         Debug.Log("渠道channelID：" + channelID);
         // Channel "0" skips the platform lookup entirely, so SERVER_VER and DOWNLOAD_URL are left
         // untouched.
         if (channelID.Equals("0"))
        {
            bgPanel.SetActive(false);
            RunScript.m_instance.startHotUpdate();
        }
        else
        {
           WWWForm formdata = new WWWForm();
           string type = string.Empty;
          
           type = "android";

           formdata.AddField("type", type);
           formdata.AddField("channel", channelID);
           // GetPhpInfo is started, not awaited, so its request and the one below complete in
           // either order.
           StartCoroutine(GetPhpInfo(type, channelID));
           WWW www = new WWW("http://center.example/cs/platinfo.php", formdata);
           while (!www.isDone)
           {
               yield return null;
           }
           if (www.error == null&&!channelID.Equals("0"))
           {
               try
               {
                   MessageJson msgJsonRecieve = JsonMapper.ToObject<MessageJson>(www.text);
                   // An unparsable version leaves SERVER_VER at 0, and so does a failed request,
                   // which the next check treats as no big update.
                   int.TryParse(msgJsonRecieve.version, out SERVER_VER);
                   DOWNLOAD_URL = msgJsonRecieve.url;
               }
               catch
               {
                   Debug.LogError("渠道版本信息出错！");
               }
           }
           if (SERVER_VER == 0)
            {
                bgPanel.SetActive(false);
                RunScript.m_instance.startHotUpdate();
            }
            else
            {
                curVer = 201706140;
                // With a server version of 201706141 the panel shows and hot update is not
                // started; 201706140 or lower hides it and hot update starts.
                bgPanel.SetActive(SERVER_VER > curVer);
                if (!bgPanel.activeSelf)
                {
                    RunScript.m_instance.startHotUpdate();
                }
            }
             
        }

           
    }

    private IEnumerator GetPhpInfo(string type,string channelID)
    {
        WWWForm formdata = new WWWForm();
        formdata.AddField("type", type);
        formdata.AddField("channel", channelID);
        WWW www = new WWW("http://center.example/cs/getPlat.php", formdata);
        while (!www.isDone)
        {
            yield return null;
        }
        if (www.error == null)
        {
            if (www.text != null)
            {
                Debug.Log("qudao:" + www.text);
                // The response body is stored as the channel mark before EventHandle's coroutine
                // starts, so that coroutine can read it.
                EventHandle.Instance.channelNameMark = www.text;
                StartCoroutine(EventHandle.Instance.getGameServerTpye());

            }
            else
            {
                Debug.LogError("无法获得对应的渠道标识！");
            }
        }
    }

    public void DownloadVerGame()
    {

        // DOWNLOAD_URL is still empty if the platform lookup failed or never ran.
        Application.OpenURL(DOWNLOAD_URL);
       
        
    }
    /// <summary>
    /// 远程服务器包协议的json实体类
    /// </summary>
    public class MessageJson
    {
        /// <summary>
        /// 版本管理资源版本号
        /// </summary>
        public string version;

        /// <summary>
        /// 版本管理资源下载地址
        /// </summary>
        public string url;
    }


   
}
