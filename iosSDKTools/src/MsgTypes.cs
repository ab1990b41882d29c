/// <summary>
/// 界面消息的类型(uiToui 的 msgType)。1 是全屏窗口(uiMsgFunMap)，2 到 6 是 uiToui 里的
/// 字面值，这里的值都不与它们相同；代码里以字面值发的几个类型固定为那些值。
/// </summary>
public class Msgtype
{
    public enum eMsgType
    {
        /// <summary>
        /// The members after this one take consecutive values: MAIN_PANEL_OPEN is 8, MAIN_STORE 50,
        /// FULL_UPDATE 59, BACK_LIGIN 82 and OPEN_NEW_YEAR 103. A member inserted inside this run
        /// shifts every later value, including the values copied into UIMsgTypeNum,
        /// FullShieldInnerID and UIMsgReceive.MsgTypeID.
        /// </summary>
        SHOW_NEW_PLAYER_TIP = 7,
        MAIN_PANEL_OPEN,
        REP_SELL,
        SHOW_DEAD_TIP,
        REBORN,
        TEAM_STRANGER,
        TEAM_FAST,
        TEAM_FAST_INVITE,
        TEAM_FAST_REQ,
        TEAM_INVITE_SHOW,
        TEAM_REQ_SHOW,
        OPEN_VIP_GIFT,
        OPEN_RECHARGE,
        FRIENND_NUM,
        RMBMEMBER,
        NOTICE_ACT,
        CLOSE_ACT,
        NOTICE_AVA,
        CLOSE_AVA,
        NOTICE_EQUIP,
        CLOSE_EQUIP,
        NOTICE_TEAM_SMALL,
        CLOSE_TEAM_SMALL,
        NOTICE_CHANG_ITEM,
        CLOSE_CHANG_ITEM,
        NOTICE_VIP_ALERT,
        CLOSE_VIP_ALERT,
        NOTICE_HDTS,
        CLOSE_HDTS,
        CLOSE_ZHUANSHENSUCESS,
        OPEN_HOTACT,
        OPEN_SEVEN_DAY,
        OPEN_SEVEN_DAY_RECHARGE,
        OPEN_SIGN_IN,
        OPEN_GIFT,
        OPEN_GROWTH_FUND,
        OPEN_FIRST_RECHARGE_GIFT,
        MAIN_PANEL_CLOSE,
        MAIN_SET_OPEN,
        MAIN_JOYSTICK_SHOW,
        SKILLS_MOVE_EFFECT_START,
        ROTARY_MOVE_EFFECT_START,
        ROTARY_CD_START,
        MAIN_STORE,
        NETWORK_RSP_STORE_INFO,
        MAIN_STORE_EXIT,
        MAIN_CHAT,
        SNS_INTO_OTHER,
        REPUTESHOP_VIEW,
        TASK_TABLK_OPEN,
        TASK_TABLK_CLOSE,
        TASK_SHOW_DIALOGUE,
        /// <summary>
        /// 59 is also used as a direction: UIDeal_FULLSHIELD treats msgDirection 59 as an update,
        /// and Awake registers the update handler under type 59 as well.
        /// </summary>
        FULL_UPDATE,
        TASK_HIDE_DIALOGUE,
        REFRESH_TASKBARS,
        TASK_REFRESH_UI,
        TASK_DIALOGUE_UPDATE,
        OPEN_LAST_BG,
        CLOSE_LAST_BG,
        OPEN_NEWLOGIN,
        CLOSE_NEWLOGIN,
        CLOSE_AIFENGLOGIN,
        OPEN_CHAR_CREATE,
        CLOSE_CHAR_CREATE,
        OPEN_CHAR_SELECT,
        CLOSE_CHAR_SELECT,
        OPEN_SELECTAREA,
        CLOSE_SELECTAREA,
        START_INSTANTIATE,
        ENTER_MAP,
        SHOCK,
        TRANSFER,
        TRANSFER_INTERFACE,
        LEVEL_UP,
        OPEN_FBCOUNTTIME,
        BACK_LIGIN,
        BACK_LIGIN_SELECT_CHAR,
        CLOSE_ALLKNOW,
        CLOSE_NO_NETWORK,
        CONNET_AGAIN,
        SHOW_CONNET_AGAIN,
        CLOSE_CONNET_AGAIN,
        HIDE_CFM_NOTICE,
        OPEN_PKCOUNTTIME,
        CLOSE_PKCOUNTTIME,
        SET_RANGE_TARGET,
        NEW_FUNCTION,
        PRE_NOTICE,
        OPEN_DISCOUNT_SHOPPING,
        CLOSE_DISCOUNT_SHOPPING,
        OPEN_DUNGEONS_TIME,
        CLOSE_DUNGEONS_TIME,
        OPEN_DRAW,
        OPEN_ASSISTANT,
        CLOSE_ASSISTANT,
        OPEN_BFTZ,
        OPEN_NEW_YEAR,
        /// <summary>
        /// These explicit values sit well above the consecutive run that ends at 103, so they
        /// cannot collide with it while the run stays below 3074.
        /// </summary>
        SHOW_CFM_NOTICE = 3074,     //Global.Alert 发的提示文字
        OPEN_LODING = 0x1401,       //点开始后显示连接中
        CLOSE_LODING = 0x1411,      //连接结束/失败
        NO_NETWORK = 0x2000,        //连接失败、没有网络
    }
}

/// <summary>
/// LoginController 发的界面消息，与 Msgtype.eMsgType 中同义的成员相等
/// </summary>
public enum UIMsgTypeNum
{
    /// <summary>
    /// Each member is cast from Msgtype.eMsgType, so renumbering Msgtype changes these values along
    /// with it.
    /// </summary>
    CloseConInfo = (int)Msgtype.eMsgType.CLOSE_LODING,
    CloseSelectServer = (int)Msgtype.eMsgType.CLOSE_SELECTAREA,
    OpenSelectServerPanel = (int)Msgtype.eMsgType.OPEN_SELECTAREA,
    ShowNotNetHintPanel = (int)Msgtype.eMsgType.NO_NETWORK,
}

/// <summary>
/// 全屏窗口消息的方向：SHOW_OUT_START 先收起当前界面再打开，0 只打开(不收起)，SHOW_OUT_CLOSE 关闭
/// </summary>
public class base_enum
{
    public enum _eUIDirectionType
    {
        /// <summary>
        /// Only 1 and 2 are named; 0, the direction the two-argument Msgparam constructor leaves,
        /// means open without collapsing.
        /// </summary>
        SHOW_OUT_START = 2,
        SHOW_OUT_CLOSE = 1,
    }
}

/// <summary>
/// 全屏窗口的内部消息：更新已打开的窗口(UIDeal_UPDATE_SHORTCUTBAR)
/// </summary>
public enum FullShieldInnerID
{
    /// <summary>
    /// Keeps the update direction and the update message type equal to FULL_UPDATE, which is 59.
    /// </summary>
    eFsUpdate = (int)Msgtype.eMsgType.FULL_UPDATE,
}

public class LocalInfoRecv
{
    public enum _windowList
    {
        /// <summary>
        /// This is a literal, not a derived value; UIMsgReceive.MsgTypeID.eFullShield is also the
        /// literal 1, so the two must change together.
        /// </summary>
        FullShield = 1,     //全屏窗口，同 UIMsgReceive.MsgTypeID.eFullShield
    }
}

/// <summary>
/// 服务器界面回复的消息号(windowid/talkid/msg 字典)
/// </summary>
public enum ProtoMsgId
{
    /// <summary>
    /// Same number as EventKey.SysNotifyCallBack, because both are taken from
    /// InterClientEvent.NOTIFY_UI_REPLY.
    /// </summary>
    enCmdUIReq = InterMsg.InterClientEvent.NOTIFY_UI_REPLY,
}

/// <summary>
/// MsgDispatch 的消息号
/// </summary>
public static class EventKey
{
    public const int SysNotifyCallBack = InterMsg.InterClientEvent.NOTIFY_UI_REPLY;   //服务器界面回复
    /// <summary>
    /// UIMsgReceive.OnEnable subscribes processActivityLevelChange to this key and ShowMainPower to
    /// MainPowerChange.
    /// </summary>
    public const int ActivityLevelChange = 20101;   //活力或体力改变，参数 Dictionary<string, object>
    public const int MainPowerChange = 20102;       //战力改变，参数 Dictionary<object, object>(oldAllce/newAllce)
}

/// <summary>
/// 服务器界面回复的窗口号(windowid)
/// </summary>
public enum InterWindowsID
{
    /// <summary>
    /// Each value is the member's position counting from 1 (MedalWindow is 9, FaBao 40,
    /// KillMeWindow 50), so the order itself carries the numbers and new members belong at the end.
    /// </summary>
    ItemGetWindow = 1,
    ToastTalkWindow,
    NPC,
    ShopWindow,
    EquipLevUp,
    ActivityWindow,
    WingWindow,
    HorseWindow,
    MedalWindow,
    SeventSignIn,
    LvlReward,
    PetLayer,
    ArenaWindow,
    BuLingWindow,
    StrengthenWindow,
    Quest_WorldBoss,
    Quest_BuddhistKingdom,
    GroupWindow,
    ActivityNotice,
    GrowthFund,
    VIP,
    FirstPurchase,
    AccPurchase,
    Market,
    Activitys,
    OfflineWindow,
    MessageList,
    DailySignIn,
    Forgelist,
    ArmorWindow,
    SevenRecharge,
    ForgeWindow,
    Gemstone,
    Strengthen,
    StrengthenForm,
    MountBuLingWindow,
    Treasure,
    BossData,
    OnlineReward,
    FaBao,
    DisMap,
    XiLian,
    Socialize,
    DiscountShopping,
    FunctionLevel,
    FastBuy,
    ShopChongzhiBYFS,
    DiscountShow,
    AccessWindow,
    KillMeWindow,
}

/// <summary>
/// uiMsgFunMap 中处理一种界面消息的对象
/// </summary>
public interface IMsgDeal
{
    /// <summary>
    /// Receives the whole message, so a handler can read the direction and param as well as the
    /// type; UIDeal_FULLSHIELD shows that one handler can pass a message on to another.
    /// </summary>
    void Deal(InterSource.Msgparam msg);
}
