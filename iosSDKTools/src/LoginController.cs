/*
 * Drives the client's login flow from the SDK login screen to entering the game, and shows the
 * notices and network tips around it. EnterGame opens a socket client. Once it connects, an HTTP
 * form signed with an MD5 hash fetches an authentication key, which is handed to that client. The
 * server's login result then triggers a character-list request, and the list decides whether the
 * select or the create panel opens. Update runs two timeouts and a camera zoom that other code
 * starts through shared flags. Coroutines post notices, resource versions, server lists and
 * character records to web endpoints and parse the JSON or XML replies.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.IO;
using System.Text;
using System.Xml;

public class LoginController : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so other scripts can reach the live controller; the most recently woken
	/// instance wins.
	/// </summary>
	public static LoginController		instance	{ get; private set; }

	public GameObject QQButton;
	public GameObject WeiChatButton;
	
	public GameObject GameCon;
    public GameObject LittleMap;
	public GameObject mBg;						//静态背景
	public GameObject mAuthenTips;				//验证登录失败对话框
    public GameObject mServerFullTips;          //登录服务器人数已满对话框
	public GameObject NetStateTips;				//网络切换提示
	public GameObject sdkObj;				//sdk登录
	public GameObject tipsObj;				//SDK登录验证字样
	public GameObject sdkBtn;				//sdk登录按钮

	public UITexture StaticBG;
	public UISprite NetStateBG;					//网络提示框层
	public UILabel tipsText;					//验证失败提示文字
    public UILabel NetStateLabel;				//网络提示文字
    public TaskLabelData mTaskLabels;			//任务标签相关效果

	//当前关联服新数据
	public ServerData mServerData = new ServerData();
	/// <summary>
	/// Zone id that goes into the login signature and into the character add, delete and record
	/// forms.
	/// </summary>
	public string mServerID = string.Empty;
	/// <summary>
	/// Only filled when GetBullentin is called with FreshDate true, and then only with type 21/22
	/// notices whose time window contains the current moment.
	/// </summary>
	public List<BullentinData> mBullentinDataList = new List<BullentinData>();
	
	public float connectTime;					//服务器连接计时
	/// <summary>
	/// Seconds counted in Update while mStartConnect is set; at 8 the connection attempt is treated
	/// as timed out.
	/// </summary>
	public float mConnectTime;					//服务器响应延时计时
	public string mPassword;					//帐号密码
	public string mCharacterName;				//角色名
    public string mUrl;               			//验证URL串
    public string mUid;             			//玩家UID
    public string mSession_id;      			//验证密钥
    public string mPid;             			//关联服务器ID
    private string Authenticatekey;				//登录验证key
    public bool IsCutover;						//是否切换关联角色
    public bool CutoverOver;					//切换关联角色是否完毕
	/// <summary>
	/// Set by EnterGame and GETVesion when a socket client is created, and cleared by Connect on
	/// NOTIFY_CONNECT or by the timeout in Update.
	/// </summary>
	public bool mStartConnect;					//是否开始服务器连接
    /// <summary>
    /// Static so other code can start the camera zoom; Update clears it once the orthographic size
    /// reaches DisplayMap.ChangeCameraParam.
    /// </summary>
    public static bool startChange = false;		//全屏地图镜头缩放状态判定
    /// <summary>
    /// While true, Update counts unscaled seconds; checkLogin clears it when the server answers,
    /// and after 15 seconds Update drops the client instead.
    /// </summary>
    public bool mCheckNet;						//检测网络中，过渡处理
    /// <summary>
    /// Collects time between zoom steps so the camera size moves at most once per 0.02 seconds.
    /// </summary>
    private float Change_time;					//镜头缩放控制
	private float mCheckNetTime;				//检测网络时间计时
	private Recieve m_Recieve;					//SDK接口
    private UIMsgReceive _uiMsgRec;				//界面消息处理
    /// <summary>
    /// Host for the role and player record posts; AddCharacter and DelectChar fetch it through
    /// GetIPAddr when it is empty.
    /// </summary>
    private string mIPAddr = string.Empty;		//角色进入帐号数据缓存
    public bool ShowBullentin;					//是否显示游戏公告
    /// <summary>
    /// Fallback hosts tried in order by GETVesion when the remembered best_ip fails or was never
    /// saved.
    /// </summary>
    private IpAddr[] mAllIPList;				//自缓存IP列表
    /// <summary>
    /// Replaced by each NOTIFY_CHARACTER_LIST message; its count picks the select or create panel.
    /// </summary>
    public List<InterMsg.InterCharacter> mCharacters = new List<InterMsg.InterCharacter>();	//帐号的角色列表

    public GameObject guildChannel;     //游戏频道
    /// <summary>
    /// Holds the About and FAQ texts, ids and versions for the notice window, keyed by the fixed
    /// names added in PostBullentinData.
    /// </summary>
    private Dictionary<string, string> mBullentinString = new Dictionary<string, string>();

    /// <summary>
    /// Found in Start, so SetLoginBtn and ChangeTips only work after Start has run.
    /// </summary>
    private UILabel tipsObjLabel;

    /// <summary>
    /// The same duration is used for the slide in, the slide out and the delay before StopAnim.
    /// </summary>
    private float animtime = 0.3f;//动画时长
    /// <summary>
    /// Seconds the network tip stays down; HideTipAnim is scheduled at animtime + showtime, which
    /// is 10.3 seconds.
    /// </summary>
    private float showtime = 10f;//显示时长

    #region 客户端与服务器一些请求接口

   

     void Awake()
    {
        // Assigned before ShowStaticBG, so the background is loaded and instance is usable before
        // any Start method runs.
        instance = this;
		ShowStaticBG();

        // The tip starts hidden; ShowTipAnim is the only place that reactivates it.
        NetStateTips.SetActive(false);
    }

    void OnEnable()
    {
        // The three handlers are removed again in OnDisable, so a disabled controller gets no
        // login, connect or character-list messages.
        ZalvaNo.MsgDispatch.AddListener(InterMsg.InterClientEvent.NOTIFY_LOGIN, checkLogin);       
        ZalvaNo.MsgDispatch.AddListener(InterMsg.InterClientEvent.NOTIFY_CONNECT, connected);
        ZalvaNo.MsgDispatch.AddListener(InterMsg.InterClientEvent.NOTIFY_CHARACTER_LIST, characterList);
	}

    /// <summary>
    /// SDK登录点击
    /// </summary>
    public void SetLoginBtn()
    {
        // Swaps the SDK login button for the "verifying" caption; tipsObjLabel must already have
        // been found in Start.
        sdkObj.gameObject.SetActive(false);
        tipsObj.gameObject.SetActive(true);
        tipsObjLabel.text = "登录验证中...";
    }
    /// <summary>
    /// 切换等待底部文字
    /// </summary>
    public void ChangeTips()
    {
        tipsObjLabel.text = "登录验证返回错误";
    }
    public void Sdk_LoginClick()
    {
        // The result comes back through the SDK side, which may call SetSDKData with the login
        // name.
        OwnSdk.Instance.SDKLogin();
    }

    void OnDisable()
    {
        ZalvaNo.MsgDispatch.RemoveListener(InterMsg.InterClientEvent.NOTIFY_LOGIN, checkLogin);
        ZalvaNo.MsgDispatch.RemoveListener(InterMsg.InterClientEvent.NOTIFY_CONNECT, connected);
        ZalvaNo.MsgDispatch.RemoveListener(InterMsg.InterClientEvent.NOTIFY_CHARACTER_LIST, characterList);
    }

    /// <summary>
    /// 连上游戏服务器后验证登录
    /// </summary>
    void connected(object param)
    {
        // Fires when the socket client connects; Connect stops the 8-second timeout and starts the
        // HTTP authentication in GET.
        Connect();
    }

    /// <summary>
    /// 角色列表：有角色打开选择角色界面，没有打开创建角色界面
    /// </summary>
    void characterList(object param)
    {
        // The cast assumes the dispatcher sends a List<InterMsg.InterCharacter>; any other payload
        // throws here.
        mCharacters = (List<InterMsg.InterCharacter>)param;
        InterSource.Msgparam msgtotal = new InterSource.Msgparam();
        // An empty list opens the create panel, and one or more characters open the select panel.
        msgtotal.msgType = mCharacters.Count > 0 ? (int)Msgtype.eMsgType.OPEN_CHAR_SELECT : (int)Msgtype.eMsgType.OPEN_CHAR_CREATE;
        Global.mUIReceive.SendMessage("uiToui", msgtotal);
    }
    
    /// <summary>
    /// 角色登陆验证结果消息
    /// </summary>
    /// <param name="param"></param>
    void checkLogin(object param)
    {
        //服务器已应答，结束网络检测
        mCheckNet = false;
        // 100 means success and asks for the character list. Codes 101 to 105 show the generic
        // failure dialog, 106 shows the server-full dialog, and other codes only reach the loading
        // reset below.
        switch ((int)param)
        {
            //角色登陆验证成功
            case 100:
                ListCharacter();
                break;
            //角色登陆验证失败
            case 101:
            case 102:
            case 103:
            case 104:
            case 105:
                tipsText.text = "登录失败，请稍后再试！";
                mAuthenTips.SetActive(true);
                break;
            //服务器满人
            case 106:
                mServerFullTips.SetActive(true);
                break;
        }
        // Any result other than success hides the loading state of the login panel, if that panel
        // exists.
        if ((int)param != 100) {
            //判断是否创角色初始化面板存在
            if (Global.uiMsgReceive.loginPanel != null) {
                
                NewLogin newLogin = Global.uiMsgReceive.loginPanel.GetComponent<NewLogin>();
                newLogin.ShowLoading = false;
            }
        }
    }
    #endregion
	
    #region 客户端与服务器一些内部方法

    void Start()
    {
		QQButton.SetActive(false);
		WeiChatButton.SetActive(false);
        // Cached once here; GETVesion walks this list when no remembered host answers.
        mAllIPList = Initializer.GetInstance().GetAllIps();
        // Throws if no AF_Recieve object with a Recieve component is in the scene, since m_Recieve
        // is needed for the channel and uid later.
        m_Recieve = GameObject.Find("AF_Recieve").GetComponent<Recieve>();
        _uiMsgRec = Global.mUIReceive.GetComponent<UIMsgReceive>();

        // Delayed by two seconds so the UI receiver is ready before a no-network CloseConInfo
        // message is sent.
        Invoke("CheckIsNoNetwork", 2.0f);//重新获取登录提示

        tipsObjLabel = tipsObj.gameObject.transform.Find("Label").GetComponent<UILabel>();
    }

    /// <summary>
	/// Update每帧逻辑
	/// </summary>
    void Update()
    {
        #region 检测网络连接服务
        if (mCheckNet)
        {
            // Uses unscaled time so the 15-second limit still runs when Time.timeScale is zero.
            if (mCheckNetTime < 15.0f)
            {
                mCheckNetTime += Time.unscaledDeltaTime;
            }
            else
            {
                mCheckNetTime = 0;
				
				if (Global.mInterClient != null)
                {
                    // Destroys the socket client after 15 silent seconds; the null assignment lets
                    // EnterGame or GETVesion create a fresh one.
                    Global.mInterClient.DestroyTheEnd();
                    Global.mInterClient = null;
                }
				
				mCheckNet = false;
				
                InterSource.Msgparam msgtotal;
				msgtotal = new InterSource.Msgparam();
				// Tells the UI to close the connecting info panel so the player can try again.
				msgtotal.msgType = (short)UIMsgTypeNum.CloseConInfo;
				Global.mUIReceive.SendMessage("uiToui", msgtotal);
            }
        }
        else
        {
            mCheckNetTime = 0;
        }
        #endregion
        #region 进入游戏状态全屏遮罩控制
        if (startChange)
        {
            Change_time += Time.unscaledDeltaTime;
            // Steps 0.01 at most once per frame and once per 0.02 seconds. For example, zooming
            // from 5.0 to 5.5 takes 50 steps, about a second at 50 fps.
            if (Change_time >= 0.02f)
            {
                // The direction is chosen each step by comparing the target with the current size,
                // so a target changed mid-zoom is followed.
                if (DisplayMap.ChangeCameraParam > UICamera.mainCamera.orthographicSize)
                {
                    UICamera.mainCamera.orthographicSize += 0.01f;
                    Change_time = 0.0f;
                    // Clamps the overshoot left by the fixed 0.01 step, then resizes the
                    // full-screen shield and the experience bar to the final size.
                    if (UICamera.mainCamera.orthographicSize >= DisplayMap.ChangeCameraParam)
                    {
                        UICamera.mainCamera.orthographicSize = DisplayMap.ChangeCameraParam;
                        _uiMsgRec.fullShiledMgr.SetScaleSize(DisplayMap.ChangeCameraParam);
						_uiMsgRec._GamePanelController.experiencePanel.ExpSizeChange();
                        startChange = false;
                    }
                }
                else
                {
                    UICamera.mainCamera.orthographicSize -= 0.01f;
                    Change_time = 0.0f;
                    if (UICamera.mainCamera.orthographicSize <= DisplayMap.ChangeCameraParam)
                    {
                        UICamera.mainCamera.orthographicSize = DisplayMap.ChangeCameraParam;
                        _uiMsgRec.fullShiledMgr.SetScaleSize(DisplayMap.ChangeCameraParam);
						_uiMsgRec._GamePanelController.experiencePanel.ExpSizeChange();
                        startChange = false;
                   }
                }
            }
        }
        #endregion
        #region 服务器连接超时处理
        if (mStartConnect)
        {
            if (mConnectTime < 8.0f)
            {
                // Unlike the network check, this uses scaled deltaTime, so a paused timescale also
                // pauses the 8-second timeout.
                mConnectTime += Time.deltaTime;
            }
            else
            {
                mConnectTime = 0;
                mStartConnect = false;
                UIMsgReceive receiver = Global.mUIReceive.GetComponent<UIMsgReceive>();
                // If the login panel is open, the timeout ends silently and no CloseConInfo
                // message is sent.
                if (receiver != null && receiver.loginPanel != null)
                {
                    return;
                }
                
                InterSource.Msgparam msgtotal;
                msgtotal = new InterSource.Msgparam();
                msgtotal.msgType = (short)UIMsgTypeNum.CloseConInfo;
                Global.mUIReceive.SendMessage("uiToui", msgtotal);
            }
        }
        #endregion
    }

    #region 网络检测以及界面提示

    /// <summary>
    /// 初始化没有网络时发送更新登录提示
    /// </summary>
    void CheckIsNoNetwork()
    {
        // Only acts when there is no network at all; with a connection this delayed check does
        // nothing.
        if (!IsNetworkConnect())
        {
            InterSource.Msgparam msgtotal;
            msgtotal = new InterSource.Msgparam();
            msgtotal.msgType = (short)UIMsgTypeNum.CloseConInfo;
            Global.mUIReceive.SendMessage("uiToui", msgtotal);
        }
    }
    

    #endregion

    #region 游戏内客户端与客户端交互
    /// <summary>
    /// 获取Bullentin协程
    /// </summary>
    /// <returns>IEnumerator.</returns>
    /// <param name="FreshDate">If set to <c>true</c> fresh date.刷新</param>
    IEnumerator PostBullentinData(bool FreshDate)
    {
        // The channel string is split on '_'; "a_b" gives operating "a" and platform "b", and a
        // channel without '_' leaves both empty.
        string channel = m_Recieve.getChannel();
        string operating = string.Empty;
        string platform = string.Empty;
        string uid = m_Recieve.uid;
        string extra = Recieve.GetSDKValue("SDK_LOGIN_EXTRA");
        string currentVer = SDKApi.getVersion();

        if (!string.IsNullOrEmpty(channel))
        {
            string[] data = channel.Split('_');
            if (data.Length > 1)
            {
                operating = data[0];
                platform = data[1];
            }
        }
        WWWForm form = new WWWForm();
        form.AddField("func", "getNoticeList");
        form.AddField("operating", operating);
        form.AddField("platform", platform);
        form.AddField("uid", uid);
        form.AddField("extra", extra);
        form.AddField("version", currentVer);
        
        WWW getData = new WWW("http://" + config.PHPIP + "/server/getjson.php", form);
        // In a Unity coroutine, yielding a WWW waits until the request finishes.
        yield return getData;
        if (getData != null)
        {
            if (getData.error != null)
            {
                Debug.Log("getData.error = " + getData.error);
            }
            else
            {
                // A reply that is empty or contains the text "null" anywhere is skipped, and the
                // previous notice data is kept.
                if (!string.IsNullOrEmpty(getData.text) && !getData.text.Contains("null"))
                {
                    // Cleared only after a usable reply, so a failed request leaves the old About
                    // and FAQ texts in place.
                    mBullentinString.Clear();
                    JsonData jsons = JsonMapper.ToObject(getData.text);
                    for (int i = 0; i < jsons.Count; i++)
                    {
                        JsonData json = jsons[i];
                        string type = string.Empty;
                        // Entries without a "type" key are ignored; the other fields default to
                        // empty strings when absent.
                        if (JsonDataContainsKey(json,"type"))
                        {
                            type = (string)json["type"];
                            string ggid = string.Empty;
                            string starttime = string.Empty;
                            string endtime = string.Empty;
                            string title = string.Empty;
                            string url = string.Empty;
                            if (JsonDataContainsKey(json, "ggid"))
                            {
                                ggid = (string)json["ggid"];
                            }
                            if (JsonDataContainsKey(json, "starttime"))
                            {
                                starttime = (string)json["starttime"];
                            }
                            if (JsonDataContainsKey(json, "endtime"))
                            {
                                endtime = (string)json["endtime"];
                            }
                            if (JsonDataContainsKey(json, "title"))
                            {
                                title = (string)json["title"];
                            }
                            if (JsonDataContainsKey(json, "url"))
                            {
                                url = (string)json["url"];
                            }
                            switch(type)
                            {
                                // Type 11 fills the About entries and type 12 fills the FAQ
                                // entries. Their titles pass through TipStringHander so [br]
                                // becomes a line break.
                                case "11":
                                    if (!string.IsNullOrEmpty(title))
                                    {
                                        mBullentinString.Add("AboutGameString",TipStringHander(title));
                                    }
                                    if (!string.IsNullOrEmpty(ggid))
                                    {
                                        mBullentinString.Add("AboutGameggID", ggid);
                                    }
                                    if (JsonDataContainsKey(json, "ver"))
                                    {
                                        mBullentinString.Add("AboutGameVersion", (string)json["ver"]);
                                    }
                                    break;
                                case "12":
                                    if (!string.IsNullOrEmpty(title))
                                    {
                                        mBullentinString.Add("FAQString", TipStringHander(title));
                                    }
                                    if (!string.IsNullOrEmpty(ggid))
                                    {
                                        mBullentinString.Add("FAQggID", ggid);
                                    }
                                    if (JsonDataContainsKey(json, "ver"))
                                    {
                                        mBullentinString.Add("FAQVersion", (string)json["ver"]);
                                    }
                                    break;
                                // Types 21 and 22 become BullentinData items. A ggid that does not
                                // parse leaves ggID at 0, because TryParse writes 0 on failure.
                                case "21":
                                case "22":
                                    BullentinData data = new BullentinData();
                                    if (!string.IsNullOrEmpty(ggid))
                                    {
                                        int id = -1;
                                        int.TryParse(ggid, out id);
                                        data.ggID = id;
                                    }
                                    if (!string.IsNullOrEmpty(type))
                                    {
                                        data.Type = type;
                                    }
                                    if (!string.IsNullOrEmpty(starttime))
                                    {
                                         data.startTime = starttime;
                                    }
                                    if (!string.IsNullOrEmpty(endtime))
                                    {
                                        data.endTime = endtime;
                                    }
                                    if (!string.IsNullOrEmpty(title))
                                    {
                                        data.title = title;
                                    }
                                    if (!string.IsNullOrEmpty(url))
                                    {
                                        data.textureUrl = url;
                                    }
                                    // Convert.ToDateTime parses with the current culture. An item
                                    // shows only if start <= now <= end, so an item from 10:00 to
                                    // 12:00 appears at 11:00 but not at 12:01.
                                    DateTime start = Convert.ToDateTime(data.startTime);
                                    DateTime end = Convert.ToDateTime(data.endTime);
                                    DateTime now = DateTime.Now;
                                    if (DateTime.Compare(start, now) <= 0 && DateTime.Compare(end,now) >= 0)
                                    {
                                        // With FreshDate false, the dated items are parsed but not
                                        // kept; only the About and FAQ dictionary is refreshed.
                                        if (FreshDate)
                                        {
                                            mBullentinDataList.Add(data);
                                        }
                                    }
                                    break;
                            }
                        }
                    }
                    //释放资源
                    if (getData != null && getData.assetBundle != null)
                    {
                        getData.assetBundle.Unload(false);
                    }
                    getData = null;
                    // Waits one frame before deciding whether to open the notice window.
                    yield return null;
                    // The window opens only when DisplayMap.mTarget is null and ShowBullentin is
                    // still set; CloseBullentin clears ShowBullentin.
                    if (DisplayMap.mTarget == null)
                    {
                        if (ShowBullentin)
                        {
                            //弹出公告界面
                            InterSource.Msgparam msg = new InterSource.Msgparam();
                            msg.msgType = UIMsgReceive.MsgTypeID.eFullShield;//打开全屏操作界面
                            msg.msgDirection = 0;
                            // The dictionary itself is passed, not a copy, so a later refresh
                            // changes what the window sees.
                            msg.param = new FullShieldWindowMsg("公告", null, mBullentinString);
                            _uiMsgRec.uiToui(msg);
                        }
                    }
                }
            }
        }
        else
        {
            yield return null;
        }
    }

    /// <summary>
    /// 剔除公告tip中转义符
    /// </summary>
    /// <returns>The string hander.剔除后字符串</returns>
    /// <param name="desp">tiaxt.字符串</param>
    string TipStringHander(string desp)
    {
        if (!string.IsNullOrEmpty(desp))
        {
            // Turns the [br] markers in notice titles into newlines; null or empty input is
            // returned unchanged.
            desp = desp.Replace("[br]", "\n");
        }
        return desp;
    }
    /// <summary>
    /// 获取Bullentin数据
    /// </summary>
    /// <param name="FreshDate">刷新公告</param>
    public void GetBullentin(bool FreshDate = false)
    {
        if (FreshDate)
        {
            // The dated list is cleared before the request, so it stays empty until the coroutine
            // finishes adding items.
            mBullentinDataList.Clear();
        }
        StartCoroutine(PostBullentinData(FreshDate));
    }
    /// <summary>
    /// 关闭弹出公告并且移除协程
    /// </summary>
    public void CloseBullentin()
    {
        StopCoroutine("PostBullentinData");
        // Clearing ShowBullentin keeps a request still in flight from reopening the window after
        // it finishes.
        ShowBullentin = false;
        InterSource.Msgparam msgtotal;
        msgtotal = new InterSource.Msgparam(UIMsgReceive.MsgTypeID.eFullShield, (int)base_enum._eUIDirectionType.SHOW_OUT_CLOSE, null);
        _uiMsgRec.uiToui(msgtotal);
    }
    /// <summary>
    /// UIInputText输入登陆帐号密码
    /// </summary>
    /// <param name="name">帐号.</param>
    /// <param name="password">密码.</param>
    public void SetLoginName(string name, string password)
    {
        // The name goes into the shared DisplayMap.mLoginName, which GET and the character record
        // posts read later.
        DisplayMap.mLoginName = name;

        mPassword = password;
    }

    /// <summary>
    /// 计算字符串的md5十六进制值
    /// </summary>
    /// <returns>The md5 hash hex某字符串进行md5加密.</returns>
    /// <param name="input">Input.需要加密的字符串.</param>
    public string GetMD5HashHex(string input)
    {
        MD5 md5 = new MD5CryptoServiceProvider();

        // Encoding.Default turns the text into bytes, so characters beyond ASCII hash according to
        // the platform's default code page.
        byte[] bytes = md5.ComputeHash(Encoding.Default.GetBytes(input));
        string strValue = string.Empty;
        for (int i = 0; i < bytes.Length; i++)
        {
            // Uri.HexEscape turns each byte into "%XX" in upper case. After the percent signs are
            // removed and the text is lowered, byte 0xAB becomes "ab", and 16 bytes give 32 hex
            // characters.
            strValue += Uri.HexEscape((char)bytes[i]);
        }
        if (!string.IsNullOrEmpty(strValue))
        {
            strValue = strValue.Replace("%", string.Empty);
        }
        strValue = strValue.ToLower();
        return strValue;
    }
    
    /// <summary>
    /// 连接服务器验证用户登录
    /// </summary>
    /// <returns>The GE.</returns>
    IEnumerator GET()
    {
        Debug.Log("跟服务器交互登录信息:" + DisplayMap.mLoginName);
        Debug.Log("跟服务器交互登录信息:" + OwnSdk.Instance.Uid);

        string username = DisplayMap.mLoginName;
        string unionid = "c1wan";
        string servernum = mServerID;

        // The login name is reshaped by the SDK helper before it is used in both the form and the
        // signature.
        username = OwnSdk.Instance.ChangeQudaoVal(username);
        
        Debug.Log("跟服务器交互登录信息:" + username);

        //判断是否调试测试
        if (EventHandle.Instance.isAlert) {
            Global.Alert("渠道:   "+ quicksdk.QuickSDK.getInstance().channelType().ToString());
        }

        if (EventHandle.Instance.isAlert) {
            
            Global.Alert(username);
        }
        

        WWWForm form = new WWWForm();
		form.AddField("username", username);
        form.AddField("unionid", unionid);
		form.AddField("servernum", servernum);		
		// The sign is the MD5 of username + unionid + servernum + Global.serverkey in that order;
		// reordering the fields breaks verification.
		form.AddField("sign", GetMD5HashHex(username + unionid + servernum + Global.serverkey));
		form.AddField("device", GetDeviceData());
		form.AddField("channel", Recieve.GetSDKValue("SDK_MAIN_CHANNEL"));
		form.AddField("subChannel", Recieve.GetSDKValue("SDK_SUB_CHANNEL"));
        Debug.Log("==========================================测试开始===============================");
        Debug.Log("username==" + username);
        Debug.Log("unionid==" + unionid);
        Debug.Log("servernum==" + servernum);
        Debug.Log("sign==" + GetMD5HashHex(username + unionid + servernum + Global.serverkey));
		WWW getData = new WWW(Global.server, form);
        yield return getData;
        // A transport error is handled like server code 101, so the same failure dialog and
        // loading reset run.
        if (getData.error != null)
        {
            Debug.Log("error = " + getData.error);
            checkLogin(101);
        }
        else
        {
			// A body shorter than 4 characters, or a socket client destroyed in the meantime,
			// counts as failure and sends the player back from server selection.
			if(getData.text.Length < 4 || Global.mInterClient == null)
			{	
			    tipsText.text = "验证失败！";
			    mAuthenTips.SetActive(true);
			    InterSource.Msgparam msgtotal;
			    msgtotal = new InterSource.Msgparam();
			    msgtotal.msgType = (short)UIMsgTypeNum.CloseSelectServer;
			    Global.mUIReceive.SendMessage("uiToui", msgtotal);
			}
            else
			{
                Authenticatekey = getData.text;
				// The key is kept in Authenticatekey and sent through the socket client; the
				// result arrives later as NOTIFY_LOGIN and goes to checkLogin.
				Global.mInterClient.Authenticate(101, Authenticatekey, 1999, 0);
                Debug.Log("Authenticatekey received");
			}
        }
        Debug.Log("==========================================测试结束===============================");
    }
     /// <summary>
	/// 获取设备数据
	/// </summary>
	/// <returns>The device data.</returns>
    string GetDeviceData()
    {
        DeviceData dataSend = new DeviceData();
        dataSend.uid = m_Recieve.uid;
        // Only uid and u3d_id are set here; the other fields keep whatever defaults DeviceData
        // gives them.
        dataSend.u3d_id = SystemInfo.deviceUniqueIdentifier;

        // The outer braces are added after string.Format, because literal { and } in the format
        // string would be read as placeholders.
        string deviceData = "\"uid\":\"{0}\",\"os\":\"{1}\",\"u3d_id\":\"{2}\",\"mac\":\"{3}\",\"device_id\":\"{4}\",\"serial\":\"{5}\",\"android_id\":\"{6}\",\"imsi\":\"{7}\",\"aid\":\"{8}\"";

        deviceData = string.Format(deviceData, dataSend.uid, dataSend.os, dataSend.u3d_id, dataSend.mac, dataSend.device_id, dataSend.serial, dataSend.android_id, dataSend.imsi, dataSend.aid);
        deviceData = "{" + deviceData + "}";
        return deviceData;
    }
	
	/// <summary>
	/// UIButton外部触发游戏【客户端与服务器交互接口】,连接游戏服务器
	/// </summary>
    public void EnterGame()
    {
        // Without a server address, the failure dialog shows and the connecting panel closes, and
        // no client is created.
        if (string.IsNullOrEmpty(Global.serverIP))
        {
            tipsText.text = "网络异常！";
            mAuthenTips.SetActive(true);
            InterSource.Msgparam msgtotal;
            msgtotal = new InterSource.Msgparam();
            msgtotal.msgType = (short)UIMsgTypeNum.CloseConInfo;
            Global.mUIReceive.SendMessage("uiToui", msgtotal);
            return;
        }
        // With no network, a no-network hint is shown, the connecting panel is closed, and auto
        // reconnect is reset to NONE.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            InterSource.Msgparam msgtotal;

            msgtotal = new InterSource.Msgparam();
            msgtotal.msgType = (short)UIMsgTypeNum.ShowNotNetHintPanel;
            Global.mUIReceive.SendMessage("uiToui", msgtotal);

            msgtotal.msgType = (short)UIMsgTypeNum.CloseConInfo;
            Global.mUIReceive.SendMessage("uiToui", msgtotal);

            DisplayMap.mConnectState = AutoConnectState.NONE;
            return;
        }
        // Any existing client is torn down first, so only one socket client is alive at a time.
        if (Global.mInterClient != null)
        {
            Global.mInterClient.DestroyTheEnd();
            Global.mInterClient = null;
        }
        // Starts the 8-second timeout in Update; Connect clears it when NOTIFY_CONNECT arrives.
        mStartConnect = true;

        Global.mInterClient = new InterMsg.InterClient();
		Debug.Log("Global.mInterClient.TheInit_" + Global.serverIP + ":"+ Global.serverPort);
        Global.mInterClient.TheInit(Global.serverIP, Global.serverPort);
    }
    

    /// <summary>
    /// 连接服务器获取资源版本并更新
    /// </summary>
    /// <returns>The GE t ves.</returns>
    IEnumerator GETVesion()
    {
        string oldVesion = string.Empty;
		string APP_Path = Global.APP_Path + "/version.txt";
        // Without a local version.txt the version is taken as "1.0.1", so any server version above
        // it counts as new.
        if (File.Exists(APP_Path))
        {
			byte[] bt = Global.ReadBytes(APP_Path);
            oldVesion = Encoding.UTF8.GetString(bt, 0, bt.Length);
        }
        else
        {
            oldVesion = "1.0.1";
        }
        WWWForm form = new WWWForm();
        form.AddField("type", "res");
        form.AddField("version", oldVesion);

        WWW getData = null;
        bool findIP = false;
		//优先获取上一次访问成功的IP
		if (PlayerPrefs.HasKey("best_ip"))
        {
            getData = new WWW("http://" + PlayerPrefs.GetString("best_ip") + "/update/update.php", form);
            yield return getData;
            if (getData.error == null)
            {
                findIP = true;
            }
        }
		//获取服务器返回机制
        if (!findIP && mAllIPList != null && mAllIPList.Length > 0)
        {
            // Hosts are tried in order; the first one without an error is saved as best_ip for the
            // next launch, and the rest are skipped.
            foreach (IpAddr ip in mAllIPList)
            {
                //请求服务器确定是否有资源和包体的更新
                getData = new WWW("http://" + ip.Ip + "/update/update.php", form);
                yield return getData;
                if (getData.error != null)
                {
                    continue;
                }
                PlayerPrefs.SetString("best_ip", ip.Ip);
                break;
            }
        }
        // getData is null only when there was no best_ip and no host list; then nothing is parsed
        // and no client is created.
        if (getData != null)
        {
            yield return getData;
            if (getData.error == null)
            {
                //取到信息后进行处理
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                string strXML = Encoding.UTF8.GetString(getData.bytes, 0, getData.bytes.Length);
                XmlNodeList nodeList = null;
                //读取XML格式
                try
                {
                    // A UTF-8 BOM followed by the XML declaration is removed first, because
                    // LoadXml rejects a BOM before the declaration. Parse errors are swallowed and
                    // leave nodeList null.
                    xmlDoc.LoadXml(strXML.Replace("\ufeff<?xml version=\"1.0\" encoding=\"UTF-8\"?>", string.Empty));
                    nodeList = Global.SelectNodeFromXmlDocument(xmlDoc, "info").ChildNodes;
                }
                catch
                { }
                if (nodeList != null)
                {
					List<string> folderList = new List<string>();
					foreach (XmlNode xn in nodeList)
					{
						if (xn.Name == "resversion")
						{
							string newVersion = xn.Attributes["ver"].Value;
							if (!string.IsNullOrEmpty(newVersion))
							{
								if (!string.IsNullOrEmpty(oldVesion))
								{
									bool isNewVesion = false;
									string[] oldData = oldVesion.Split('.');
									string[] newData = newVersion.Split('.');
									// Versions need at least three dot-separated parts on both
									// sides, or no update is detected. Non-numeric parts count as
									// 0.
									if (oldData.Length > 2 && newData.Length > 2)
									{
										List<int> oldNumList = new List<int>();
										List<int> newNumList = new List<int>();
										int num = 0;
										for (int i = 0; i < 3;i++)
										{
											int.TryParse(oldData[i], out num);
											oldNumList.Add(num);
											int.TryParse(newData[i], out num);
											newNumList.Add(num);
										}
										//比较版本信息，当新资源大于旧资源时，更新资源，当新资源等于旧资源时，对比包体版本，当包体版本大于旧资源时，更新资源，否者不做处理
										if (newNumList[0] > oldNumList[0])
										{
											isNewVesion = true;
										}
										else if (newNumList[0] == oldNumList[0])
										{
											if (newNumList[1] > oldNumList[1])
											{
												isNewVesion = true;
											}
											else if (newNumList[1] == oldNumList[1])
											{
												if (newNumList[2] > oldNumList[2])
												{
													isNewVesion = true;
												}
											}
										}
									}
									//判断是不是新资源
									if (isNewVesion)
									{
										//取得文件夹信息
										foreach (XmlNode xnItem in xn.ChildNodes)
										{
											if (xnItem.Name == "folder" && !string.IsNullOrEmpty(xnItem.InnerText))
											{
												if (!folderList.Contains(xnItem.InnerText))
												{
													folderList.Add(xnItem.InnerText);
												}
											}
										}
									}
								}
								//重写旧资源版本
								Global.WriteBytes(Global.APP_Path + "/version.txt", Encoding.UTF8.GetBytes(newVersion));
							}
						}
					}
					//删除旧资源文件
					if (folderList.Count > 0)
					{
						string url = string.Empty;
						foreach (string dir in folderList)
						{
							url = Global.APP_Path + "/" + dir;
							// Each folder name is checked to resolve inside Global.APP_Path before
							// it is deleted, so names such as "../x" are skipped.
							if (IsInsideFolder(Global.APP_Path, url))
							{
								DeleteFolder(url);
							}
						}
					}
                }
                if (getData != null && getData.assetBundle != null)
                {
                    getData.assetBundle.Unload(false);
                }
            }
            getData = null;

            // Whether the update check succeeded or failed, a fresh socket client connects
            // afterwards with the 8-second timeout armed.
            if (Global.mInterClient != null)
            {
                Global.mInterClient.DestroyTheEnd();
                Global.mInterClient = null;
            }

            mStartConnect = true;
            Global.mInterClient = new InterMsg.InterClient();
            Global.mInterClient.TheInit(Global.serverIP, Global.serverPort);
        }
        else
        {
            yield return null;
        }
    }
	
    /// <summary>
    /// 判断路径是否位于指定目录之内
    /// </summary>
    private static bool IsInsideFolder(string baseDir, string path)
    {
        try
        {
            // The root gets exactly one trailing separator. With base "/app", "/app/res" passes,
            // while "/app", "/appx/res" and "/app/../etc" all fail. Any path error returns false.
            string root = Path.GetFullPath(string.IsNullOrEmpty(baseDir) ? "." : baseDir).TrimEnd('/', '\\') + Path.DirectorySeparatorChar;
            string full = Path.GetFullPath(path);
            // The strict length test keeps the base folder itself from counting as inside.
            return full.Length > root.Length && full.StartsWith(root, StringComparison.Ordinal);
        }
        catch (Exception)
        {
            return false;
        }
    }

	/// <summary>
	/// 删除旧资源
	/// </summary>
	/// <param name="dir">Dir.</param>
    void DeleteFolder(string dir)
    {
		//本地删除资源
		if (File.Exists(dir))
        {
            FileInfo file = new FileInfo(dir);
            if (file.Attributes.ToString().IndexOf("ReadOnly") != -1)
            {
                file.Attributes = FileAttributes.Normal;
            }
            File.Delete(dir);
        }
		else if (Directory.Exists(dir)) 
		{
			//判读是否是文件
			string wendang = string.Empty;
            // Entries are handled one by one so read-only files can be made writable; subfolders
            // recurse before the folder itself is removed.
            foreach (string d in Directory.GetFileSystemEntries(dir))
            {
				wendang = d.Replace("\\", "/");
                if (File.Exists(wendang))
				{
					//判断文件是不是只读文件
					FileInfo file = new FileInfo(wendang);
                    if (file.Attributes.ToString().IndexOf("ReadOnly") != -1)
                    {
                        file.Attributes = FileAttributes.Normal;
                    }
					File.Delete(wendang);
				}
				else
				{
					DeleteFolder(wendang);
				}
			}
			Directory.Delete(dir, true);			
        }
    }
    
    //判断渠道是否包含频道
    public IEnumerator guildChanneShow()
    {
        // A channel type other than 0 leaves the channel object as it is, and type 0 hides it.
        if (quicksdk.QuickSDK.getInstance().channelType() != 0)
        {
            yield return null;
        }
        else
        {
            guildChannel.gameObject.SetActive(false);
        }
    }
    
    
    /// <summary>
	/// 断线重连
	/// </summary>
    public void Connect()
    {
        // Called on NOTIFY_CONNECT, so the connect timeout stops before the HTTP login check in
        // GET begins.
        mStartConnect = false;
        mConnectTime = 0;
        StartCoroutine(GET());
    }
	
	/// <summary>
	/// 查询角色信息【客户端与服务器交互接口】
	/// </summary>
    void ListCharacter()
    {
		int gameArea = 0;
        // A game area that does not parse as a number is sent as 0.
        int.TryParse(DisplayMap.mGameArea, out gameArea);
        Global.mInterClient.ListCharacter(gameArea);
    }
    
    /// <summary>
	/// 创建角色时输入角色名【角色角色界面角色名输入处理】
	/// </summary>
	/// <param name="character_name">角色名.</param>
    public void SetCharacterName(string character_name)
    {
        mCharacterName = character_name;
    }
    
    /// <summary>
	/// 验证角色名合法性，并创建角色【客户端与服务器交互接口】
	/// </summary>
    public void StartGame()
    {
        InterSource.Msgparam msgtotal;
        msgtotal = new InterSource.Msgparam();
        // Message type 0 carries the entered character name to the game receiver, which validates
        // it and creates the character.
        msgtotal.msgType = 0;
        msgtotal.param = mCharacterName;
        Global.mGameReceive.SendMessage("uiTogame", msgtotal);

        //开始输入框移动
        mTaskLabels.ResetEffectPos();
    }

    /// <summary>
	/// 进入游戏
	/// </summary>
    public void InGame()
    {
		// The server data object is released on entry, so code running after InGame must not
		// expect it.
		mServerData = null;
        GameCon.SetActive(true);
		//转移飘字父级对象
        _uiMsgRec._gameMsgReceive.Buff.transform.parent = _uiMsgRec.LeftPanel.transform.parent;
		_uiMsgRec._gameMsgReceive.Buff.transform.localPosition = new Vector3(151,10,0);
		//正式进入游戏才打开聊天
        _uiMsgRec._ChatMessage.gameObject.SetActive(true);

        //显示小地图
        LittleMap.SetActive(true);
        // The main panel is left almost invisible rather than hidden.
        _uiMsgRec.mMainPanel.alpha = 0.001f;
        // Any pending tip is cancelled first, so entering twice still schedules only one tip, 13
        // seconds later.
        CancelInvoke("ShowNetStateTip");
        Invoke("ShowNetStateTip", 13.0f);
    }

    /// <summary>
    /// 返回网络连接结果
    /// </summary>
    /// <returns><c>true</c>如果网络连接 <c>false</c>网络未连接.</returns>
    public bool IsNetworkConnect()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// 获取SDK登录验证的用户信息secktUnity请求的deviceid;
    /// secenter由sdk客户端传给服务器，服务器调用SDK接口验证合法性
    /// </summary>
    /// <param name="url">Url.</param>
    /// <param name="uid">Uid.</param>
    /// <param name="session_id">Session_id.</param>
    /// <param name="pid">Pid.</param>
    public void SetSDKData(string url, string uid, string session_id, string pid)
    {
        mUrl = url;
        // The SDK uid also becomes the shared login name used by GET and the record posts.
        DisplayMap.mLoginName = mUid = uid;
        mSession_id = session_id;
        mPid = pid;
    }

    /// <summary>
    /// 进入游戏记录帐号
    /// </summary>
    public void AddCharacter()
    {
        if (string.IsNullOrEmpty(mIPAddr))
        {
            // Without a cached host, GetIPAddr(0) first fetches one and then runs
            // PostAddCharacter.
            StartCoroutine(GetIPAddr(0));
        }
        else
        {
            StartCoroutine(PostAddCharacter());
        }
    }
    /// <summary>
    /// 获取服务器IP地址
    /// </summary>
    /// <returns>The GE t IP adder.</returns>
    /// <param name="index">Index.默认IP，0 = 添加角色，1 = 删除角色</param>
    IEnumerator GetIPAddr(int index)
    {

        WWW getData = new WWW("http://192.168.1.28/res/xml/gongyong/update/appstore/appstore.xml");
        yield return getData;
        if (getData.error != null)
        {
            Debug.Log("Error: " + getData.error);
        }
        else
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            string strXML = Encoding.UTF8.GetString(getData.bytes, 0, getData.bytes.Length);
            XmlNodeList nodeList = null;
            //读取XML格式
            try
            {
                xmlDoc.LoadXml(strXML.Replace("\ufeff<?xml version=\"1.0\" encoding=\"UTF-8\"?>", string.Empty));
                // Only the first "ip" element under the first "info" node is taken; if none is
                // found, mIPAddr stays empty and the post falls back to its default host.
                nodeList = xmlDoc.ChildNodes;
            }
            catch { }

            if (nodeList != null)
            {
                foreach (XmlNode node in nodeList)
                {
                    if (node.Name == "info")
                    {
                        nodeList = node.ChildNodes;
                        foreach (XmlNode childNode in nodeList)
                        {
                            if (childNode.Name == "ip")
                            {
                                mIPAddr = childNode.InnerText;
                                break;
                            }
                        }
                        break;
                    }
                }
            }
        }

        // The index picks the follow-up request: 0 posts the add record, and any other value posts
        // the delete.
        if (index == 0)
        {
            StartCoroutine(PostAddCharacter());
        }
        else
        {
            StartCoroutine(PostDelectChar());
        }
    }
    
    IEnumerator PostAddCharacter()
    {
        if (string.IsNullOrEmpty(mIPAddr))
        {
            //如果IP为空后使用默认IP地址
            mIPAddr = "203.0.113.10";
        }
        //参与验证的时间戳
        long time = (DateTime.Now.ToUniversalTime().Ticks - 621355968000000000) / 10000000;
        WWWForm wwwForm = new WWWForm();
        wwwForm.AddField("a", "add");//a=add:http in add 记录的行动。=将del:http删除记录行为
        wwwForm.AddField("account", DisplayMap.mLoginName);//account,登录名
        wwwForm.AddField("zoneid", mServerID);//zoneid服务器id
        wwwForm.AddField("time", time.ToString());//time参与验证的时间戳
        wwwForm.AddField("sign", GetMD5HashHex("SIGN_SALT_PLACEHOLDER" + time.ToString()));//加密sign = md5(密钥 + 时间戳)
        WWW getData = new WWW("http://" + mIPAddr + "/role/role.php", wwwForm);
        yield return getData;
        if (getData.error != null)
        {
            Debug.Log("error == " + getData.error);
        }
    }
    IEnumerator AccountChar()
    {
        // Waits two minutes before recording the account's character, and StopAccountChar is meant
        // to cancel it during that wait.
        yield return new WaitForSeconds(120f);
        long time = (DateTime.Now.ToUniversalTime().Ticks - 621355968000000000) / 10000000;
        WWWForm wwwForm = new WWWForm();
        wwwForm.AddField("account", DisplayMap.mLoginName);//account,登录账号
        wwwForm.AddField("chrname", mCharacterName);//角色名
        wwwForm.AddField("zoneid", mServerID);//zoneid服务器id
        wwwForm.AddField("time", time.ToString());//time参与验证的时间戳
        wwwForm.AddField("sign", GetMD5HashHex("SIGN_SALT_PLACEHOLDER" + time.ToString()));//加密sign = md5(密钥 + 时间戳)
        WWW getData = new WWW("http://" + mIPAddr + "/player/player.php", wwwForm);
        yield return getData;
        if (getData.error != null)
        {
            Debug.Log("error == " + getData.error);
        }
    }
    /// <summary>
    /// 停止进入游戏后记录玩家角色的协程
    /// </summary>
    public void StopAccountChar()
    {
        StopCoroutine("AccountChar");
    }
    /// <summary>
    /// 删除角色
    /// </summary>
    public void DelectChar()
    {
        if (string.IsNullOrEmpty(mIPAddr))
        {
            StartCoroutine(GetIPAddr(1));
        }
        else
        {
            StartCoroutine(PostDelectChar());
        }
    }
    /// <summary>
    /// 删除请求
    /// </summary>
    /// <returns>The delect char.</returns>
    IEnumerator PostDelectChar()
    {
        if (string.IsNullOrEmpty(mIPAddr))
        {
            //如果IP为空后使用默认IP地址
            mIPAddr = "203.0.113.10";
        }
        //参与验证的时间戳
        long time = (DateTime.Now.ToUniversalTime().Ticks - 621355968000000000) / 10000000;
        WWWForm wwwForm = new WWWForm();
        wwwForm.AddField("a", "del");//a=add:http in add 记录的行动。=将del:http删除记录行为
        wwwForm.AddField("account", DisplayMap.mLoginName);//account,登录名
        wwwForm.AddField("zoneid", mServerID);//zoneid服务器id
        wwwForm.AddField("time", time.ToString());//time参与验证的时间戳
        wwwForm.AddField("sign", GetMD5HashHex("SIGN_SALT_PLACEHOLDER" + time.ToString()));//加密sign = md5(密钥 + 时间戳)
        WWW getData = new WWW("http://" + mIPAddr + "/role/role.php", wwwForm);
        yield return getData;
        if (getData.error != null)
        {
            Debug.Log("error == " + getData.error);
        }
    }
    /// <summary>
    /// 关闭对话框
    /// </summary>
    public void CloseTips()
    {
        mAuthenTips.SetActive(false);
        mServerFullTips.SetActive(false);
    }
    /// <summary>
    /// 切换服务器
    /// </summary>
    public void ShowSelectServer()
    {
        // Closes the server-full dialog and reopens server selection so another server can be
        // picked.
        mServerFullTips.SetActive(false);
        InterSource.Msgparam msgtotal;
        msgtotal = new InterSource.Msgparam();
        msgtotal.msgType = (short)UIMsgTypeNum.OpenSelectServerPanel;
        msgtotal.param = null;
        Global.mUIReceive.SendMessage("uiToui", msgtotal);
    }
    /// <summary>
    /// 播放音效
    /// </summary>
    public void PlaySound()
    {
        Global.OpenCloseSound();
    }
    /// <summary>
    /// 显示背景，登录按钮(SDK登录)
    /// </summary>
    public void ShowStaticBG()
    {
        //释放垃圾
        System.GC.Collect(0, GCCollectionMode.Forced);
        System.GC.Collect(1, GCCollectionMode.Forced);
        System.GC.Collect(2, GCCollectionMode.Forced);
        // The texture is only loaded when none is set, so calling this again after HideStaticBG
        // reloads it and a repeat call while shown does not.
        if(StaticBG.mainTexture == null)
        {
            if (Application.productName == "全民PK" || Application.productName == "SF来了")
            {
                StaticBG.mainTexture = Global.TextAssetToTexture("Login/login_bj_lcnh");
            }
            else
            {
                StaticBG.mainTexture = Global.TextAssetToTexture("Login/login_bj_lcnh");
            }
        }
        mBg.SetActive(true);
    }
    public void HideStaticBG()
    {
        mBg.SetActive(false);
        // The texture is released before Resources.UnloadUnusedAssets, so it no longer counts as
        // used and can be freed.
        StaticBG.mainTexture = null;
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }

    /// <summary>
    /// Gets the success flag and the raw reply bytes, and returns whether the bytes parsed; a false
    /// return leads FindServerInfo to report -2.
    /// </summary>
    public delegate bool ProcessOneServerResponse(bool response, byte[] bytes);
    
    
    /// <summary>
    /// Receives -1 when no server replied, -2 when the reply did not parse, and 0 on success.
    /// </summary>
    public delegate void FindErrorProcess(int retCode);
    /// <summary>
    /// 从PHP服务器获取服务器列表
    /// </summary>
    /// <param name="postFun"></param>
    /// <param name="postFields"></param>
    /// <param name="response"></param>
    /// <param name="errorProcess"></param>
    /// <returns></returns>
    public static IEnumerator FindServerInfo(string postFun, Dictionary<string, string> postFields, ProcessOneServerResponse response, FindErrorProcess  errorProcess)
    {
        // Waits one frame before doing any work.
        yield return null;

        WWW getData = null;
        
        Recieve AF_Recieve = GameObject.Find("AF_Recieve").GetComponent<Recieve>();
        string channel = AF_Recieve.getChannel();
        string operating = string.Empty;
        string platform = string.Empty;
        string uid = AF_Recieve.uid;
        string extra = Recieve.GetSDKValue("SDK_LOGIN_EXTRA");
        if (!string.IsNullOrEmpty(channel))
        {
            string[] data = channel.Split('_');
            if (data.Length > 1)
            {
                operating = data[0];
                platform = data[1];
            }
        }

        WWWForm form = new WWWForm();
        form.AddField("func", postFun);
        form.AddField("operating", operating);
        form.AddField("platform", platform);
        form.AddField("uid", uid);
        form.AddField("version", SDKApi.getVersion());
        form.AddField("extra", extra);
        // Extra caller fields are added after the fixed ones; a repeated key is added to the form
        // a second time rather than replacing the first.
        form.AddField("mserverres", EventHandle.Instance.mGameServerRes);

        if (postFields != null)
        {
            foreach (string key in postFields.Keys)
            {
                form.AddField(key, postFields[key]);
            }
        }
        bool noServerReturn = true;//所有服务器都无返回
        bool allParseWrong = true;//所有服务器解析都不对
        // allParseWrong is still true at this point, so the single request to config.PHPIP always
        // runs.
        if (allParseWrong)
        {
            getData = new WWW("http://" + config.PHPIP + "/server/getjson.php", form);
            yield return getData;
            if (getData.error == null)
            {
                noServerReturn = false;
                //解析服务器返回来的区服数据，返回数据
                bool parse_success = response(true, getData.bytes);
                if (parse_success)
                {
                    allParseWrong = false;
                }
            }
            else
            {
                Debug.Log("ip: " + config.PHPIP + " doesn't work!");
            }
        }

        // The result code is chosen from the two flags. No reply gives -1, a reply the callback
        // rejected gives -2, and an accepted reply gives 0.
        if (noServerReturn)
        {
            if (errorProcess != null)
            {
                errorProcess(-1);
            }
        }
        else
        {
            if (allParseWrong)
            {
                if (errorProcess != null)
                {
                    errorProcess(-2);
                }
            }
            else
            {
                if (errorProcess != null)
                {
                    errorProcess(0);
                }
            }
        }
        yield return null;
    }
    /// <summary>
    /// 解析服务器区域数据
    /// </summary>
    /// <param name="bytes"></param>
    /// <returns></returns>
    public static List<ServerArea> ParseServerArea(byte[] bytes)
    {
        string str = null;
        try
        {
            //解压
            byte[] unzipBytes = InterMsg.ByteArray.ZOutput(bytes, false);
            str = Encoding.UTF8.GetString(unzipBytes, 0, unzipBytes.Length);
        }
        catch (Exception e)
        {
            Debug.Log("get server list failed:" + e.Message);
            return null;
        }
        if (string.IsNullOrEmpty(str))
        {
            return null;
        }
        return ParseServerArea(str);
    }

    public static List<ServerArea> ParseServerArea(string json)
    {
        try
        {
            List<ServerArea> list = new List<ServerArea>();
            JsonData jsons = JsonMapper.ToObject(json);
            // Each entry i in "nav" pairs with the key "sublist"+i in "list". With nav ["A","B"],
            // the code reads sublist0 and sublist1.
            JsonData navs = jsons["nav"];
            JsonData listGroups = jsons["list"];
            for (int i = 0; i < navs.Count; i++)
            {
                string key = "sublist" + i;
                JsonData serverlists = listGroups[key];

                ServerArea area = new ServerArea();
                area.servers = new ServerData[serverlists.Count];
                area.navName = navs[i].ToString();
                list.Add(area);
                //解析最近或者日常服务器
                for (int j = 0; j < serverlists.Count; j++)
                {
                    ServerData data = new ServerData();
                    JsonData serverlist = serverlists[j];
                    data.id = JsonDataGetString(serverlist, "zoneid");//服务器ID
                    data.name = JsonDataGetString(serverlist, "name");//服务器名称
                    data.recommend = JsonDataGetString(serverlist, "tj");//是否推荐
                    data.state = JsonDataGetString(serverlist, "state");//服务器的状态(繁忙=1，正常=2，维护=3)
                    data.gamearea = JsonDataGetString(serverlist, "area");//游戏区域
                    data.server = JsonDataGetString(serverlist, "server");//服务器唯一标识
                    data.ip = JsonDataGetString(serverlist, "ip");//服务器LAN IP
                    data.res = JsonDataGetString(serverlist, "res");//服务器的资源文件
                    data.area_id = JsonDataGetString(serverlist, "areaid");//服务器所在区域
                    data.playerstate = JsonDataGetString(serverlist, "player_state");//服务器历史(无=0，有=1)
                    data.port = JsonDataGetString(serverlist, "port");//端口
                    data.serverhost = JsonDataGetString(serverlist, "host");//服务器地址(IP或域名)
                    data.errormsg = JsonDataGetString(serverlist, "errormsg");//不可访问时提示字段，当此字段不为空时客户端提示此处字段信息
                    // The navigation index is kept as text so a server can be traced back to its
                    // tab.
                    data.nav = i.ToString();//导航
                    area.servers[j] = data;
                }
            }
            return list;
        }
        catch (Exception e)
        {
            // Any missing key or bad shape discards the whole list and returns null, not a partial
            // list.
            Debug.Log("parse server list failed:" + e.Message);
            return null;
        }
    }

    static string JsonDataGetString(JsonData data, string key)
    {
        string str = string.Empty;
        System.Collections.IDictionary dic = data;
        // A missing key gives an empty string, not null.
        if (dic.Contains(key))
        {
            str = (string)data[key];
        }
        return str;
    }
    /// <summary>
    /// 快速检测Json字段是否是json对象
    /// </summary>
    /// <param name="data"></param>
    /// <param name="key"></param>
    /// <returns></returns>
    public static bool JsonDataContainsKey(JsonData data, string key)
    {
        bool bl = false;
        // Returns false for null or non-object JSON, so callers can read fields of array or scalar
        // entries without exceptions.
        if (data == null) { return bl; }
        if (!data.IsObject) { return bl; }
        System.Collections.IDictionary dic = data;
        if (dic == null) { return bl; }
        if (dic.Contains(key))
        {
            bl = true;
        }
        return bl;
    }

    private void ShowNetStateTip()
    {
        //无线网络时不作提示
        if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
        {
            return;
        }

        NetStateLabel.fontSize = 24;
        NetStateLabel.spacingX = 1;
        NetStateLabel.spacingY = 6;
        NetStateLabel.color = Color.red;
        NetStateLabel.text = "你正在使用非wifi网络，继续游戏将产生流量费用";
       
        // Started by name after the label text is set, so SetBGSize measures the new text.
        StartCoroutine("SetBGSize");
    }
    IEnumerator SetBGSize()
    {
        // Waits a tenth of a second before measuring.
        yield return new WaitForSeconds(0.1f);
        if (NetStateLabel.bitmapFont == null)
        {
            NetStateLabel.bitmapFont = Global.mFont14;
        }
        NetStateLabel.UpdateNGUIText();
        // The background is the printed text size plus 10 pixels on each axis; the collider keeps
        // a fixed height of 160 and is moved down by 45.
        NetStateBG.width = (int)NetStateLabel.printedSize.x + 10;
        NetStateBG.height = (int)NetStateLabel.printedSize.y + 10;
        BoxCollider col = NetStateBG.GetComponent<BoxCollider>();
        if (col != null)
        {
            col.size = new Vector3(NetStateBG.width, 160, 0);
            col.center = new Vector3(0, -45, 0);
        }
        //提示从顶部滑出
        ShowTipAnim();
    }

    void ShowTipAnim()
    {
        NetStateTips.SetActive(true);
        // Starts at the top anchor and slides down by the background height, so the tip appears
        // from the top edge.
        NetStateTips.transform.localPosition = new Vector3(0, _uiMsgRec.TopAnchor.transform.localPosition.y, 0);
        iTween.MoveTo(NetStateTips, iTween.Hash("position", new Vector3(0, _uiMsgRec.TopAnchor.transform.localPosition.y - NetStateBG.height, 0), "time", animtime, "EaseType", iTween.EaseType.linear, "islocal", true));
        // Hiding is scheduled after the slide-in plus the display time.
        Invoke("HideTipAnim", animtime + showtime);
    }
    /// <summary>
    /// 收起网络提示
    /// </summary>
    public void HideTipAnim()
    {
        // Slides back up to the top anchor and then deactivates the tip after the same duration.
        iTween.MoveTo(NetStateTips, iTween.Hash("position", new Vector3(0, _uiMsgRec.TopAnchor.transform.localPosition.y, 0), "time", animtime, "EaseType", iTween.EaseType.linear, "islocal", true));
        Invoke("StopAnim", animtime);
    }
    private void StopAnim()
    {
        // Stops any tween still running on the tip before the object is turned off.
        iTween.Stop(NetStateTips);
        NetStateTips.SetActive(false);
    }
    #endregion
    #endregion
}
