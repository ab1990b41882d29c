/*
 * Static state shared across the client: account and server choice, connection state, the hero on
 * the map, camera zoom, task and auto-fight switches, and activity points. Being static, these
 * values survive scene loads until code resets them.
 */
using InterMsg;

/// <summary>
/// 登录与地图显示的全局状态
/// </summary>
public class DisplayMap
{
    public static string mLoginName;        //登录帐号
    public static string mPassword;         //帐号密码
    public static string mServerId;         //服务器ID
    public static string mServerName;       //服务器名称
    public static string mGameArea;         //游戏区域
    public static int mConnectState;        //连接状态(见 AutoConnectState)

    public static MapGhost mTarget;         //地图上的主角，未进入地图时为空
    public static float ChangeCameraParam = 1f; //进入游戏时镜头缩放的目标大小
    public static bool ChangeCameraSize;    //镜头缩放中
    public static bool mShowXunzhang;       //关闭对话框时一起关闭聊天物品展示

    public static bool mIsDoTask;           //主线任务自动进行
    public static bool mIsDoingTask;        //正在做任务
    public static bool mIsCrossAuto;        //跨图自动寻路
    public static int mAutoFightState;      //自动战斗状态，0 = 关闭
    public static int mAllActivityLevelPoint;   //当前活跃度
    public static int mMaxActivityLevelPoint;   //活跃度上限

    /// <summary>
    /// 地图上显示角色的名字
    /// </summary>
    public static void SetGhostName(InterGhost ghost, MapGhost target)
    {
        // Copies the ghost's name into the target's name label; a null argument throws.
        target.mNameLabel.text = ghost.mName;
    }
}
