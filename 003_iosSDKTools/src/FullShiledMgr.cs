using UnityEngine;
using InterSource;
using InterMsg;

public class FullShieldOption
{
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

    public FullShieldWindowMsg(string menu, string submeun, object param,string fileName)
    {
        this.menu = menu;
        this.submenu = submeun;
        this.param = param;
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
