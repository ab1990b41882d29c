/*
 * Opens one full-screen window at a time, chosen by menu name from a JSON menu file, and routes
 * update calls to it. The two handlers pass a message's parameter to Show, Close or UpdateUI. Show
 * looks the menu up, records the request in mLoadingMsg and starts an asset-bundle load whose
 * callback, WindowLoaded, gets the same message back. WindowLoaded builds the window only if that
 * message is still the pending one. mWindow and mWindowMsg are set and cleared together, and
 * mScale carries the last scale to windows loaded later.
 */
using UnityEngine;
using InterSource;
using InterMsg;

public class FullShieldOption
{
    /// <summary>
    /// When option is null, Show reads MENU_FILE instead of this name.
    /// </summary>
    public string jsonFileName;
    //是否挖空。
    public bool hasShiled = true;

    //如果没有挖空，改变缩放
    public float scale = 1f;

    //是不是从mainList中调用的
    public bool showMainList = false;
}

public class FullShieldWindowMsg
{
    public string menu;
    public string submenu;
    public object param;
    public Msgparam messageRollBack;
    public FullShieldOption option;
    public FullShieldWindowMsg() { }

    /// <summary>
    /// Without a file name, option stays null.
    /// </summary>
    public FullShieldWindowMsg(string menu,string submenu,object param)
    {
        this.menu = menu;
        this.submenu = submenu;
        this.param = param;
    }

    public FullShieldWindowMsg(string menu, string submenu, object param,string fileName)
    {
        this.menu = menu;
        this.submenu = submenu;
        this.param = param;
        // The other option fields keep their defaults; Show reads only jsonFileName.
        this.option = new FullShieldOption();
        this.option.jsonFileName = fileName;
    }
}

public class UIDeal_SHORTCUTBAR : IMsgDeal
{
    public void Deal(InterSource.Msgparam msg)
    {
        // A direction of 0 opens the overlay with the message parameter, and any other value
        // closes it. The parameter must be a FullShieldWindowMsg, or the cast throws.
        if (msg.msgDirection == 0)
        {
            Global.uiMsgReceive.fullShiledMgr.Show((FullShieldWindowMsg)msg.param);
        }
        else
        {
            Global.uiMsgReceive.fullShiledMgr.Close();
        }
    }
}

public class FullShieldUpdateMsg
{
    public string menu;
    public string submenu;
    public string method;
    public object param;
    /// <summary>
    /// This field is private and never assigned here, so it stays null.
    /// </summary>
    FullShieldOption option;

    public FullShieldUpdateMsg(string menu, string submenu, string method,object param)
    {
        this.menu = menu;
        this.submenu = submenu;
        this.method = method;
        this.param = param;
    }
}

public class UIDeal_UPDATE_SHORTCUTBAR : IMsgDeal
{
    public void Deal(InterSource.Msgparam msg)
    {
        // The message parameter must be a FullShieldUpdateMsg, or the cast throws.
        Global.uiMsgReceive.fullShiledMgr.UpdateUI((FullShieldUpdateMsg)msg.param);
    }
}

/// <summary>
/// 全屏窗口：按菜单名在菜单文件(AfMenuItem 列表)里找到窗口的资源包(Path)，加载后放在本对象下。
/// 同一时间只开一个窗口。
/// </summary>
public class FullShiledMgr : MonoBehaviour
{
    //消息没有指定菜单文件时用的文件
    public const string MENU_FILE = "menu_others";

    GameObject mWindow;                 //打开的窗口
    FullShieldWindowMsg mWindowMsg;     //打开它的消息
    FullShieldWindowMsg mLoadingMsg;    //正在加载的窗口
    /// <summary>
    /// Kept while no window is open, so SetScaleSize called before a load finishes still applies to
    /// the new window.
    /// </summary>
    float mScale = 1f;

    public void Show(FullShieldWindowMsg msg)
    {
        // Closing first clears mLoadingMsg, so any load still pending from an earlier Show is
        // ignored when it finishes. It also means a failed lookup below leaves no window open.
        Close();
        AfMenuItem item = FindMenu(ReadMenu(msg.option != null ? msg.option.jsonFileName : MENU_FILE), msg.menu);
        if (item == null)
        {
            Debug.LogError("菜单里没有窗口: " + msg.menu);
            return;
        }
        mLoadingMsg = msg;
        // The message object itself is the token that WindowLoaded compares by reference.
        Global.uiMsgReceive.loadAssetBundle(item.Path, WindowLoaded, msg);
    }

    void WindowLoaded(object retVal, object param)
    {
        // 加载期间窗口已关闭或换成了别的窗口，这次加载作废
        if (param != mLoadingMsg)
        {
            return;
        }
        mLoadingMsg = null;
        mWindowMsg = (FullShieldWindowMsg)param;
        mWindow = (GameObject)Instantiate(retVal as Object);
        mWindow.transform.parent = transform;
        mWindow.transform.localPosition = Vector3.zero;
        mWindow.transform.localScale = new Vector3(mScale, mScale, 1);
        // 窗口的参数交给窗口的 Init
        if (mWindowMsg.param != null)
        {
            // DontRequireReceiver lets windows without an Init method open without an error.
            mWindow.SendMessage("Init", mWindowMsg.param, SendMessageOptions.DontRequireReceiver);
        }
    }

    public void Close()
    {
        mLoadingMsg = null;
        if (mWindow != null)
        {
            Destroy(mWindow);
        }
        mWindow = null;
        mWindowMsg = null;
    }

    public bool isOpen(string menu)
    {
        // Checking mWindow first keeps mWindowMsg from being read while it is null.
        return mWindow != null && mWindowMsg.menu == menu;
    }

    /// <summary>
    /// 在打开的窗口上调用 msg.method；有子菜单名时调用窗口下同名的子对象。窗口没开时丢弃。
    /// </summary>
    public void UpdateUI(FullShieldUpdateMsg msg)
    {
        if (!isOpen(msg.menu))
        {
            return;
        }
        GameObject target = mWindow;
        if (!string.IsNullOrEmpty(msg.submenu))
        {
            // A name with '/' is treated as a path below the window.
            Transform sub = mWindow.transform.Find(msg.submenu);
            if (sub == null)
            {
                return;
            }
            target = sub.gameObject;
        }
        // Without DontRequireReceiver, Unity logs an error if the target has no such method.
        target.SendMessage(msg.method, msg.param);
    }

    //镜头缩放后窗口跟着缩放
    public void SetScaleSize(float size)
    {
        mScale = size;
        if (mWindow != null)
        {
            mWindow.transform.localScale = new Vector3(size, size, 1);
        }
    }

    static AfMenuItem[] ReadMenu(string file)
    {
        byte[] bytes = GetHotUpdateAssets.GetBytes(file);
        // A missing file gives null, which FindMenu turns into a null item and Show logs.
        return bytes == null ? null : JsonMapper.ToObject<AfMenuItem[]>(System.Text.Encoding.UTF8.GetString(bytes));
    }

    //菜单名可以在任一层子菜单里
    static AfMenuItem FindMenu(AfMenuItem[] items, string name)
    {
        if (items == null)
        {
            return null;
        }
        // Depth-first search that tests each item before its submenus, so with duplicate names the
        // first one in file order wins. For example, with A whose submenu holds B, followed by a
        // top-level B, the nested B is returned.
        foreach (AfMenuItem item in items)
        {
            if (item.Name == name)
            {
                return item;
            }
            AfMenuItem sub = FindMenu(item.SubMenus, name);
            if (sub != null)
            {
                return sub;
            }
        }
        return null;
    }
}
