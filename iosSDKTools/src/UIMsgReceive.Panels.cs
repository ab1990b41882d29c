/*
 * Acts as the central UI hub. Awake publishes this object, its sounds and the item atlas into
 * Global, and registers the type 1 and type 59 handlers. OnEnable and OnDisable add and remove the
 * MsgDispatch listeners as a pair. State panels go through loadAssetBundle, LoadStatePanel and
 * OpenPanel and are kept in mStatePanels (team tips in mTSTIPSList), where GetPanel and the
 * properties find them and ClosePanel removes them. Loading is asynchronous, so a panel can only
 * be found after its bundle callback runs.
 */
using System;
using System.Collections.Generic;
using InterMsg;
using UnityEngine;
using ZalvaNo;

/// <summary>
/// UIMsgReceive 的界面部分：场景里的界面、各界面状态、消息处理表，以及只有它启动的监听和计时。
/// 动态界面从热更目录的 name.assetbundle 加载，放到 Windows 下；有参数时交给界面的 Init。
/// </summary>
public partial class UIMsgReceive : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; if two instances exist, the later Awake wins, as it also does for the Global
    /// fields.
    /// </summary>
    public static UIMsgReceive instance;

    /// <summary>
    /// 服务器回复转成的界面消息：全屏窗口是类型 1，方向 0 和 SHOW_OUT_START 打开、eFsUpdate 更新、其余关闭
    /// </summary>
    public static class MsgTypeID
    {
        public const int eFullShield = 1;
        /// <summary>
        /// These are direction values, not types: 2 collapses then opens, 1 closes, and 59
        /// (FULL_UPDATE) updates, as UIDeal_FULLSHIELD dispatches them.
        /// </summary>
        public const int eFsWindowAndUpdate = (int)base_enum._eUIDirectionType.SHOW_OUT_START;
        public const int eFsCloseMain = (int)base_enum._eUIDirectionType.SHOW_OUT_CLOSE;
        public const int eFsUpdate = (int)FullShieldInnerID.eFsUpdate;
        public const int ePackageWindow = 0x3000;   //背包(没有处理)
        /// <summary>
        /// Taken from Msgtype, so with the current enum order they are 50, 95 and 82.
        /// </summary>
        public const int eShopWindow = (int)Msgtype.eMsgType.MAIN_STORE;
        public const int eDisShopWindow = (int)Msgtype.eMsgType.OPEN_DISCOUNT_SHOPPING;
        public const int eReturnServer = (int)Msgtype.eMsgType.BACK_LIGIN;
    }

    //登录阶段的界面(mLoginUIState)
    public const int LOGINPANEL = 1;
    /// <summary>
    /// All these state numbers share one key space in mStatePanels and mBundles, so they must stay
    /// distinct: login stages are 1 to 8, tips 10 to 18 and sub-panels 20 and 21.
    /// </summary>
    public const int SELECTSERV = 2;
    public const int CHAR = 3;
    public const int LOADING = 4;
    public const int BGPANEL = 5;
    public const int NONETWORKTIPS = 6;
    public const int CONNECTAGAINTIPS = 7;
    public const int AIFENGLOGIN = 8;
    //提示(TipsPanelState、TipsNum)
    public const int ACTIPS = 10;
    public const int AVATIPS = 11;
    public const int EQTIPS = 12;
    public const int TSTIPS = 13;
    public const int CITIPS = 14;
    public const int VIPALERT = 15;
    public const int HDTSMSG = 16;
    public const int ZHUANSHENSUCESS = 17;
    public const int NEWPLAYERTIPS = 18;
    //当前的二级界面(UIPanelState)
    public const int TASKPANEL = 20;
    public const int DIALOGPANEL = 21;

    //各状态界面的资源包
    static readonly Dictionary<int, string> mBundles = new Dictionary<int, string>
    {
        { LOGINPANEL, "loginpanel" }, { SELECTSERV, "selectserverpanel" }, { CHAR, "characterpanel" },
        { LOADING, "loadingpanel" }, { BGPANEL, "bgpanel" }, { NONETWORKTIPS, "nonetworktips" },
        { CONNECTAGAINTIPS, "connectagaintips" }, { ACTIPS, "activitytips" }, { AVATIPS, "activatetips" },
        { EQTIPS, "equiptips" }, { TSTIPS, "teamsmalltips" }, { CITIPS, "changitemtips" },
        { VIPALERT, "vipalert" }, { HDTSMSG, "hdtstips" },
    };

    //场景里的对象
    public GameObject Windows;              //动态界面的父对象
    /// <summary>
    /// PanelOut, loadNewPlayerTips and loadTOAST hide this.
    /// </summary>
    public GameObject JiaZai;               //加载中
    public FullShiledMgr fullShiledMgr;
    public LoginController _LoginController;
    public Recieve m_Recieve;
    public GameMsgReceive _gameMsgReceive;
    public ChatMessage _ChatMessage;
    public LittleMap littleMap;
    public GamePanelController _GamePanelController;
    public DisplayGround _DisplayGround;
    public XmlDataParse _xmlDataParse;
    public DialogController _dialogController;
    public DialogControllerSpecial _dialogControllerSpecial;
    public ItemTipPanel itemTipPanel;
    public GameCameraEffect _GameCameraEffect;  //死亡时界面变灰
    public UICamera _UICamera;
    public Camera _Camera;
    public UIPanel mMainPanel;
    public GameObject LeftPanel;
    public Transform TopAnchor;
    public GameObject FCM;                  //防沉迷提示
    public UILabel mChinaLimitTipsLab;
    public GameObject Joystick;
    public GameObject SkillMoveEffect;      //技能按钮可移动
    public GameObject RotaryMoveEffect;     //幻阵可移动
    public GameObject GuidePanel;           //新手引导
    public Transform PowerPanelTransform;
    public GameObject Res_PowerAnimation;
    public UIAtlas Res_ItemEffect;
    public UIAtlas SelectedEffect;
    public float SelectedEffectTime = 0.1f;
    public AudioSource UIOpen;              //界面音效的声源(Global.UIOpen)
    /// <summary>
    /// Awake copies these clips, UIOpen and ItemAtlas into Global, so other code can use them only
    /// after this Awake has run.
    /// </summary>
    public AudioClip buttonsound;
    public AudioClip interfacesound;
    public AudioClip mTabClickSound;
    public AudioClip skillPageSound;
    public UIAtlas ItemAtlas;               //物品图集(Global.ItemAtlas)

    //打开后自己登记的窗口
    public Medal mMedal;
    public FaBao mFaBao;

    //动态加载的界面
    public GameObject RevivalPanel;
    public GameObject taskPanel;
    /// <summary>
    /// DestroyPanel sets these fields back to null, so null means the panel is not open; PanelOut
    /// clears the toast, discount, dungeon and assistant panels.
    /// </summary>
    public GameObject toastPanel;
    public GameObject teaminvitePanel;
    public GameObject teamreqPanel;
    public GameObject pkcounttimePanel;
    public GameObject fbcounttimePanel;
    public GameObject discountShoppingPanel;
    public GameObject dungeonsPanel;
    public GameObject smallAssistantPanel;
    public GameObject loadingBgPanel;
    /// <summary>
    /// Several team tips can be open at once: LoadStatePanel appends each new one, and
    /// ClosePanel(TSTIPS) removes index 0, the oldest.
    /// </summary>
    public List<GameObject> mTSTIPSList = new List<GameObject>();
    public DeadGift mDeadGift;
    public NewFunctionTipsSpecial mNewFunctionTipsSpecial;
    public FBStatistics mFBStatistics;
    public BuyPlugs mBuyPlugs;
    /// <summary>
    /// LeftTopController.UpdatePower reads mNewPower from this object.
    /// </summary>
    public PowerAnimation PowerAnimationObj;

    //状态
    public int mLoginUIState;
    /// <summary>
    /// PanelOut tears down the TASKPANEL or DIALOGPANEL content and then resets this to 0.
    /// </summary>
    public int UIPanelState;
    /// <summary>
    /// SetTipsPanel opens the tip for whatever value this holds, so it must be set before that
    /// call.
    /// </summary>
    public int TipsPanelState;
    public List<int> TipsNum = new List<int>();     //打开着的提示，按打开的先后
    public bool SecPanel;
    public bool AddMainPanelAlpha;
    /// <summary>
    /// loadRevival sets this to true when it opens the revival panel.
    /// </summary>
    public bool IsDie;
    public bool DengLuMusicUp;
    public bool TeamInviteopenFlag;
    public bool TeamReqopenFlag;
    public bool pkcountopenFlag;
    public bool fbcountopenFlag;
    public string WhoKillMe = string.Empty;
    public string DeadGiveEquip = string.Empty;
    public string DelayNewFunctionParam = string.Empty;
    public Dictionary<string, int> FunctionLevel = new Dictionary<string, int>();
    public List<DiscountData> discountList = new List<DiscountData>();
    public int VIPTIME;                 //VIP 剩余秒数
    public int VIPTIMELIMIT;            //登录时的 VIP 秒数
    public long LoginTime;              //登录时刻(Ticks)
    public long Timenow;
    public int Liveaddpoint;
    public float LoginLoadingTime;      //登录加载用的秒数
    /// <summary>
    /// Time.time when LOADING was opened; LoadingComplete subtracts it, so opening at 12.0 and
    /// finishing at 15.5 gives a LoginLoadingTime of 3.5.
    /// </summary>
    float mLoadingStart;

    /// <summary>
    /// Holds one panel per state, except TSTIPS. Entries appear only in the bundle callback and are
    /// removed by ClosePanel with isDelete; a hidden panel keeps its entry.
    /// </summary>
    Dictionary<int, GameObject> mStatePanels = new Dictionary<int, GameObject>();
    /// <summary>
    /// Keyed by Msgparam.msgType; Awake registers 1 (full-screen) and 59 (update).
    /// </summary>
    Dictionary<int, IMsgDeal> uiMsgFunMap = new Dictionary<int, IMsgDeal>();

    /// <summary>
    /// These return null before the bundle callback has stored the panel and after ClosePanel has
    /// deleted it.
    /// </summary>
    public GameObject loginPanel { get { return GetPanel(LOGINPANEL); } }
    public GameObject selectServerPanel { get { return GetPanel(SELECTSERV); } }
    public GameObject loadingPanel { get { return GetPanel(LOADING); } }
    public GameObject bgPanel { get { return GetPanel(BGPANEL); } }
    public GameObject noNetworkTipsPanel { get { return GetPanel(NONETWORKTIPS); } }
    public GameObject connectAgainTipsPanel { get { return GetPanel(CONNECTAGAINTIPS); } }
    public GameObject activityTipsPanel { get { return GetPanel(ACTIPS); } }
    public GameObject activateTipsPanel { get { return GetPanel(AVATIPS); } }
    public GameObject equipTipsPanel { get { return GetPanel(EQTIPS); } }
    public GameObject changItemTipsPanel { get { return GetPanel(CITIPS); } }
    public GameObject vipalertPanel { get { return GetPanel(VIPALERT); } }
    public GameObject hdtsPanel { get { return GetPanel(HDTSMSG); } }
    public GameObject newPlayerTipsPanel { get { return GetPanel(NEWPLAYERTIPS); } }
    public mCharacter mCharacterPanel
    {
        get
        {
            GameObject panel = GetPanel(CHAR);
            // Null while the character panel is not loaded; otherwise its mCharacter component.
            return panel != null ? panel.GetComponent<mCharacter>() : null;
        }
    }

    /// <summary>
    /// 类型 1 的消息：方向 eFsUpdate 是对打开的窗口的更新，0 和 SHOW_OUT_START 打开窗口，其余关闭
    /// </summary>
    class UIDeal_FULLSHIELD : IMsgDeal
    {
        /// <summary>
        /// These handler instances belong to this object and are separate from the update handler
        /// Awake registers under type 59.
        /// </summary>
        IMsgDeal window = new UIDeal_SHORTCUTBAR();
        IMsgDeal update = new UIDeal_UPDATE_SHORTCUTBAR();

        public void Deal(InterSource.Msgparam msg)
        {
            // For example, direction 59 goes to update; direction 2 is sent on as direction 0 with
            // the same type and param; 0, 1 or any other value is passed on unchanged.
            if (msg.msgDirection == MsgTypeID.eFsUpdate)
            {
                update.Deal(msg);
            }
            else if (msg.msgDirection == MsgTypeID.eFsWindowAndUpdate)
            {
                //当前界面已在 uiToui 里收起，以方向 0 打开
                window.Deal(new InterSource.Msgparam(msg.msgType, 0, msg.param));
            }
            else
            {
                window.Deal(msg);
            }
        }
    }

    void Awake()
    {
        instance = this;
        Global.mUIReceive = gameObject;
        // Medal.Awake writes Global.uiMsgReceive.mMedal, so this Awake must run before any Medal
        // wakes.
        Global.uiMsgReceive = this;
        Global.UIOpen = UIOpen;
        Global.buttonsound = buttonsound;
        Global.interfacesound = interfacesound;
        Global.mTabClickSound = mTabClickSound;
        Global.skillPageSound = skillPageSound;
        Global.ItemAtlas = ItemAtlas;
        // Type 1 goes through UIDeal_FULLSHIELD; type 59 goes straight to an update handler.
        uiMsgFunMap[MsgTypeID.eFullShield] = new UIDeal_FULLSHIELD();
        uiMsgFunMap[(int)FullShieldInnerID.eFsUpdate] = new UIDeal_UPDATE_SHORTCUTBAR();
    }

    void OnEnable()
    {
        // Each AddListener here has a RemoveListener in OnDisable with the same key and method.
        MsgDispatch.AddListener(EventKey.SysNotifyCallBack, SysNotifyCallBack);
        MsgDispatch.AddListener(InterClientEvent.NOTIFY_DISCONNECT, Disconnected);
        MsgDispatch.AddListener(EventKey.ActivityLevelChange, processActivityLevelChange);
        MsgDispatch.AddListener(EventKey.MainPowerChange, ShowMainPower);
    }

    void OnDisable()
    {
        MsgDispatch.RemoveListener(EventKey.SysNotifyCallBack, SysNotifyCallBack);
        MsgDispatch.RemoveListener(InterClientEvent.NOTIFY_DISCONNECT, Disconnected);
        MsgDispatch.RemoveListener(EventKey.ActivityLevelChange, processActivityLevelChange);
        MsgDispatch.RemoveListener(EventKey.MainPowerChange, ShowMainPower);
    }

    /// <summary>
    /// InvokeRepeating finds UpdateVIPTime by its name, so renaming that method stops the timer
    /// without any compile error.
    /// </summary>
    void Start()
    {
        //VIP 剩余时间每秒重算
        InvokeRepeating("UpdateVIPTime", 1f, 1f);
    }

    void Update()
    {
        //主界面打开后淡入
        if (AddMainPanelAlpha)
        {
            // Alpha rises by deltaTime each frame, so from 0 it reaches 1 in about one second, and
            // then the flag clears.
            mMainPanel.alpha += Time.deltaTime;
            if (mMainPanel.alpha >= 1f)
            {
                AddMainPanelAlpha = false;
            }
        }
    }

    void SysNotifyCallBack(object param)
    {
        // The message's type is EventKey.SysNotifyCallBack (the NOTIFY_UI_REPLY number), its
        // direction 0, and its param the raw reply.
        NpcTalkWindow(new InterSource.Msgparam(EventKey.SysNotifyCallBack, param));
    }

    void Disconnected(object param)
    {
        DisconnectNet();
    }

    /// <summary>
    /// 加载热更目录里的界面资源包 name.assetbundle，回调得到包里的预制体；加载不到时不回调
    /// </summary>
    public void loadAssetBundle(string name, Action<object, object> callback, object param = null)
    {
        LoadInfo info = new LoadInfo();
        // For example, the name "loginpanel" gives LOCAL_VERSION_FILE_PATH_WWW + platdform +
        // "loginpanel.assetbundle"; GetLoader initializes the Loader if it has not been yet.
        info.Url = RunScript.LOCAL_VERSION_FILE_PATH_WWW + RunScript.platdform + name + ".assetbundle";
        info.Type = WWWEnum.MAIN_ASSET;
        info.DownloadNow = true;
        info.Param = param;
        // The wrapper logs and returns on null, so callbacks never receive null, and a failed load
        // leaves no panel and changes no state.
        info.Callback = delegate(object retVal, object p)
        {
            if (retVal == null)
            {
                Debug.LogError("界面资源加载失败: " + name);
                return;
            }
            callback(retVal, p);
        };
        NetLoadData.GetLoader().Load(info);
    }

    //加载到的界面放到 Windows 下；参数交给界面的 Init
    GameObject OpenPanel(object retVal, object param)
    {
        // The panel is parented under Windows with its local position and scale reset, so it
        // appears at Windows' origin at prefab size.
        GameObject panel = (GameObject)Instantiate(retVal as UnityEngine.Object);
        panel.transform.parent = Windows.transform;
        panel.transform.localPosition = Vector3.zero;
        panel.transform.localScale = Vector3.one;
        if (param != null)
        {
            // With DontRequireReceiver, panels without an Init method raise no error; with a null
            // param, Init is not sent at all.
            panel.SendMessage("Init", param, SendMessageOptions.DontRequireReceiver);
        }
        return panel;
    }

    GameObject GetPanel(int state)
    {
        GameObject panel;
        mStatePanels.TryGetValue(state, out panel);
        return panel;
    }

    /// <summary>
    /// 收起当前界面：当前的任务列表或对话，以及新手提示、弹出框、冲值商店、副本倒计时、小助手。
    /// hideMain 时主场景界面(小地图、聊天、主面板)也收起，MAIN_PANEL_OPEN 再打开。
    /// </summary>
    public void PanelOut(bool hideMain)
    {
        // Only the current sub-panel is torn down: the task panel is destroyed, while the dialog
        // controllers are only hidden.
        switch (UIPanelState)
        {
            case TASKPANEL:
                DestroyPanel(ref taskPanel);
                break;
            case DIALOGPANEL:
                _dialogController.gameObject.SetActive(false);
                _dialogControllerSpecial.gameObject.SetActive(false);
                break;
        }
        UIPanelState = 0;
        DestroyPanel(ref toastPanel);
        DestroyPanel(ref discountShoppingPanel);
        DestroyPanel(ref dungeonsPanel);
        DestroyPanel(ref smallAssistantPanel);
        // Deletes the new-player tip and removes it from TipsNum and mStatePanels.
        ClosePanel(NEWPLAYERTIPS);
        SecPanel = false;
        JiaZai.SetActive(false);
        if (hideMain)
        {
            littleMap.gameObject.SetActive(false);
            _ChatMessage.gameObject.SetActive(false);
            _GamePanelController.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// ref lets the caller's field be nulled; Unity destroys the object at the end of the frame,
    /// but the field is null at once.
    /// </summary>
    static void DestroyPanel(ref GameObject panel)
    {
        if (panel != null)
        {
            Destroy(panel);
        }
        panel = null;
    }

    /// <summary>
    /// 关闭一个状态的界面：isDelete 时销毁，否则隐藏。小队提示关最早的一个。
    /// </summary>
    public void ClosePanel(int state, bool isDelete = true)
    {
        // The state leaves TipsNum even when no panel is found.
        TipsNum.Remove(state);
        // For TSTIPS the target is always the oldest team tip, so closing several takes one call
        // for each.
        GameObject panel = state == TSTIPS ? (mTSTIPSList.Count > 0 ? mTSTIPSList[0] : null) : GetPanel(state);
        if (panel == null)
        {
            return;
        }
        if (!isDelete)
        {
            // A hidden panel keeps its mStatePanels entry; ShowConnectAgainTips relies on this to
            // show the reconnect tip again.
            panel.SetActive(false);
            return;
        }
        Destroy(panel);
        if (state == TSTIPS)
        {
            mTSTIPSList.RemoveAt(0);
        }
        else
        {
            mStatePanels.Remove(state);
        }
    }

    void OpenLoginUI(int state, object param = null)
    {
        if (state == LOADING)
        {
            // Only LOADING records a start time.
            mLoadingStart = Time.time;
        }
        LoadStatePanel(state, param);
    }

    //打开 TipsPanelState 的提示
    void SetTipsPanel(object param)
    {
        LoadStatePanel(TipsPanelState, param);
    }

    void LoadStatePanel(int state, object param)
    {
        // mBundles has no entry for AIFENGLOGIN, ZHUANSHENSUCESS, NEWPLAYERTIPS, TASKPANEL or
        // DIALOGPANEL, so the indexer throws KeyNotFoundException for those states.
        loadAssetBundle(mBundles[state], delegate(object retVal, object p)
        {
            // 角色界面的参数是模式(0 选择，1 创建)，装备提示的参数是装备，其余交给界面的 Init
            GameObject panel = OpenPanel(retVal, state == CHAR || state == EQTIPS ? null : p);
            if (state == CHAR)
            {
                // p must be a boxed int: BackToSelectChar passes 0, and (int)p throws for anything
                // else, including null.
                panel.GetComponent<mCharacter>().mType = (mCharacter.CharPanelType)(int)p;
            }
            if (state == EQTIPS)
            {
                panel.GetComponent<EquipTips>().ShowEquipTips(p);
            }
            if (state == TSTIPS)
            {
                mTSTIPSList.Add(panel);
            }
            else
            {
                // The panel is stored only here, in the callback; until then GetPanel(state)
                // returns null.
                mStatePanels[state] = panel;
            }
        }, param);
    }

    //obj 的界面深度放到 state 的界面之上
    void SetDepth(GameObject obj, int state)
    {
        GameObject under = GetPanel(state);
        if (under != null)
        {
            // For example, a state panel at depth 5 puts obj at depth 6; if the state has no
            // panel, obj's depth is left as it is.
            obj.GetComponent<UIPanel>().depth = under.GetComponent<UIPanel>().depth + 1;
        }
    }

    void ShowConnectAgainTips()
    {
        // A hidden reconnect tip is shown again rather than loading a second one.
        if (connectAgainTipsPanel != null)
        {
            connectAgainTipsPanel.SetActive(true);
            return;
        }
        // Closes the current login panel first, then records the reconnect state and loads its
        // panel.
        ClosePanel(mLoginUIState);
        mLoginUIState = CONNECTAGAINTIPS;
        OpenLoginUI(CONNECTAGAINTIPS);
    }

    //登录加载完成，进入游戏
    void LoadingComplete()
    {
        // mLoadingStart comes from OpenLoginUI(LOADING).
        LoginLoadingTime = Time.time - mLoadingStart;
        // Both coroutines start in the same frame on this object.
        StartCoroutine(enterGame());
        StartCoroutine(CheckOffLine());
    }

    //返回登录，聊天记录按参数清除
    void BackToLogin(bool isClearChatMessage)
    {
        if (isClearChatMessage)
        {
            Global.saveLastWords = null;
            Global.saveLastName = null;
        }
        // Returns to the login panel with no param.
        BackToLoginStage(LOGINPANEL, null);
    }

    void BackToSelectChar()
    {
        // 0 is the boxed mode value that LoadStatePanel casts for the character panel.
        BackToLoginStage(CHAR, 0);
    }

    void BackToLoginStage(int state, object param)
    {
        // The order matters: main-scene UI and full-screen windows close first, then the panel
        // under the old mLoginUIState, and only then is the new state stored and loaded.
        PanelOut(true);
        fullShiledMgr.Close();
        ClosePanel(mLoginUIState);
        mLoginUIState = state;
        OpenLoginUI(state, param);
    }

    //SDK 登录验证通过：走登录界面的 SDK 登录
    public void SDK_BtnClick()
    {
        if (loginPanel != null)
        {
            // Runs only once the login panel has loaded; SendMessage without options logs an error
            // if that panel has no SDKEnter_Game method.
            loginPanel.SendMessage("SDKEnter_Game");
        }
    }

    void ShowJoystic()
    {
        Joystick.SetActive(true);
    }

    void AddSkillEffect(object param)
    {
        SkillMoveEffect.SetActive(true);
    }

    void AddRotary(object param)
    {
        RotaryMoveEffect.SetActive(true);
    }

    //查看其他玩家
    void openOtherPlayerPanel(object param)
    {
        // The panel is not recorded anywhere, so each call opens another copy.
        loadAssetBundle("otherplayerpanel", delegate(object retVal, object p) { OpenPanel(retVal, p); }, param);
    }

    void loadNewPlayerTips(object retVal, object param)
    {
        // Stored under NEWPLAYERTIPS so that PanelOut's ClosePanel(NEWPLAYERTIPS) can delete it.
        mStatePanels[NEWPLAYERTIPS] = OpenPanel(retVal, param);
        JiaZai.SetActive(false);
    }

    void loadRevival(object retVal, object param)
    {
        RevivalPanel = OpenPanel(retVal, param);
        IsDie = true;
    }

    void loadPKCOUNT(object retVal, object param)
    {
        pkcounttimePanel = OpenPanel(retVal, param);
        // pkcountopenFlag marks the PK countdown as open.
        pkcountopenFlag = true;
    }

    void loadTOAST(object retVal, object param)
    {
        // Here param skips Init: it is cast to Dictionary<object, object> and passed to
        // NewToast.SetData, which reads "msg".
        toastPanel = OpenPanel(retVal, null);
        toastPanel.GetComponent<NewToast>().SetData((Dictionary<object, object>)param);
        JiaZai.SetActive(false);
    }

    void loadDiscountShopping(object retVal, object param)
    {
        discountShoppingPanel = OpenPanel(retVal, param);
    }

    void loadDungeonsPanel(object retVal, object param)
    {
        dungeonsPanel = OpenPanel(retVal, param);
    }

    void loadSmallAssistant(object retVal, object param)
    {
        smallAssistantPanel = OpenPanel(retVal, param);
    }

    void loadFriendsAdd(object retVal, object param)
    {
        OpenPanel(retVal, param);
    }

    void loadUniversalFBTip(object retVal, object param)
    {
        LoadUniversalFBTipParam tipParam = (LoadUniversalFBTipParam)param;
        GameObject tip = OpenPanel(retVal, null);
        // OpenPanel first placed the tip under Windows; after moving it under tipParam.tran, its
        // local position and scale are reset again relative to that parent.
        tip.transform.parent = tipParam.tran;
        tip.transform.localPosition = Vector3.zero;
        tip.transform.localScale = Vector3.one;
        tip.GetComponent<UniversalFBTip>().Init(tipParam.param);
    }
}
