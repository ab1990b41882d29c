/*
 * Handles server window messages for the UI receiver. NpcTalkWindow reads a boxed int "windowid"
 * from the message dictionary, and usually a "talkid" and a "msg" payload, then routes the data
 * onward. Most cases forward it to a full-screen menu through fullShiledMgr.UpdateUI or uiToui.
 * Others load an asset bundle the first time a panel is needed and reuse the cached component
 * afterwards. CheckFunVer and SetFunVer keep the FunctionLevel table in step with a versioned
 * "version#code_level;..." string stored in PlayerPrefs. The remaining methods recompute the VIP
 * countdown, react to disconnects, apply activity-point changes and play the combat-power change
 * animation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using InterMsg;
using UnityEngine;
using ZalvaNo;


public partial class UIMsgReceive : MonoBehaviour
{
    /// <summary>
    /// Dispatches one server window message. msg.param must be a Dictionary&lt;object, object&gt;
    /// holding "windowid" as a boxed int; most branches also unbox "talkid" as int and read "msg".
    /// A missing key throws KeyNotFoundException, and a value boxed as any type other than int
    /// throws InvalidCastException. Window ids with no case, and talkids a branch does not list,
    /// fall through with no effect.
    /// </summary>
    void NpcTalkWindow(InterSource.Msgparam msg)
    {
        Dictionary<object, object> windowparam = (Dictionary<object, object>)msg.param;
        switch ((int)windowparam["windowid"])
        {
            // The dictionary is forwarded unchanged under the package-window message type, so the
            // receiver reads the same keys.
            case (int)InterWindowsID.ItemGetWindow:
                InterSource.Msgparam packageMsg = new InterSource.Msgparam();
                packageMsg.msgType = MsgTypeID.ePackageWindow;
                packageMsg.param = msg.param;
                uiToui(packageMsg);
                break;
            case (int)InterWindowsID.ToastTalkWindow://弹出提示框
                // The first toast loads the "toastpanel" bundle asynchronously and hands msg.param
                // to loadTOAST, so the first data reaches the panel through that callback. Panels
                // are hidden and the loading indicator is shown before the load starts. After
                // that, later toasts go straight to the existing NewToast through SetData.
                if (toastPanel == null)
                {
                    PanelOut(true);
                    JiaZai.SetActive(true);
                    SecPanel = true;
                    loadAssetBundle("toastpanel", loadTOAST, msg.param);
                }
                else
                {
                    NewToast toast = toastPanel.GetComponent<NewToast>();
                    toast.SetData(windowparam);
                }
                break;
            case (int)InterWindowsID.NPC://npc
                // Only talkid 1 acts. Talkids 3 and 4 have empty cases, and any other value does
                // nothing.
                switch ((int)windowparam["talkid"])
                {
                    case 1:
                        DisplayMap.SetGhostName(Global.mInterClient.mMainCharacter, DisplayMap.mTarget);
                        break;
                    case 3:
                        break;
                    case 4:
                        break;
                }
                break;
            case (int)InterWindowsID.ShopWindow:
                InterSource.Msgparam shopparam = new InterSource.Msgparam();
                shopparam.msgType = MsgTypeID.eShopWindow;
                shopparam.param = msg.param;
                uiToui(shopparam);
                break;
            case (int)InterWindowsID.EquipLevUp:
                break;
            case (int)InterWindowsID.ActivityWindow:
                // ConstructFullSieldUpdateMsg takes the method name first and the menu second. It
                // passes the whole dictionary, not only "msg", and SendMessageToMenu posts it as
                // an eFsUpdate message.
                FullShieldUpdateMsg activitymsg = ConstructFullSieldUpdateMsg("ParseWindowsParam", "活跃度", string.Empty, windowparam);
                SendMessageToMenu(activitymsg);
                break;
            case (int)InterWindowsID.WingWindow:
                FullShieldUpdateMsg msgWing = ConstructFullSieldUpdateMsg("SetData", "翅膀", string.Empty, windowparam);
                SendMessageToMenu(msgWing);
                break;
            case (int)InterWindowsID.HorseWindow:
                break;
            case (int)InterWindowsID.MedalWindow:
                // When no medal component exists, the update is dropped. RefreshData receives the
                // talkid and "msg" cast to string.
                if (mMedal != null)
                    mMedal.RefreshData((int)windowparam["talkid"], (string)windowparam["msg"]);
                break;
            case (int)InterWindowsID.SeventSignIn:
                switch ((int)windowparam["talkid"])
                {
                    case 0:
                        // FullShieldUpdateMsg is built as (menu, submenu, operation, payload).
                        // Here the payload is only the "msg" value, and the talkid chooses the
                        // operation: 0 for "SetData", 1 for "ButtonSet".
                        fullShiledMgr.UpdateUI(new FullShieldUpdateMsg("七日豪礼", string.Empty, "SetData", windowparam["msg"]));
                        break;
                    case 1:
                        fullShiledMgr.UpdateUI(new FullShieldUpdateMsg("七日豪礼", string.Empty, "ButtonSet", windowparam["msg"]));
                        break;
                }
                break;
            case (int)InterWindowsID.LvlReward://等级奖励
                switch ((int)windowparam["talkid"])
                {
                    case 0:
                        fullShiledMgr.UpdateUI(new FullShieldUpdateMsg("等级礼包", string.Empty, "SetData", windowparam["msg"]));
                        break;
                    case 1:
                        fullShiledMgr.UpdateUI(new FullShieldUpdateMsg("等级礼包", string.Empty, "ButtonSet", windowparam["msg"]));
                        break;
                }
                break;
            // These window ids have cases that only break, so the message is accepted and nothing
            // happens.
            case (int)InterWindowsID.PetLayer:
                {
                    break;
                }
            case (int)InterWindowsID.ArenaWindow:
                {
                    break;
                }
            case (int)InterWindowsID.BuLingWindow:
                {
                    break;
                }
            case (int)InterWindowsID.StrengthenWindow:
                {
                    break;
                }
            case (int)InterWindowsID.Quest_WorldBoss:
                {
                    break;
                }
            case (int)InterWindowsID.Quest_BuddhistKingdom:
                {
                    break;
                }
            case (int)InterWindowsID.GroupWindow:
                {
                    break;
                }
            case (int)InterWindowsID.ActivityNotice:
                {
                    break;
                }
            case (int)InterWindowsID.GrowthFund:
                switch ((int)windowparam["talkid"])
                {
                    case 0:
                        // The talkid chooses the operation name sent to the 成长基金 menu: 0 sends
                        // "SetDate" and 1 sends "BuyDown".
                        fullShiledMgr.UpdateUI(new FullShieldUpdateMsg("成长基金", string.Empty, "SetDate", windowparam["msg"]));
                        break;
                    case 1:
                        fullShiledMgr.UpdateUI(new FullShieldUpdateMsg("成长基金", string.Empty, "BuyDown", windowparam["msg"]));
                        break;
                }
                break;
            case (int)InterWindowsID.VIP:
                {
                    break;
                }
            case (int)InterWindowsID.FirstPurchase:
                switch ((int)windowparam["talkid"])
                {
                    case 0:
                        // Only talkid 0 is handled; it sends "Init" with the payload.
                        fullShiledMgr.UpdateUI(new FullShieldUpdateMsg("首充礼包", string.Empty, "Init", windowparam["msg"]));
                        break;
                }
                break;
            case (int)InterWindowsID.AccPurchase:
                switch ((int)windowparam["talkid"])
                {
                    case 0:
                        fullShiledMgr.UpdateUI(new FullShieldUpdateMsg("累充豪礼", string.Empty, "SetData", windowparam["msg"]));
                        break;
                    case 1:
                        fullShiledMgr.UpdateUI(new FullShieldUpdateMsg("累充豪礼", string.Empty, "ButtonSet", windowparam["msg"]));
                        break;
                }
                break;
            case (int)InterWindowsID.Market:
                {
                    break;
                }
            case (int)InterWindowsID.Activitys:
                switch ((int)windowparam["talkid"])
                {
                    case 0:
                        // Talkid 0 opens the window and updates it in one eFsWindowAndUpdate
                        // message. Talkid 1 only updates it with "Init". Both wrap the whole
                        // Msgparam, not the "msg" value, and both pass null as the submenu.
                        FullShieldWindowMsg limitwindowMsg = new FullShieldWindowMsg("限时活动", null, msg);
                        InterSource.Msgparam limitparam = new InterSource.Msgparam(MsgTypeID.eFullShield, MsgTypeID.eFsWindowAndUpdate, limitwindowMsg);
                        uiToui(limitparam);
                        break;
                    case 1:
                        FullShieldUpdateMsg limitmsg = new FullShieldUpdateMsg("限时活动", null, "Init", msg);
                        InterSource.Msgparam limitUpdateParam = new InterSource.Msgparam(MsgTypeID.eFullShield, MsgTypeID.eFsUpdate, limitmsg);
                        uiToui(limitUpdateParam);
                        break;
                }
                break;
            case (int)InterWindowsID.OfflineWindow:
                switch ((int)windowparam["talkid"])
                {
                    case 1:
                        FullShieldUpdateMsg syncOfflineMsg = new FullShieldUpdateMsg("离线经验", null, "Init2", msg);
                        InterSource.Msgparam syncparam = new InterSource.Msgparam(MsgTypeID.eFullShield, MsgTypeID.eFsUpdate, syncOfflineMsg);
                        // Unity's SendMessage calls a method named "uiToui" on the components of
                        // Global.mUIReceive's GameObject, so the update arrives by name rather
                        // than through a direct call.
                        Global.mUIReceive.SendMessage("uiToui", syncparam);
                        break;
                    case 2:
                        // Splitting on '?' drops empty entries, so an empty message leaves cut
                        // empty and cut[0] throws IndexOutOfRangeException. A leading "1" resets
                        // LittleMap.OffDeadTime to 0; the next talkid 3 then recalculates the
                        // deadline.
                        string[] cut = ((string)windowparam["msg"]).Split(new char[] { '?' }, StringSplitOptions.RemoveEmptyEntries);
                        if (cut[0] == "1")
                        {
                            LittleMap.OffDeadTime = 0;
                            littleMap.SetActivityParam();
                        }
                        break;
                    case 3:
                        // The payload is read as "exp#time;...?..." and only the first ';' entry
                        // of the first '?' segment is used. For example, "500#3600;x?y" gives exp
                        // 500 and time 3600. A missing '#' part makes cut22[1] throw, and
                        // non-numeric text makes int.Parse throw FormatException.
                        string[] cut3 = ((string)windowparam["msg"]).Split(new char[] { '?' }, StringSplitOptions.RemoveEmptyEntries);
                        string[] cut21 = cut3[0].Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                        string[] cut22 = cut21[0].Split(new char[] { '#' }, StringSplitOptions.RemoveEmptyEntries);
                        int exp = int.Parse(cut22[0]);
                        int time = int.Parse(cut22[1]);
                        // An OffDeadTime of 0 means no deadline is stored yet. The deadline then
                        // becomes time minus the character's mLoadtime; for example, 3600 - 100
                        // stores 3500. Once it is non-zero, later messages reuse the stored value
                        // until talkid 2 resets it.
                        if (LittleMap.OffDeadTime == 0)
                        {
                            time = time - Global.mInterClient.mMainCharacter.mLoadtime;
                            LittleMap.OffDeadTime = time;
                        }
                        else
                        {
                            time = LittleMap.OffDeadTime;
                        }
                        // The offline window is opened with a null payload, so it gets only the
                        // open-and-update signal.
                        FullShieldWindowMsg offlinewindowMsg = new FullShieldWindowMsg("离线经验", null, null);
                        InterSource.Msgparam offlineparam = new InterSource.Msgparam(MsgTypeID.eFullShield, MsgTypeID.eFsWindowAndUpdate, offlinewindowMsg);
                        uiToui(offlineparam);
                        break;
                    case 4:
                        // Talkid 4 sends "Clear" with no payload, through the same by-name
                        // SendMessage route as talkid 1.
                        FullShieldUpdateMsg offlinemsg = new FullShieldUpdateMsg("离线经验", null, "Clear", null);
                        InterSource.Msgparam param = new InterSource.Msgparam(MsgTypeID.eFullShield, MsgTypeID.eFsUpdate, offlinemsg);
                        Global.mUIReceive.SendMessage("uiToui", param);
                        break;
                }
                break;
            case (int)InterWindowsID.MessageList:
                {
                    break;
                }
            case (int)InterWindowsID.DailySignIn:
                switch ((int)windowparam["talkid"])
                {
                    case 0:
                        // Talkid 1 sends "ButtonState", unlike the "ButtonSet" used by the other
                        // sign-in and reward menus.
                        fullShiledMgr.UpdateUI(new FullShieldUpdateMsg("每日签到", string.Empty, "SetData", windowparam["msg"]));
                        break;
                    case 1:
                        fullShiledMgr.UpdateUI(new FullShieldUpdateMsg("每日签到", string.Empty, "ButtonState", windowparam["msg"]));
                        break;
                }
                break;
            case (int)InterWindowsID.Forgelist://鍛造存储
                {
                    break;
                }
            case (int)InterWindowsID.ArmorWindow:
                // Like the wing case, this passes the whole dictionary to the 坐骑 menu with
                // "SetData".
                FullShieldUpdateMsg msgArmor = ConstructFullSieldUpdateMsg("SetData", "坐骑", string.Empty, windowparam);
                SendMessageToMenu(msgArmor);
                break;
            case (int)InterWindowsID.SevenRecharge:
                switch ((int)windowparam["talkid"])
                {
                    case 0:
                        fullShiledMgr.UpdateUI(new FullShieldUpdateMsg("七日充值", string.Empty, "SetData", windowparam["msg"]));
                        break;
                    case 1:
                        fullShiledMgr.UpdateUI(new FullShieldUpdateMsg("七日充值", string.Empty, "ButtonSet", windowparam["msg"]));
                        break;
                }
                break;
            case (int)InterWindowsID.ForgeWindow:
                switch ((int)windowparam["talkid"])
                {
                    case 0://初始化
                        // Talkid 0 sends the same payload with "AllLuckInit" to two submenus of
                        // 锻造, 宝石合成 first and 装备强化 second.
                        fullShiledMgr.UpdateUI(new FullShieldUpdateMsg("锻造", "宝石合成", "AllLuckInit", windowparam["msg"]));
                        fullShiledMgr.UpdateUI(new FullShieldUpdateMsg("锻造", "装备强化", "AllLuckInit", windowparam["msg"]));
                        break;
                    case 1://宝石合成
                        fullShiledMgr.UpdateUI(new FullShieldUpdateMsg("锻造", "宝石合成", "HeChengResult", windowparam["msg"]));
                        break;
                }
                break;
            case (int)InterWindowsID.Gemstone:
                switch ((int)windowparam["talkid"])
                {
                    case 1:     //宝石镶嵌
                        // Both talkids target the 宝石镶嵌 submenu: 1 reports a successful inlay and 2
                        // a successful removal.
                        fullShiledMgr.UpdateUI(new FullShieldUpdateMsg("锻造", "宝石镶嵌", "InlaySuccess", windowparam["msg"]));
                        break;
                    case 2:     //宝石拆除
                        fullShiledMgr.UpdateUI(new FullShieldUpdateMsg("锻造", "宝石镶嵌", "DigoutSuccess", windowparam["msg"]));
                        break;
                }
                break;
            case (int)InterWindowsID.Strengthen:
                switch ((int)windowparam["talkid"])
                {
                    case 0://装备强化
                        // Talkid 10 sets the values before strengthening, 0 the values after, 1
                        // the result, and 2 the stone initialization. All go to the same 装备强化
                        // submenu.
                        fullShiledMgr.UpdateUI(new FullShieldUpdateMsg("锻造", "装备强化", "SetAfterParam", windowparam["msg"]));
                        break;
                    case 1:
                        fullShiledMgr.UpdateUI(new FullShieldUpdateMsg("锻造", "装备强化", "QHResult", windowparam["msg"]));
                        break;
                    case 2://装备强化
                        fullShiledMgr.UpdateUI(new FullShieldUpdateMsg("锻造", "装备强化", "AllStoneInit", windowparam["msg"]));
                        break;
                    case 10://装备强化
                        fullShiledMgr.UpdateUI(new FullShieldUpdateMsg("锻造", "装备强化", "SetBeforeParam", windowparam["msg"]));
                        break;
                }
                break;
            case (int)InterWindowsID.StrengthenForm:
                switch ((int)windowparam["talkid"])
                {
                    case 0://装备进阶
                        fullShiledMgr.UpdateUI(new FullShieldUpdateMsg("锻造", "装备进阶", "Success", windowparam["msg"]));
                        break;
                    // Talkid 1 has no action.
                    case 1:

                        break;
                    case 100://装备进阶
                        fullShiledMgr.UpdateUI(new FullShieldUpdateMsg("锻造", "装备进阶", "CreatPreViewItem", windowparam["msg"]));
                        break;
                    case 200://神器精炼
                        fullShiledMgr.UpdateUI(new FullShieldUpdateMsg("神器精炼", string.Empty, "JLResult", windowparam["msg"]));
                        break;
                    // Talkids 201 and 202 share one body, so both send "CreatPreViewItem" to 神器精炼.
                    // Talkid 200 sends "JLResult" instead.
                    case 201://神器精炼
                    case 202://神器精炼
                        fullShiledMgr.UpdateUI(new FullShieldUpdateMsg("神器精炼", string.Empty, "CreatPreViewItem", windowparam["msg"]));
                        break;
                }
                break;
            case (int)InterWindowsID.MountBuLingWindow://坐骑补灵系统
                {
                    break;
                }
            case (int)InterWindowsID.Treasure:
                switch ((int)windowparam["talkid"])
                {
                    case 0:
                        fullShiledMgr.UpdateUI(new FullShieldUpdateMsg("宝藏", string.Empty, "EquipDate", windowparam["msg"]));
                        break;
                    case 1:
                        fullShiledMgr.UpdateUI(new FullShieldUpdateMsg("宝藏", string.Empty, "GemDate", windowparam["msg"]));
                        break;
                    case 2:
                        fullShiledMgr.UpdateUI(new FullShieldUpdateMsg("宝藏", string.Empty, "Result", windowparam["msg"]));
                        break;
                    case 3:
                        fullShiledMgr.UpdateUI(new FullShieldUpdateMsg("宝藏", string.Empty, "ShowCycleTips", windowparam["msg"]));
                        break;
                    case 4:
                        // Talkids 4 and 5 send a null payload; the operation name alone is the
                        // signal.
                        fullShiledMgr.UpdateUI(new FullShieldUpdateMsg("宝藏", string.Empty, "FreshDepot", null));
                        break;
                    case 5:
                        fullShiledMgr.UpdateUI(new FullShieldUpdateMsg("宝藏", string.Empty, "Sure_Click", null));
                        break;
                }
                break;
            case (int)InterWindowsID.BossData:
                switch ((int)windowparam["talkid"])
                {
                    case 0:
                        fullShiledMgr.UpdateUI(new FullShieldUpdateMsg("BOSS", string.Empty, "LoadBossUpdateTime", windowparam["msg"]));
                        break;
                    default:
                        // Any talkid other than 0 builds the payload "talkid_prefix" from the
                        // talkid and the text before the first ':'. For example, talkid 7 with msg
                        // "12:30" gives "7_12". "msg" must be a string here or the cast throws.
                        fullShiledMgr.UpdateUI(new FullShieldUpdateMsg("BOSS", string.Empty, "SetBossUpdateTime", ((int)windowparam["talkid"]).ToString() + "_" + ((string)windowparam["msg"]).Split(':')[0]));
                        break;
                }
                break;
            case (int)InterWindowsID.OnlineReward:
                switch ((int)windowparam["talkid"])
                {
                    case 0:
                        fullShiledMgr.UpdateUI(new FullShieldUpdateMsg("在线奖励", string.Empty, "SetData", windowparam["msg"]));
                        break;
                    case 1:
                        fullShiledMgr.UpdateUI(new FullShieldUpdateMsg("在线奖励", string.Empty, "ButtonSet", windowparam["msg"]));
                        break;
                }
                break;
            case (int)InterWindowsID.FaBao://法宝
                // Without a FaBao component, every FaBao talkid is dropped. Each handled talkid
                // passes the "msg" string to its own method.
                if (mFaBao != null)
                {
                    switch ((int)windowparam["talkid"])
                    {
                        case 0://法宝
                            mFaBao.FaBaoInit((string)windowparam["msg"]);
                            break;
                        case 1://法宝
                            mFaBao.TipsData((string)windowparam["msg"]);
                            break;
                        case 2://法宝
                            mFaBao.TimeChange((string)windowparam["msg"]);
                            break;
                        case 10://法宝
                            mFaBao.CritData((string)windowparam["msg"]);
                            break;
                    }
                }
                break;
            case (int)InterWindowsID.DisMap:
                switch ((int)windowparam["talkid"])
                {
                    case 0:
                        // Talkid 0 hides panels and closes the main full-shield menu. It then
                        // stops the target's movement, clears the auto-task and auto-fight state
                        // and enables pickup, all before the statistics panel is shown.
                        PanelOut(true);
                        InterSource.Msgparam closemain = new InterSource.Msgparam(MsgTypeID.eFullShield, MsgTypeID.eFsCloseMain, null);
                        uiToui(closemain);
                        if (DisplayMap.mTarget != null) { DisplayMap.mTarget.StopMove(); }
                        DisplayMap.mIsDoTask = false;//is main do task
                        DisplayMap.mIsDoingTask = false;//is do task now
                        DisplayMap.mIsCrossAuto = false;
                        DisplayMap.mAutoFightState = 0;
                        XmlDataParse.BeginPickUp = true;
                        if (mFBStatistics == null)
                        {
                            // The loader's own parameter is null. The lambda captures windowparam,
                            // so the payload comes from the closure. The panel is parented under
                            // Windows, and its x and y scale match the UI camera's orthographic
                            // size.
                            loadAssetBundle("fbstatistics", (retVal, p) =>
                            {
                                GameObject obj = (GameObject)Instantiate(retVal as UnityEngine.Object);
                                obj.transform.parent = Windows.transform;
                                obj.transform.localScale = new Vector3(UICamera.mainCamera.orthographicSize, UICamera.mainCamera.orthographicSize, 1);
                                obj.transform.localPosition = Vector3.zero;
                                mFBStatistics = obj.GetComponent<FBStatistics>();
                                mFBStatistics.SetDate(windowparam["msg"]);
                            }, null);
                        }
                        else
                        {
                            mFBStatistics.SetDate(windowparam["msg"]);
                        }
                        break;
                    case 10:
                        // Clearing the reference after Close makes the next talkid 0 load the
                        // bundle again.
                        if (mFBStatistics != null)
                        {
                            mFBStatistics.Close();
                            mFBStatistics = null;
                        }
                        break;
                }
                break;
            case (int)InterWindowsID.XiLian:
                switch ((int)windowparam["talkid"])
                {
                    case 0://装洗炼
                        fullShiledMgr.UpdateUI(new FullShieldUpdateMsg("锻造", "装备洗炼", "MaxParam", windowparam["msg"]));
                        break;
                    case 100:
                        fullShiledMgr.UpdateUI(new FullShieldUpdateMsg("锻造", "装备洗炼", "NeedParam", windowparam["msg"]));
                        break;
                }
                break;
            case (int)InterWindowsID.Socialize:
                // The whole dictionary goes to loadFriendsAdd as the loader parameter; no talkid
                // is read here.
                loadAssetBundle("onekeyaddfriendspanel", loadFriendsAdd, windowparam);
                break;
            case (int)InterWindowsID.DiscountShopping:
                // The variable id is declared here but belongs to the whole switch block, which is
                // why the FastBuy case can assign and reuse it without declaring it again.
                int id = (int)windowparam["talkid"];
                switch (id)
                {
                    case 0:
                        if (discountShoppingPanel == null)
                        {
                            // Returning leaves NpcTalkWindow at once. Because nothing follows the
                            // switch, this has the same effect as break: with no panel open, the
                            // item data is dropped.
                            return;
                        }
                        DiscountShopping shopping = discountShoppingPanel.GetComponent<DiscountShopping>();
                        shopping.showItems(windowparam);
                        break;
                    case 1:
                        // Talkid 1 sends only the discount-shop message type with no param,
                        // through the by-name SendMessage route.
                        InterSource.Msgparam discParam = new InterSource.Msgparam();
                        discParam.msgType = MsgTypeID.eDisShopWindow;
                        Global.mUIReceive.SendMessage("uiToui", discParam);
                        break;
                }
                break;
            case (int)InterWindowsID.FunctionLevel:
                switch ((int)windowparam["talkid"])
                {
                    case 0:
                        // Only the text before the first '?' is used. Talkid 0 compares it as a
                        // version number, and talkid 1 treats it as a full "version#table" string
                        // to apply and save.
                        CheckFunVer(((string)windowparam["msg"]).Split('?')[0]);
                        break;
                    case 1:
                        SetFunVer(((string)windowparam["msg"]).Split('?')[0]);
                        break;
                }
                break;
            case (int)InterWindowsID.FastBuy://快捷购买
                id = (int)windowparam["talkid"];
                switch (id)
                {
                    case 0:
                        // The buy panel is loaded once and cached in mBuyPlugs. The lambda reads
                        // "msg" from the captured dictionary, so the first SetID happens after the
                        // load finishes.
                        if (mBuyPlugs == null)
                        {
                            loadAssetBundle("buypanel", (retVal, p) =>
                            {
                                GameObject obj = (GameObject)Instantiate(retVal as UnityEngine.Object);
                                obj.transform.parent = Windows.transform;
                                obj.transform.localPosition = Vector3.zero;
                                obj.transform.localScale = Vector3.one;
                                mBuyPlugs = obj.GetComponent<BuyPlugs>();
                                mBuyPlugs.SetID((string)windowparam["msg"]);
                            }, null);
                        }
                        else
                        {
                            mBuyPlugs.SetID((string)windowparam["msg"]);
                        }
                        break;
                }
                break;
            case (int)InterWindowsID.ShopChongzhiBYFS:
                switch ((int)windowparam["talkid"])
                {
                    case 0:
                        // The talkid chooses which menu receives "SetBGTex": 0 for 商城, 1 for 充值, 2
                        // for 公会商店. Other values are ignored.
                        fullShiledMgr.UpdateUI(new FullShieldUpdateMsg("商城", string.Empty, "SetBGTex", windowparam["msg"]));
                        break;
                    case 1:
                        fullShiledMgr.UpdateUI(new FullShieldUpdateMsg("充值", string.Empty, "SetBGTex", windowparam["msg"]));
                        break;
                    case 2:
                        fullShiledMgr.UpdateUI(new FullShieldUpdateMsg("公会商店", string.Empty, "SetBGTex", windowparam["msg"]));
                        break;
                }
                break;
            case (int)InterWindowsID.DiscountShow:
                string discountText = (string)windowparam["msg"];
                Debug.Log(discountText);
                // The list is cleared first, so it holds only the pairs from the latest message,
                // or nothing if the message has none.
                discountList.Clear();
                discountText = discountText.Split('#')[0];
                if (discountText.Contains("@"))
                {
                    // The loop stops one short of the last piece, so each "id:discount" pair must
                    // end with '@'. For example, "3:80@5:90@#x" becomes "3:80@5:90@" and adds the
                    // pairs 3/80 and 5/90. Text with no '@' leaves the list empty, and a pair that
                    // is not numeric makes int.Parse throw.
                    string[] pairs = discountText.Split('@');
                    for (int i = 0; i < pairs.Length - 1; i++)
                    {
                        string[] pair = pairs[i].Split(':');
                        DiscountData data = new DiscountData();
                        data.id = int.Parse(pair[0]);
                        data.discount = int.Parse(pair[1]);
                        Debug.Log(data.discount);
                        discountList.Add(data);
                    }
                }
                break;
            case (int)InterWindowsID.AccessWindow:
                {
                    // Talkid 1 hides panels, closes the main menu and loads a tip under Windows.
                    // Talkid 3 does nothing. Talkid 4 reuses the tip under rotaryAnchor or loads
                    // one there. Talkid 5 destroys the tip under TopAnchor. Every other talkid
                    // loads a new tip under TopAnchor.
                    if ((int)windowparam["talkid"] == 1)
                    {
                        PanelOut(true);
                        InterSource.Msgparam closeMain = new InterSource.Msgparam(MsgTypeID.eFullShield, MsgTypeID.eFsCloseMain, null);
                        uiToui(closeMain);
                        LoadUniversalFBTipParam param1 = new LoadUniversalFBTipParam();
                        param1.tran = Windows.transform;
                        param1.param = windowparam;
                        loadAssetBundle("universalfbtip", loadUniversalFBTip, param1);
                    }
                    else if ((int)windowparam["talkid"] == 3)
                    {
                    }
                    else if ((int)windowparam["talkid"] == 4)
                    {
                        UniversalFBTip script = UniversalFBTip.FindTip(_GamePanelController.rotaryAnchor.transform, 4);
                        // The implicit bool conversion of a UnityEngine.Object is false for both
                        // null and destroyed objects, so a destroyed tip also leads to a fresh
                        // load.
                        if (script)
                        {
                            script.Init(windowparam);
                        }
                        else
                        {
                            LoadUniversalFBTipParam param1 = new LoadUniversalFBTipParam();
                            param1.tran = _GamePanelController.rotaryAnchor.transform;
                            param1.param = windowparam;
                            loadAssetBundle("universalfbtip", loadUniversalFBTip, param1);
                        }
                    }
                    else if ((int)windowparam["talkid"] == 5)
                    {
                        // FindTip here uses TopAnchor with argument 1, while talkid 4 searches
                        // rotaryAnchor with argument 4. If no tip is found, nothing happens.
                        UniversalFBTip script = UniversalFBTip.FindTip(_GamePanelController.TopAnchor, 1);
                        if (script)
                        {
                            Destroy(script.gameObject);
                        }
                    }
                    else
                    {
                        LoadUniversalFBTipParam param1 = new LoadUniversalFBTipParam();
                        param1.tran = _GamePanelController.TopAnchor;
                        param1.param = windowparam;
                        loadAssetBundle("universalfbtip", loadUniversalFBTip, param1);
                    }
                }
                break;
            case (int)InterWindowsID.KillMeWindow:
                string KillInfo = (string)windowparam["msg"];
                // Turning "||" into '@' means either separator splits the text. For example,
                // "A||B" gives WhoKillMe "A" and DeadGiveEquip "B". Text without a separator
                // leaves a single piece, and index 1 then throws.
                KillInfo = KillInfo.Replace("||", "@");
                WhoKillMe = KillInfo.Split('@')[0];
                DeadGiveEquip = KillInfo.Split('@')[1];
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 检测当前已请求的版本号并开放相应功能入口
    /// </summary>
    void CheckFunVer(string msg)
    {
        // Both locals start at 1, but int.TryParse writes 0 when parsing fails. Unparseable text
        // therefore yields 0, not 1.
        int localVer = 1;
        int ver = 1;
        string contain = string.Empty;
        // The table saved by SetFunVer takes priority over the bundled FunctionLevel/FunLevel text
        // asset. Both must hold "version#entries"; with no '#', Split('#')[1] throws.
        if (PlayerPrefs.HasKey("FunctionLevel"))
        {
            string savedTable = PlayerPrefs.GetString("FunctionLevel");
            int.TryParse(savedTable.Split('#')[0], out localVer);
            contain = savedTable.Split('#')[1];
        }
        else
        {
            TextAsset funLevelAsset = (TextAsset)Resources.Load("FunctionLevel/FunLevel", typeof(TextAsset));
            int.TryParse(funLevelAsset.text.Split('#')[0], out localVer);
            contain = funLevelAsset.text.Split('#')[1];
        }
        // An unparseable server version becomes 0, and any local version of 0 or more then passes
        // the check.
        int.TryParse(msg, out ver);
        // When the local table is at least as new as the server version, it is applied. For
        // example, a saved value "3#0_5;2_10;" with msg "2" sets 技能 to 5 and 锻造 to 10, and the
        // trailing empty entry is skipped. Otherwise a request is sent instead.
        if (localVer >= ver)
        {
            string[] cut = contain.Split(';');
            for (int j = 0; j < cut.Length; j++)
            {
                if (!string.IsNullOrEmpty(cut[j]))
                {
                    string fun = cut[j].Split('_')[0];
                    int level = 1;
                    // Each entry needs a '_'; without one, index 1 throws. A level that does not
                    // parse becomes 0, not the initial 1.
                    int.TryParse(cut[j].Split('_')[1], out level);
                    switch (fun)
                    {
                        case "0":
                            // Codes "0" to "10" map to eleven named entries, and unknown codes are
                            // ignored. Update-or-add means a repeated code simply overwrites the
                            // earlier level, so the last one wins.
                            if (FunctionLevel.ContainsKey("技能")) { FunctionLevel["技能"] = level; }
                            else { FunctionLevel.Add("技能", level); }
                            break;
                        case "1":
                            if (FunctionLevel.ContainsKey("炼器")) { FunctionLevel["炼器"] = level; }
                            else { FunctionLevel.Add("炼器", level); }
                            break;
                        case "2":
                            if (FunctionLevel.ContainsKey("锻造")) { FunctionLevel["锻造"] = level; }
                            else { FunctionLevel.Add("锻造", level); }
                            break;
                        case "3":
                            if (FunctionLevel.ContainsKey("公会")) { FunctionLevel["公会"] = level; }
                            else { FunctionLevel.Add("公会", level); }
                            break;
                        case "4":
                            if (FunctionLevel.ContainsKey("好友")) { FunctionLevel["好友"] = level; }
                            else { FunctionLevel.Add("好友", level); }
                            break;
                        case "5":
                            if (FunctionLevel.ContainsKey("翅膀")) { FunctionLevel["翅膀"] = level; }
                            else { FunctionLevel.Add("翅膀", level); }
                            break;
                        case "6":
                            if (FunctionLevel.ContainsKey("勋章")) { FunctionLevel["勋章"] = level; }
                            else { FunctionLevel.Add("勋章", level); }
                            break;
                        case "7":
                            if (FunctionLevel.ContainsKey("排行")) { FunctionLevel["排行"] = level; }
                            else { FunctionLevel.Add("排行", level); }
                            break;
                        case "8":
                            if (FunctionLevel.ContainsKey("坐骑")) { FunctionLevel["坐骑"] = level; }
                            else { FunctionLevel.Add("坐骑", level); }
                            break;
                        case "9":
                            if (FunctionLevel.ContainsKey("元神")) { FunctionLevel["元神"] = level; }
                            else { FunctionLevel.Add("元神", level); }
                            break;
                        case "10":
                            if (FunctionLevel.ContainsKey("洗点")) { FunctionLevel["洗点"] = level; }
                            else { FunctionLevel.Add("洗点", level); }
                            break;
                    }
                }
            }
        }
        else
        {
            // The request is sent only when the local table is older than the server version.
            Global.mInterClient.IconTalk("FunctionLevel", string.Empty, "101");
        }
    }
    /// <summary>
    /// Waits 0.1 seconds and then calls OwnSdk.Instance.EnterGame. As a coroutine, it only runs
    /// when started with StartCoroutine.
    /// </summary>
    IEnumerator enterGame()
    {
        yield return new WaitForSeconds(0.1f);
        OwnSdk.Instance.EnterGame();
    }
    /// <summary>
    /// 设置当前版本号并开放对应功能入口
    /// </summary>
    void SetFunVer(string msg)
    {
        // Only the part after the first '#' is parsed here; a message without '#' throws before
        // anything is applied or saved. The full message, version included, is saved afterwards,
        // and that saved copy is what CheckFunVer later reads and compares.
        string[] cut = msg.Split('#')[1].Split(';');
        for (int j = 0; j < cut.Length; j++)
        {
            if (!string.IsNullOrEmpty(cut[j]))
            {
                string fun = cut[j].Split('_')[0];
                int level = 1;
                // As in CheckFunVer, an entry without '_' throws, and an unparseable level becomes
                // 0.
                int.TryParse(cut[j].Split('_')[1], out level);
                switch (fun)
                {
                    case "0":
                        if (FunctionLevel.ContainsKey("技能")) { FunctionLevel["技能"] = level; }
                        else { FunctionLevel.Add("技能", level); }
                        break;
                    case "1":
                        if (FunctionLevel.ContainsKey("炼器")) { FunctionLevel["炼器"] = level; }
                        else { FunctionLevel.Add("炼器", level); }
                        break;
                    case "2":
                        if (FunctionLevel.ContainsKey("锻造")) { FunctionLevel["锻造"] = level; }
                        else { FunctionLevel.Add("锻造", level); }
                        break;
                    case "3":
                        if (FunctionLevel.ContainsKey("公会")) { FunctionLevel["公会"] = level; }
                        else { FunctionLevel.Add("公会", level); }
                        break;
                    case "4":
                        if (FunctionLevel.ContainsKey("好友")) { FunctionLevel["好友"] = level; }
                        else { FunctionLevel.Add("好友", level); }
                        break;
                    case "5":
                        if (FunctionLevel.ContainsKey("翅膀")) { FunctionLevel["翅膀"] = level; }
                        else { FunctionLevel.Add("翅膀", level); }
                        break;
                    case "6":
                        if (FunctionLevel.ContainsKey("勋章")) { FunctionLevel["勋章"] = level; }
                        else { FunctionLevel.Add("勋章", level); }
                        break;
                    case "7":
                        if (FunctionLevel.ContainsKey("排行")) { FunctionLevel["排行"] = level; }
                        else { FunctionLevel.Add("排行", level); }
                        break;
                    case "8":
                        if (FunctionLevel.ContainsKey("坐骑")) { FunctionLevel["坐骑"] = level; }
                        else { FunctionLevel.Add("坐骑", level); }
                        break;
                    case "9":
                        if (FunctionLevel.ContainsKey("元神")) { FunctionLevel["元神"] = level; }
                        else { FunctionLevel.Add("元神", level); }
                        break;
                    case "10":
                        if (FunctionLevel.ContainsKey("洗点")) { FunctionLevel["洗点"] = level; }
                        else { FunctionLevel.Add("洗点", level); }
                        break;
                }
            }
        }
        // Saving happens after all entries are applied, so a throw on a bad entry leaves the
        // earlier stored table in place.
        PlayerPrefs.SetString("FunctionLevel", msg);
    }
    //对象存储结构生成（词条窗口）
    FullShieldUpdateMsg ConstructFullSieldUpdateMsg(string method, string menu, string submenu, object windowparam)
    {
        // Reorders the arguments: method comes first here but third in the FullShieldUpdateMsg
        // constructor.
        return new FullShieldUpdateMsg(menu, submenu, method, windowparam);
    }
    //消息发送中心
    void SendMessageToMenu(FullShieldUpdateMsg fmsg)
    {
        // The enum value is cast to int because Msgparam.msgType is set from an int in MsgUIToUI.
        MsgUIToUI((int)FullShieldInnerID.eFsUpdate, fmsg);
    }
    /// <summary>
    /// Being static, this can be called without a receiver instance. It wraps the payload, which
    /// may be null, and hands it to the shared Global.uiMsgReceive.
    /// </summary>
    public static void MsgUIToUI(int type, object param = null)
    {
        InterSource.Msgparam uiMsg = new InterSource.Msgparam();
        uiMsg.param = param;
        uiMsg.msgType = type;
        Global.uiMsgReceive.uiToui(uiMsg);
    }
    void UpdateVIPTime()
    {
        // Only runs while a countdown is positive and a main character exists. Once VIPTIME drops
        // below 1, later calls skip the block until VIPTIME is set positive again elsewhere.
        if (VIPTIME > 0 && Global.mInterClient != null && Global.mInterClient.mMainCharacter != null)
        {
            Timenow = System.DateTime.Now.ToUniversalTime().Ticks;
            // Remaining time equals the limit minus whole seconds since LoginTime in UTC ticks,
            // minus the character's mLoadtime. For example, a limit of 3600, 120 seconds elapsed
            // and mLoadtime 30 give 3450.
            VIPTIME = VIPTIMELIMIT - (int)((Timenow - LoginTime) / System.TimeSpan.TicksPerSecond) - Global.mInterClient.mMainCharacter.mLoadtime;
            if (VIPTIME < 1)
            {
                // When the countdown ends, VIP info is requested once. The decrement keeps VIPTIME
                // at -1 or lower, so the guard stops further requests.
                Global.mInterClient.GetVipinfo(Global.mInterClient.mMainCharacter.mVip);
                VIPTIME--;
            }
        }
    }
    void DisconnectNet()//新连接逻辑
    {
        // When the camera size is changing, the login controller's change flag is cleared before
        // the size is reset to 1.
        if (DisplayMap.ChangeCameraSize)
        {
            LoginController.startChange = false;
        }
        UICamera.mainCamera.orthographicSize = 1f;
        // With no map target the client returns to server selection. Otherwise it marks the
        // ENTERGAME connect state and offers a reconnect.
        if (DisplayMap.mTarget == null)
        {
            InterSource.Msgparam msgparam = new InterSource.Msgparam();
            msgparam.msgType = MsgTypeID.eReturnServer;
            uiToui(msgparam);
        }
        else
        {
            DisplayMap.mConnectState = AutoConnectState.ENTERGAME;
            ShowConnectAgainTips();
        }
    }

    //监听活力或体力改变通知
    void processActivityLevelChange(object param)
    {
        // param must be a Dictionary<string, object>. Any other type makes the as-cast null, and
        // the first lookup then throws NullReferenceException. The current total from "allpoint"
        // is always stored first.
        if (param != null)
        {
            Dictionary<string, object> map = param as Dictionary<string, object>;
            DisplayMap.mAllActivityLevelPoint = (int)map["allpoint"];
            // A non-empty "addtype" is a change of points. An empty one carries the maximum in
            // "addCnt" instead.
            if ((string)map["addtype"] != string.Empty)
            {
                if ((int)map["addpoint"] > 0)
                {
                    // A positive gain plays the liveness animation and records the amount in
                    // Liveaddpoint.
                    _xmlDataParse.doAddLivenessAnim((int)map["addpoint"]);
                    Liveaddpoint = (int)map["addpoint"];
                }
                else
                {
                    // Maps the total onto a clip offset from -80 to 0; dividing by 220f avoids
                    // integer truncation. For example, 110 points give -80 + 40 = -40, and 220
                    // points give 0. Only the y of the clip region changes.
                    float pointY = -80 + DisplayMap.mAllActivityLevelPoint / 220f * 80;
                    _xmlDataParse.mLivenessPanel.baseClipRegion = new Vector4(_xmlDataParse.mLivenessPanel.baseClipRegion.x,
                       pointY, _xmlDataParse.mLivenessPanel.baseClipRegion.z,_xmlDataParse.mLivenessPanel.baseClipRegion.w);
                }
            }
            else
            {
                DisplayMap.mMaxActivityLevelPoint = (int)map["addCnt"];
            }
        }
    }

    /// <summary>
    /// 没有收到离线效率、离线经验会自己请求,保证请求信息的发送
    /// </summary>
    /// <returns></returns>
    IEnumerator CheckOffLine()
    {
        yield return new WaitForSeconds(2f+LoginLoadingTime);//发起登陆请求到接收第一个信息时间大约3秒
        // The "lxgj" request is sent after the delay whether or not offline data has already
        // arrived.
        Global.mInterClient.IconTalk("lxgj", string.Empty, "101");
    }

    //战力潜影状态转变
    void ShowMainPower(object param)
    {
        // Needs a Dictionary<object, object> and a loaded Res_PowerAnimation prefab; otherwise
        // nothing happens. "oldAllce" and "newAllce" must be boxed ints.
        Dictionary<object, object> map = param as Dictionary<object, object>;
        if (map != null && Res_PowerAnimation != null)
        {
            int oldPower = (int)map["oldAllce"];
            int newPower = (int)map["newAllce"];
            // An old power of 0 or an unchanged power skips the animation and also the left-top
            // power refresh below.
            if (oldPower == 0 || newPower == oldPower)
            {
                return;
            }
            if (PowerAnimationObj != null)
            {
                // Only the newest animation is referenced. The previous one is marked for removal
                // rather than destroyed here.
                PowerAnimationObj.mRemove = true;
            }
            GameObject powerani = Instantiate(Res_PowerAnimation);
            powerani.transform.parent = PowerPanelTransform;
            // The new animation is placed at z -200 under PowerPanelTransform and scaled to 1.3
            // before Init receives both values.
            powerani.transform.localPosition = new Vector3(0, 0, -200);
            powerani.transform.localScale = new Vector3(1.3f, 1.3f, 1);
            PowerAnimationObj = powerani.GetComponent<PowerAnimation>();
            PowerAnimationObj.Init(oldPower, newPower);
            _DisplayGround._LeftTopController.UpdatePower();
        }
    }
}
