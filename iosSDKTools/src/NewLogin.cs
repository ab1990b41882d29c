/*
 * Drives a Unity login screen: it shows the account name and the chosen game server, fades the
 * enter prompt in and out, and sends the player on to the login controller. Start positions the
 * widgets from a corner anchor and calls Init. Init either fills in fixed inner-network server
 * settings or asks a server-info service for the last-used zone. Pressing enter re-queries that
 * zone, runs the result through SetData, and only then validates and enters via
 * EnterGameWhenChecked. The ShowLoading flag, polled every frame in Update, is the shared switch
 * between the spinner and the enter button that every success and failure path sets or clears.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using UnityEngine;

public class NewLogin : MonoBehaviour
{
    public UITexture mLogo;
    public Transform ChangeServer;
    public Transform DownFont;
    public Transform LeftTopAnchor;
    public Transform RightDownFont;
    public UILabel mID;
    public UILabel CurServer;
    public UILabel mVer;
    public UILabel TipsLabel;
    public UISprite mLoading;
    public UIPanel EnterGame;
    public UIInput IDInput;
    public BoxCollider StartCollider;
    public GameObject TipsPanel;
    public GameObject BackSDKButton;
    public UIButtonMessage mStartFunction;
    public ParticleRenderQ mRD;

    /// <summary>
    /// Mesh renderers whose material render queue SetRender forces to the same fixed value it gives
    /// the particle object; null entries are skipped.
    /// </summary>
    public List<MeshRenderer> mMR = new List<MeshRenderer>();
    public string itunsUrl = string.Empty;
    public bool ShowLoading;
    private UIMsgReceive _uiMsgRec;
    private Recieve m_Recieve;
    /// <summary>
    /// The fade flags are set one at a time by Update, StartShow and StartHide, which chain into an
    /// endless fade-in, pause, fade-out, pause cycle.
    /// </summary>
    private bool AlphaUp;
    private bool AlphaDown;
    private string mVersionStr = string.Empty;
    private static string GlobalNormalUrl;
    private static string GlobalAppStoreUrl;
    /// <summary>
    /// Both URLs are built once, from config.serverRes as it stands when the class is first used.
    /// </summary>
    static NewLogin()
    {
        GlobalNormalUrl = config.serverRes + "xml/global/login_control/login_normal.xml";
        GlobalAppStoreUrl = config.serverRes + "xml/global/login_control/login_appstore.xml";
    }

    private void Awake()
    {
        // Looks the receiver up by object name, so a scene without an "AF_Recieve" object with a
        // Recieve component fails here.
        m_Recieve = GameObject.Find("AF_Recieve").GetComponent<Recieve>();
        _uiMsgRec = Global.uiMsgReceive;
        _uiMsgRec._LoginController.ShowBullentin = true;
        _uiMsgRec.DengLuMusicUp = true;
        // Clears the controller's connect flag and timer so a fresh login screen does not carry on
        // an earlier connection attempt.
        _uiMsgRec._LoginController.mStartConnect = false;
        _uiMsgRec._LoginController.mConnectTime = 0f;
        mVersionStr = Application.version;
        mVer.text = "v  " + mVersionStr;
    }

    private void Start()
    {
        SetRender();
        InitPos();
        EnterGame.alpha = 0f;
        AlphaUp = true;
        // Runs with no server data, which starts the server-info lookup for the last-used or
        // default zone.
        Init(null);
        BackSDKButton.SetActive(false);
    }

    private void Update()
    {
        if (AlphaUp)
        {
            // Alpha rises by 1.5 per second, so a full fade takes about 0.67 s; reaching 1 stops
            // the rise and schedules StartHide two seconds later.
            EnterGame.alpha += Time.deltaTime * 1.5f;
            if (EnterGame.alpha == 1f)
            {
                AlphaUp = false;
                base.Invoke("StartHide", 2f);
            }
        }
        if (AlphaDown)
        {
            EnterGame.alpha -= Time.deltaTime * 1.5f;
            if (EnterGame.alpha == 0f)
            {
                AlphaDown = false;
                base.Invoke("StartShow", 2f);
            }
        }
        // While loading, the enter panel is hidden, the spinner is shown and the start collider is
        // disabled so a second press cannot start another request; the branches only toggle state
        // that differs to avoid redundant SetActive calls.
        if (ShowLoading)
        {
            if (EnterGame.gameObject.activeSelf)
            {
                EnterGame.gameObject.SetActive(false);
            }
            if (!mLoading.gameObject.activeSelf)
            {
                mLoading.gameObject.SetActive(true);
            }
            if (StartCollider.enabled)
            {
                StartCollider.enabled = false;
            }
            // Spins the loading sprite 20 degrees per frame, so its speed depends on frame rate.
            mLoading.transform.eulerAngles -= new Vector3(0f, 0f, 20f);
        }
        else
        {
            if (!EnterGame.gameObject.activeSelf)
            {
                EnterGame.gameObject.SetActive(true);
            }
            if (mLoading.gameObject.activeSelf)
            {
                mLoading.gameObject.SetActive(false);
            }
            if (!StartCollider.enabled)
            {
                StartCollider.enabled = true;
            }
        }
    }

    private void SetRender()
    {
        mRD.SetRenderQ(0xbe5, false);
        foreach (MeshRenderer renderer in mMR)
        {
            if ((renderer != null) && (renderer.material.renderQueue != 0xbe5))
            {
                renderer.material.renderQueue = 0xbe5;
            }
        }
    }

    private void StartShow()
    {
        AlphaUp = true;
    }

    private void StartHide()
    {
        AlphaDown = true;
    }

    /// <summary>
    /// Optional serverData skips the network lookup and applies that server directly through
    /// SetData.
    /// </summary>
    public void Init(ServerData serverData = null)
    {
        TipsPanel.SetActive(false);
        string loginName = OwnSdk.Instance.GetLoginName();
        // One SDK login name is written to the input field, the shared DisplayMap and the visible
        // label together.
        mID.text = (DisplayMap.mLoginName = (IDInput.value = loginName));
        IDInput.gameObject.SetActive(true);
        // Points the start button's message at PCEnter_Game, so pressing it runs the PC entry path
        // rather than SDKEnter_Game.
        mStartFunction.functionName = "PCEnter_Game";
        // The inner-network branch bypasses the lookup and uses the fixed zone "100" with the
        // server, IP, port and resource URL from config.
        if (m_Recieve.EnterInnerNet)
        {
            DisplayMap.mServerName = "全民内网";
            CurServer.text = "当前所在  :  全民内网";
            _uiMsgRec._LoginController.mServerID = "100";
            Global.server = config.server;
            Global.serverIP = config.serverIP;
            Global.serverPort = config.serverPort;
            InterSource.StaticData.MAINURL = Global.serverRes = config.serverRes;
            DisplayMap.mGameArea = "100";
            _uiMsgRec._LoginController = GameObject.Find("Login").GetComponent<LoginController>();
        }
        else
        {
            // Clears the global server fields first, so EnterGameWhenChecked and
            // OriginOtherEnterGame refuse to enter until a server reply has filled them in.
            DisplayMap.mGameArea = string.Empty;
            Global.server = string.Empty;
            Global.serverIP = string.Empty;
            InterSource.StaticData.MAINURL = string.Empty;
            Global.serverRes = string.Empty;
            DisplayMap.mServerName = string.Empty;
            if (serverData == null)
            {
                string findType = string.Empty;
                if (EventHandle.Instance.mGameServerType != EventHandle.mServerType.getServerListTest)
                {
                    findType = "getServerInfo";
                }
                else
                {
                    findType = "getServerInfoTest";
                }
                // With a saved "lastserver_id" the lookup asks for that zone; without it no
                // parameters are sent and the service picks the zone.
                if (PlayerPrefs.HasKey("lastserver_id"))
                {
                    Dictionary<string, string> para = new Dictionary<string, string>();
                    para["zoneid"] = PlayerPrefs.GetString("lastserver_id");
                    base.StartCoroutine(LoginController.FindServerInfo(findType, para, new LoginController.ProcessOneServerResponse(DealServerInfoFirst), new LoginController.FindErrorProcess(FirstServerInfoErrorProcess)));
                }
                else
                {
                    base.StartCoroutine(LoginController.FindServerInfo(findType, null, new LoginController.ProcessOneServerResponse(DealServerInfoFirst), new LoginController.FindErrorProcess(FirstServerInfoErrorProcess)));
                }
            }
            else
            {
                SetData(serverData);
            }
        }
    }

    /// <summary>
    /// Same lookup as Init, but for an explicit zone number converted to text.
    /// </summary>
    private void SelectCurrentGameServerInfo(string findType, int serverIndex)
    {
        Dictionary<string, string> para = new Dictionary<string, string>();
        para["zoneid"] = serverIndex.ToString();
        base.StartCoroutine(LoginController.FindServerInfo(findType, para, new LoginController.ProcessOneServerResponse(DealServerInfoFirst), new LoginController.FindErrorProcess(FirstServerInfoErrorProcess)));
    }

    public void BackToSDK()
    {
        _uiMsgRec._LoginController.ShowStaticBG();
        _uiMsgRec.m_Recieve.SwitchAccount();
    }

    /// <summary>
    /// Saves the current name and opens the full-screen server selection window, passing the
    /// current server data when the controller has any.
    /// </summary>
    public void Change_Server()
    {
        DisplayMap.mConnectState = AutoConnectState.SELECTSERVER;
        PlayerPrefs.SetString("login_name", mID.text);
        InterSource.Msgparam msg = new InterSource.Msgparam()
        {
            msgType = UIMsgReceive.MsgTypeID.eFullShield,
            msgDirection = 0
        };
        if ((_uiMsgRec != null) && (_uiMsgRec._LoginController.mServerData != null))
        {
            msg.param = new FullShieldWindowMsg("选择服务器", null, _uiMsgRec._LoginController.mServerData);
        }
        else
        {
            msg.param = new FullShieldWindowMsg("选择服务器", null, null);
        }
        _uiMsgRec.uiToui(msg);
    }

    /// <summary>
    /// Non-inner-network entry never trusts cached settings: it re-fetches the selected zone, and
    /// DealServerInfoCheckOut decides whether to continue.
    /// </summary>
    private void PCEnter_Game()
    {
        ShowLoading = true;
        if (m_Recieve.EnterInnerNet)
        {
            EnterGameWhenChecked();
        }
        else if ((_uiMsgRec._LoginController.mServerData != null) && !string.IsNullOrEmpty(_uiMsgRec._LoginController.mServerData.id))
        {
            Dictionary<string, string> para = new Dictionary<string, string>();
            para["zoneid"] = _uiMsgRec._LoginController.mServerData.id;
            string findType = string.Empty;
            if (EventHandle.Instance.mGameServerType != EventHandle.mServerType.getServerListTest)
            {
                findType = "getServerInfo";
            }
            else
            {
                findType = "getServerInfoTest";
            }
            base.StartCoroutine(LoginController.FindServerInfo(findType, para, new LoginController.ProcessOneServerResponse(DealServerInfoCheckOut), new LoginController.FindErrorProcess(CheckServerInfoErrorProcess)));
        }
        else
        {
            // With no selected zone id there is nothing to re-check, so the spinner is cleared and
            // a failure tip is shown.
            ShowLoading = false;
            _uiMsgRec._LoginController.tipsText.text = "登录失败，请稍后再试！";
            _uiMsgRec._LoginController.mAuthenTips.SetActive(true);
        }
    }

    private void SDKEnter_Game()
    {
        DisplayMap.mLoginName = OwnSdk.Instance.GetLoginName();
        ShowLoading = true;
        base.StartCoroutine(CheckLogin());
    }

    /// <summary>
    /// Downloads the version-control XML, expected as an info root holding minVersion and
    /// description elements. A download error or any parse failure, such as a missing element,
    /// leaves shouldLogin true, so login goes ahead; only a confirmed older client version blocks
    /// it.
    /// </summary>
    private IEnumerator CheckLogin()
    {
        WWW www = new WWW(GlobalNormalUrl);
        yield return www;
        bool shouldLogin = true;
        string tips = string.Empty;
        if (www.error == null)
        {
            try
            {
                XDocument xmlFile = XDocument.Parse(www.text.Trim());
                XElement info = xmlFile.Element("info");
                string minVer = info.Element("minVersion").Value;
                string currentVer = SDKApi.getVersion();
                if (this.ShouldPrompt(minVer, currentVer))
                {
                    shouldLogin = false;
                    tips = info.Element("description").Value;
                }
            }
            catch
            { }
        }
        if (shouldLogin)
        {
            this.OriginOtherEnterGame();
        }
        else
        {
            this.ShowLoading = false;
            if (!string.IsNullOrEmpty(tips))
                _uiMsgRec._LoginController.tipsText.text = tips;
            else
                _uiMsgRec._LoginController.tipsText.text = "游戏版本过低，请更新后再进行游戏";

            _uiMsgRec._LoginController.mAuthenTips.SetActive(true);
        }
        yield return null;
    }

    /// <summary>
    /// SDK path to entering the game: it needs Global.server set and a non-empty login name, but,
    /// unlike EnterGameWhenChecked, it does not check the other server fields or the name's
    /// characters.
    /// </summary>
    private void OriginOtherEnterGame()
    {
        if (string.IsNullOrEmpty(Global.server))
        {
            ShowLoading = false;
            _uiMsgRec._LoginController.tipsText.text = "正在加载服务器,请稍后!";
            _uiMsgRec._LoginController.mAuthenTips.SetActive(true);
        }
        else
        {
            InterSource.Msgparam param = new InterSource.Msgparam
            {
                msgType = (int)Msgtype.eMsgType.OPEN_LODING
            };
            Global.mUIReceive.SendMessage("uiToui", param);
            DisplayMap.mConnectState = AutoConnectState.SELECTCHAR;
            _uiMsgRec._LoginController.mCheckNet = true;
            // Copies the current server id to "lastserver_id", which the next Init uses to
            // pre-select this server.
            if (PlayerPrefs.HasKey("server_id"))
            {
                string serverid = PlayerPrefs.GetString("server_id");
                PlayerPrefs.SetString("lastserver_id", serverid);
            }
            if (!string.IsNullOrEmpty(DisplayMap.mLoginName))
            {
                _uiMsgRec._LoginController.SetLoginName(DisplayMap.mLoginName, DisplayMap.mPassword);
                _uiMsgRec._LoginController.EnterGame();
            }
            else
            {
                if (DisplayMap.mLoginName == string.Empty)
                {
                    this.TipsLabel.text = "账号不能为空\n\n请重新输入!";
                }
                else
                {
                    this.TipsLabel.text = "账号不能包含非法字符\n\n请重新输入!";
                }
                ShowLoading = false;
                TipsPanel.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Entry gate checked in order: a server is loaded, every server field SetData and Init fill is
    /// non-empty, then the account name is non-empty and free of spaces and the characters \ / : *
    /// ? " &lt; &gt; |. Any failure clears ShowLoading and shows a tip instead.
    /// </summary>
    private void EnterGameWhenChecked()
    {
        if (string.IsNullOrEmpty(Global.server))
        {
            ShowLoading = false;
            _uiMsgRec._LoginController.tipsText.text = "正在加载服务器,请稍后!";
            _uiMsgRec._LoginController.mAuthenTips.SetActive(true);
        }
        else if ((((string.IsNullOrEmpty(DisplayMap.mGameArea) || string.IsNullOrEmpty(Global.serverIP)) || (string.IsNullOrEmpty(DisplayMap.mServerName) || string.IsNullOrEmpty(Global.serverRes))) || string.IsNullOrEmpty(InterSource.StaticData.MAINURL)))
        {
            ShowLoading = false;
            _uiMsgRec._LoginController.tipsText.text = "数据加载失败，请重新选择服务器!";
            _uiMsgRec._LoginController.mAuthenTips.SetActive(true);
        }
        else if ((((string.IsNullOrEmpty(mID.text) || mID.text.Contains(" ")) || (mID.text.Contains(@"\") || mID.text.Contains("/"))) || (mID.text.Contains(":") || mID.text.Contains("*"))) || (((mID.text.Contains("?") || mID.text.Contains("\"")) || mID.text.Contains("<")) || mID.text.Contains(">")) || mID.text.Contains("|"))
        {
            if (mID.text == string.Empty)
            {
                this.TipsLabel.text = "账号不能为空\n\n请重新输入!";
            }
            else
            {
                this.TipsLabel.text = "账号不能包含非法字符\n\n请重新输入!";
            }
            ShowLoading = false;
            TipsPanel.SetActive(true);
        }
        else
        {
            PlayerPrefs.SetString("login_name", mID.text);
            // The name handed to the controller comes from the SDK again, not from the label that
            // was just validated and saved.
            DisplayMap.mLoginName = OwnSdk.Instance.GetLoginName();
            if (PlayerPrefs.HasKey("server_id"))
            {
                string serverid = PlayerPrefs.GetString("server_id");
                PlayerPrefs.SetString("lastserver_id", serverid);
            }
            _uiMsgRec._LoginController.mCheckNet = true;
            DisplayMap.mConnectState = AutoConnectState.SELECTCHAR;
            // Login name is set before EnterGame, with an empty password on this path.
            if (_uiMsgRec._LoginController != null)
            {
                _uiMsgRec._LoginController.SetLoginName(DisplayMap.mLoginName, string.Empty);
                Debug.Log("NewLogin脚本:****************************************" + mID.text);
                _uiMsgRec._LoginController.EnterGame();
            }
        }
    }

    /// <summary>
    /// Returns true only when the current version is strictly lower than the minimum, comparing the
    /// first three numeric groups from left to right. For example, min "1.2.0" and current "1.1.9"
    /// stop at the second group (1 &lt; 2) and return true. Current "2.0.0" against "1.9.9" returns
    /// false at the first group, and equal versions fall through to false. A string with no
    /// three-number match also gives false, so login is not blocked.
    /// </summary>
    private bool ShouldPrompt(string minVer, string currentVer)
    {
        string pattern = @"(?<v0>\d+).(?<v1>\d+).(?<v2>\d+)";
        Regex regex = new Regex(pattern);
        Match matchmin = regex.Match(minVer);
        Match matchcurrent = regex.Match(currentVer);
        if (!matchmin.Success || !matchcurrent.Success)
        {
            return false;
        }
        for (int i = 0; i < 3; i++)
        {
            int nmin = int.Parse((matchmin.Groups["v" + i]).ToString());
            int ncur = int.Parse((matchcurrent.Groups["v" + i]).ToString());
            if (ncur < nmin)
            {
                return true;
            }
            if (ncur > nmin)
            {
                return false;
            }
        }
        return false;
    }

    /// <summary>
    /// Copies one server record into the login controller, DisplayMap and Global, and persists its
    /// id as "server_id".
    /// </summary>
    private void SetData(ServerData mdata)
    {
        if (_uiMsgRec != null)
        {
            _uiMsgRec._LoginController.mServerData = mdata;
        }
        _uiMsgRec._LoginController.mServerID = DisplayMap.mServerId = mdata.id;
        DisplayMap.mServerName = mdata.name;
        CurServer.text = "当前所在  :  " + mdata.name;
        DisplayMap.mGameArea = mdata.gamearea;
        Global.server = mdata.server;
        // The IP is only replaced when the record carries one; otherwise Global.serverIP keeps its
        // earlier value, which Init may have cleared to empty.
        if (!string.IsNullOrEmpty(mdata.ip))
        {
            Global.serverIP = mdata.ip;
        }
        // TryParse leaves Global.serverPort at 0 when the port text is missing or not a number.
        int.TryParse(mdata.port, out Global.serverPort);
        InterSource.StaticData.MAINURL = Global.serverRes = mdata.res;
        PlayerPrefs.SetString("server_id", mdata.id);
        TipsPanel.SetActive(false);
    }

    private bool DealServerInfoFirst(bool response, byte[] bytes)
    {
        return this.DealSingleServerInfoResponse(response, bytes, false);
    }

    private bool DealServerInfoCheckOut(bool response, byte[] bytes)
    {
        return this.DealSingleServerInfoResponse(response, bytes, true);
    }

    /// <summary>
    /// Returns true only when the request succeeded and the body parsed into a record; the record
    /// is applied even on the entry path before its port and error message are checked.
    /// </summary>
    private bool DealSingleServerInfoResponse(bool response, byte[] bytes, bool entergame = false)
    {
        if (response)
        {
            ServerData mdata = ParseServerData(bytes);
            if (mdata != null)
            {
                SetData(mdata);
                if (entergame)
                {
                    // A port of "0" or any error message from the server counts as a refusal; the
                    // spinner is cleared, and the error is shown as an alert only when one was
                    // sent.
                    bool fail = ((mdata.port == "0") || !string.IsNullOrEmpty(mdata.errormsg));
                    if (fail)
                    {
                        if (!string.IsNullOrEmpty(mdata.errormsg))
                        {
                            Global.Alert(mdata.errormsg);
                        }
                        ShowLoading = false;
                    }
                    else
                    {
                        // Entry goes through Invoke after 0.4 s, so it runs on a later frame,
                        // after SetData has updated the globals.
                        base.Invoke("EnterGameWhenChecked", 0.4f);
                    }
                }
                return true;
            }
            return false;
        }
        return false;
    }

    /// <summary>
    /// Decodes the body as UTF-8 JSON and maps each expected key to a ServerData field; decoding or
    /// JSON errors are logged and give null, which the caller treats as a failed response.
    /// </summary>
    private ServerData ParseServerData(byte[] bytes)
    {
        string content = null;
        try
        {
            content = Encoding.UTF8.GetString(bytes, 0, bytes.Length);
        }
        catch (Exception exc)
        {
            Debug.Log("get server data failed:" + exc.Message);
            return null;
        }
        if (string.IsNullOrEmpty(content))
        {
            return null;
        }
        try
        {
            JsonData data = JsonMapper.ToObject(content);
            return new ServerData
            {
                id = JsonDataGetString(data, "zoneid"),
                name = JsonDataGetString(data, "name"),
                recommend = JsonDataGetString(data, "tj"),
                state = JsonDataGetString(data, "state"),
                gamearea = JsonDataGetString(data, "area"),
                server = JsonDataGetString(data, "server"),
                ip = JsonDataGetString(data, "ip"),
                res = JsonDataGetString(data, "res"),
                area_id = JsonDataGetString(data, "areaid"),
                playerstate = JsonDataGetString(data, "player_state"),
                port = JsonDataGetString(data, "port"),
                serverhost = JsonDataGetString(data, "host"),
                errormsg = JsonDataGetString(data, "errormsg")
            };
        }
        catch (Exception exc)
        {
            Debug.Log("get server data failed:" + exc.Message);
            return null;
        }
    }

    /// <summary>
    /// Failure handler for the silent first lookup: only code -1 shows a network tip, and every
    /// other code is ignored.
    /// </summary>
    private void FirstServerInfoErrorProcess(int retCode)
    {
        switch (retCode)
        {
            case 0:
                break;

            case -1:
                ShowLoading = false;
                _uiMsgRec._LoginController.tipsText.text = "读取服务器失败，请检查网络!";
                _uiMsgRec._LoginController.mAuthenTips.SetActive(true);
                break;

            case -2:
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Failure handler for the lookup made on pressing enter: -1 shows the network tip, -2 goes
    /// back to server selection with a no-network message, and other codes change nothing.
    /// </summary>
    private void CheckServerInfoErrorProcess(int retCode)
    {
        switch (retCode)
        {
            case 0:
                break;

            case -1:
                ShowLoading = false;
                _uiMsgRec._LoginController.tipsText.text = "读取服务器失败，请检查网络!";
                _uiMsgRec._LoginController.mAuthenTips.SetActive(true);
                break;

            case -2:
                SendConnectFailedMsg();
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Sends two messages through one parameter object: first closing the loading UI, then, after
    /// the type is changed, reporting no network.
    /// </summary>
    private static void SendConnectFailedMsg()
    {
        DisplayMap.mConnectState = AutoConnectState.SELECTSERVER;
        InterSource.Msgparam param = new InterSource.Msgparam
        {
            msgType = (int)Msgtype.eMsgType.CLOSE_LODING
        };
        Global.mUIReceive.SendMessage("uiToui", param);
        param.msgType = (int)Msgtype.eMsgType.NO_NETWORK;
        Global.mUIReceive.SendMessage("uiToui", param);
    }

    /// <summary>
    /// Missing keys give an empty string rather than an exception, so absent fields become empty
    /// ServerData strings.
    /// </summary>
    private static string JsonDataGetString(JsonData data, string key)
    {
        string value = string.Empty;
        IDictionary dic = data;
        if (dic.Contains(key))
        {
            value = (string)data[key];
        }
        return value;
    }

    public void CloseTipPanel()
    {
        TipsPanel.SetActive(false);
    }

	public void ButtonSound()
	{
        Global.OpenCloseSound();
	}

    /// <summary>
    /// Places the widgets relative to LeftTopAnchor; negating its coordinates mirrors them to the
    /// right edge and bottom, so the layout follows the screen-dependent anchor position.
    /// </summary>
    private void InitPos()
    {
        Global.SetLogo("Login", mLogo, LeftTopAnchor);
        mVer.transform.localPosition = new Vector3(-LeftTopAnchor.localPosition.x - 5f, LeftTopAnchor.localPosition.y - 5f, 0f);
        BackSDKButton.transform.localPosition = new Vector3(LeftTopAnchor.localPosition.x + 83f, LeftTopAnchor.localPosition.y - 23f, 0f);
        EnterGame.transform.localPosition = new Vector3(0f, 100f - LeftTopAnchor.localPosition.y, 0f);
        mLoading.transform.position = new Vector3(EnterGame.transform.position.x, EnterGame.transform.position.y, 0f);
        mLoading.transform.localPosition = new Vector3(mLoading.transform.localPosition.x, mLoading.transform.localPosition.y + 33f, 0f);
        ChangeServer.localPosition = new Vector3(LeftTopAnchor.localPosition.x, -LeftTopAnchor.localPosition.y, 0f);
        IDInput.transform.localPosition = new Vector3(LeftTopAnchor.localPosition.x - 400f, 109f - LeftTopAnchor.localPosition.y, 0f);
        DownFont.localPosition = new Vector3(0f, 8f - LeftTopAnchor.localPosition.y, 0f);
        RightDownFont.localPosition = new Vector3(-LeftTopAnchor.localPosition.x - 10f, 8f - LeftTopAnchor.localPosition.y, 0f);
        // The font check starts right away, but only after layout, since it measures the labels at
        // the positions set above.
        base.StartCoroutine(this.ReSetFont(0f));
    }

    /// <summary>
    /// Shrinks the bottom-right label's font by 2 and checks again after 0.1 s while half the
    /// bottom label's scaled width plus the right label's scaled width reaches the anchor's
    /// mirrored x. For example, widths 400 and 300 at scale 1 give 200 + 300 = 500, and an anchor x
    /// of -480 gives 480; 500 &gt;= 480, so the font shrinks and is checked again.
    /// </summary>
    private IEnumerator ReSetFont(float wait = 0f)
    {
        yield return new WaitForSeconds(wait);
        UILabel DownLabel = DownFont.GetComponent<UILabel>();
        UILabel RightDownLabel = RightDownFont.GetComponent<UILabel>();
        if (((DownLabel.width / 2) * DownFont.transform.localScale.x) + (RightDownLabel.width * RightDownFont.transform.localScale.x) >= -LeftTopAnchor.localPosition.x)
        {
            RightDownLabel.fontSize = RightDownLabel.fontSize - 2;
            base.StartCoroutine(ReSetFont(0.1f));
        }
    }

    private void OnDestroy()
    {
        // Closes the bulletin that Awake enabled through ShowBullentin when this screen is
        // removed.
        _uiMsgRec._LoginController.CloseBullentin();
    }
}
