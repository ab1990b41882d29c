/*
 * Routes UI messages: each call receives an InterSource.Msgparam and either hands it to a handler
 * registered in uiMsgFunMap or acts on it in one large switch over msgType. Many cases open a
 * full-screen window by wrapping a FullShieldWindowMsg in an eFullShield Msgparam and feeding it
 * back into uiToui, either directly or by name through Global.mUIReceive.SendMessage. Other cases
 * load a prefab from an asset bundle with a callback, or destroy an existing panel and free its
 * memory. The cases share this class's panel references and state fields (UIPanelState,
 * mLoginUIState, TipsPanelState, TipsNum), so the order of calls between cases matters.
 */
using UnityEngine;
using System.Diagnostics;
using ZalvaNo;

public partial class UIMsgReceive : MonoBehaviour
{

    /// <summary>
    /// 接受UI消息
    /// </summary>
    /// <param name="obj"></param>
    public void uiToui(object obj)
    {
        // obj must be an InterSource.Msgparam; an object of any other type makes this cast throw
        // before any handling.
        InterSource.Msgparam msg = (InterSource.Msgparam)obj;
        // Message types registered in uiMsgFunMap are handled entirely by their Deal object and
        // return here, so adding a type to that map stops the switch below from ever seeing it.
        if (uiMsgFunMap.ContainsKey(msg.msgType))
        {
            // For mapped handlers only, a SHOW_OUT_START direction first runs PanelOut(true) and
            // then calls Deal; other directions go straight to the handler.
            if (msg.msgDirection == (int)base_enum._eUIDirectionType.SHOW_OUT_START)
            {
                PanelOut(true);
            }
            uiMsgFunMap[msg.msgType].Deal(msg);
            return;
        }
        // Defaults to true; only the close cases that read a bool from msg.param override it, so
        // CLOSE_AVA, CLOSE_EQUIP and similar closers always pass true.
        bool isDelete = true;
	    // These locals are declared once above the switch so several case sections can reuse the
	    // same variable, such as windowMsg and msgdata in every window opener.
	    FullShieldWindowMsg windowMsg;
	    InterSource.Msgparam msgdata;
	    EquipTips equipTipsScript;
	    string dialogText;
	    InterSource.Msgparam refreshMsg;
	    TaskController taskController;
	    NewLogin newLogin;
	    ServerData serverVo;
	    InterSource.Msgparam teamSmallMsg;
	    FBCOUNTTIME fBCOUNTTIME;
	    bool isClearChatMessage;
	    ChangItemTips changItemTipsScript;
	    int num;
	    ActivityTips activityTipsScript;
	    ActivateTips activateTipsScript;
	    DungeonsPanel dungeonsScript;
	    string npcname;
	
        // A msgType with no matching case falls out of the switch and the call does nothing.
        switch (msg.msgType)
        {
            // Types 2 and 3 drive the same call with opposite flags: 2 passes true and 3 passes
            // false to HideRolePanel.
            case 2://接收显示角色属性界面
                _DisplayGround._LeftTopController.HideRolePanel(true);
                break;
            case 3://接收隐藏角色属性界面
                _DisplayGround._LeftTopController.HideRolePanel(false);
                break;
            // Types 5 and 6 are accepted but deliberately have no action, so they end here without
            // reaching any other handler.
            case 5://接收主角充值成功
                break;
            case 6://接收主角VIP等级更新
                break;
            case 4://接收主角等级更新
                _DisplayGround._LeftTopController.RebornlevelUp();
                break;
            // The panel is loaded only when no instance exists; PanelOut and the JiaZai loading
            // indicator are shown before the asynchronous bundle load, whose result is handled by
            // loadNewPlayerTips.
            case (int)Msgtype.eMsgType.SHOW_NEW_PLAYER_TIP://新人指引
                if (newPlayerTipsPanel == null)
                {
                    //首先打开背景图
                    PanelOut(true);
                    JiaZai.SetActive(true);
                    SecPanel = true;
                    loadAssetBundle("newplayertips", loadNewPlayerTips);
                }
                break;
            case (int)Msgtype.eMsgType.MAIN_PANEL_OPEN://主场景UI打开
                // Re-enables the minimap, chat and game panel objects, touching each one only if
                // it is currently inactive, then sets AddMainPanelAlpha.
                PanelOut(true);
                if (!littleMap.gameObject.activeSelf)
                {
                    littleMap.gameObject.SetActive(true);
                }
                if (!_ChatMessage.gameObject.activeSelf)
                {
                    _ChatMessage.gameObject.SetActive(true);
                }
                if (!_GamePanelController.gameObject.activeSelf)
                {
                    _GamePanelController.gameObject.SetActive(true);
                }
                AddMainPanelAlpha = true;
                break;
            case (int)Msgtype.eMsgType.REP_SELL://背包道具批量出售 - 返回出售的统一价格
                // Forwards a "SellRep" update with a null payload to the "角色" / "背包" full-screen
                // window through fullShiledMgr instead of opening anything.
                fullShiledMgr.UpdateUI(new FullShieldUpdateMsg("角色", "背包", "SellRep", default(object)));
                break;
            case (int)Msgtype.eMsgType.SHOW_DEAD_TIP://显示人物死亡界面（应该在监听人物死亡事件才合适）
                // Death turns on the camera effect and clears SecPanel before the revival panel is
                // rebuilt.
                _GameCameraEffect.enabled = true;
                UnityEngine.Debug.Log("UI界面变灰");
                SecPanel = false;
                //如果死亡界面已经打开了就先销毁
                if (RevivalPanel != null)
                {
                    // Any existing revival panel is destroyed first so that the reload below
                    // leaves a single instance; UnloadUnusedAssets and GC.Collect then release
                    // what the old panel held.
                    UnityEngine.Object.Destroy(RevivalPanel);
                    RevivalPanel = null;
                    Resources.UnloadUnusedAssets();
                    System.GC.Collect();

                    UnityEngine.Debug.Log("先销毁旧的死亡界面");
                }
                //再重新打开死亡界面
                loadAssetBundle("revivalpanel", loadRevival);
                // The revival panel is reloaded through loadAssetBundle with loadRevival as the
                // callback on every death message.
                break;
            case (int)Msgtype.eMsgType.REBORN://人物重生
                // Rebirth reverses the death state: it turns the camera effect off, clears the
                // killer name and destroys the revival panel if it is still present.
                _GameCameraEffect.enabled = false;
                UnityEngine.Debug.Log("UI界面恢复正常");
                WhoKillMe = string.Empty;
                //如果死亡界面已经打开了就先销毁
                if (RevivalPanel != null)
                {
                    UnityEngine.Object.Destroy(RevivalPanel);
                    RevivalPanel = null;
                    Resources.UnloadUnusedAssets();
                    System.GC.Collect();
                    UnityEngine.Debug.Log("销毁死亡界面");
                }
                IsDie = false;
                // 512 is 1 << 9, so after rebirth both the UI camera's event mask and the camera's
                // culling mask contain layer 9 only.
                _UICamera.eventReceiverMask = 512;
                _Camera.cullingMask = 512;
                UnityEngine.Debug.Log("响应NGUI点击事件");
                // A pending dead-gift value is shown once: both branches call SetData and then
                // clear DeadGiveEquip and mDeadGift, so mDeadGift is null again once either branch
                // has run.
                if (!string.IsNullOrEmpty(DeadGiveEquip))
                {
                    if (mDeadGift == null)
                    {
                        // The lambda reads DeadGiveEquip when the bundle finishes loading, not
                        // now, so a value changed before the load completes is the one shown.
                        loadAssetBundle("deadgiftpanel", (retVal, param) =>
                        {
                            GameObject giftObj = (GameObject)GameObject.Instantiate(retVal as UnityEngine.Object);
                            // Setting transform.parent keeps the world transform, so local
                            // position and scale are reset afterwards to place the gift at the
                            // window origin at unit scale.
                            giftObj.transform.parent = Windows.transform;
                            giftObj.transform.localPosition = Vector3.zero;
                            giftObj.transform.localScale = Vector3.one;
                            mDeadGift = giftObj.GetComponent<DeadGift>();
                            mDeadGift.SetData(DeadGiveEquip);
                            DeadGiveEquip = string.Empty;
                            mDeadGift = null;
                        });
                    }
                    else
                    {
                        mDeadGift.SetData(DeadGiveEquip);
                        DeadGiveEquip = string.Empty;
                        mDeadGift = null;
                    }
                }

                break;
            case (int)Msgtype.eMsgType.TEAM_STRANGER://组队中的打开陌生人队伍
                // Passes the stranger's name from msg.param, which must be a string, to
                // FriendChange together with the fixed value 100.
                Global.mInterClient.FriendChange((string)msg.param, 100);
                break;
            case (int)Msgtype.eMsgType.TEAM_FAST://快速组队(找人）
                // This opener passes direction 0 where the other window openers pass
                // SHOW_OUT_START, so the SHOW_OUT_START check at the top of uiToui does not apply
                // to it unless that enum value is 0.
                windowMsg = new FullShieldWindowMsg("组队", null, null);
                msgdata = new InterSource.Msgparam(MsgTypeID.eFullShield, 0, windowMsg);
                Global.mUIReceive.SendMessage("uiToui", msgdata);
                break;
            case (int)Msgtype.eMsgType.TEAM_FAST_INVITE://找人组队
                Global.mInterClient.FastTeam((string)msg.param);
                break;
            case (int)Msgtype.eMsgType.TEAM_FAST_REQ://一次搜索队友或者申请入队
                break;
            case (int)Msgtype.eMsgType.TEAM_INVITE_SHOW://打开组队邀请
                // This case only tears down an existing invite panel and resets
                // TeamInviteopenFlag; nothing in this case opens a new one.
                if (teaminvitePanel != null)
                {
                    UnityEngine.Object.Destroy(teaminvitePanel);
                    teaminvitePanel = null;
                    TeamInviteopenFlag = false;
                    Resources.UnloadUnusedAssets();
                    System.GC.Collect();
                }
                break;
            case (int)Msgtype.eMsgType.TEAM_REQ_SHOW://打开队伍请求
                // Mirrors the invite case for the request panel: destroy it, clear the reference
                // and TeamReqopenFlag, then free memory.
                if (teamreqPanel != null)
                {
                    UnityEngine.Object.Destroy(teamreqPanel);
                    teamreqPanel = null;
                    TeamReqopenFlag = false;
                    Resources.UnloadUnusedAssets();
                    System.GC.Collect();
                }
                break;
            case (int)Msgtype.eMsgType.OPEN_VIP_GIFT://打开VIP福利
                windowMsg = new FullShieldWindowMsg("VIP福利", null, null);
                msgdata = new InterSource.Msgparam(MsgTypeID.eFullShield, (int)base_enum._eUIDirectionType.SHOW_OUT_START, windowMsg);
                Global.mUIReceive.SendMessage("uiToui", msgdata);
                break;
            case (int)Msgtype.eMsgType.OPEN_RECHARGE://打开充值
                windowMsg = new FullShieldWindowMsg("充值", null, null);
                msgdata = new InterSource.Msgparam(MsgTypeID.eFullShield, (int)base_enum._eUIDirectionType.SHOW_OUT_START, windowMsg);
                Global.mUIReceive.SendMessage("uiToui", msgdata);
                break;
            case (int)Msgtype.eMsgType.FRIENND_NUM://组队界面好友信息
                // The ghost name is refreshed only while a target exists, using the main character
                // and the current target.
                if (DisplayMap.mTarget != null)
                {
                    DisplayMap.SetGhostName(Global.mInterClient.mMainCharacter, DisplayMap.mTarget);
                }
                break;
            case (int)Msgtype.eMsgType.RMBMEMBER://至尊会员界面
                // The four-argument constructor adds "menu_others" to the window request; it is
                // passed the same way in several other openers below.
                windowMsg = new FullShieldWindowMsg("至尊会员", null, null, "menu_others");
                msgdata = new InterSource.Msgparam(MsgTypeID.eFullShield, (int)base_enum._eUIDirectionType.SHOW_OUT_START, windowMsg);
                Global.mUIReceive.SendMessage("uiToui", msgdata);
                break;
            case (int)Msgtype.eMsgType.NOTICE_ACT://活动开启提示
                // Each tip opener in this switch follows the same order: record the tip id in
                // TipsPanelState, append it to TipsNum, then call SetTipsPanel with the payload.
                if (activityTipsPanel == null)
                {
                    TipsPanelState = ACTIPS;
                    TipsNum.Add(ACTIPS);
                    SetTipsPanel(msg.param);
                }
                break;
            case (int)Msgtype.eMsgType.CLOSE_ACT:
                // A bool in msg.param overrides the default true; a non-bool payload makes the
                // unboxing cast throw.
                if (msg.param != null)
                {
                    isDelete = (bool)msg.param;
                }
                ClosePanel(ACTIPS, isDelete);
                // Closing the activity tip also clears the chat's isShowingActTip flag.
                _ChatMessage.isShowingActTip = false;
                break;
            case (int)Msgtype.eMsgType.NOTICE_AVA://打开雕像召唤提示
                if (activateTipsPanel == null)
                {
                    TipsPanelState = AVATIPS;
                    TipsNum.Add(AVATIPS);
                    SetTipsPanel(msg.param);
                }
                break;
            case (int)Msgtype.eMsgType.CLOSE_AVA://关闭雕像召唤
                // msg.param is ignored here, so isDelete is still its default of true.
                ClosePanel(AVATIPS, isDelete);
                break;
            case (int)Msgtype.eMsgType.NOTICE_EQUIP://组队在线装备提示
                // When the equip tip already exists, it shows the new payload on that instance and
                // then closes it with delete set to true instead of opening a second one.
                if (equipTipsPanel == null)
                {
                    TipsPanelState = EQTIPS;
                    TipsNum.Add(EQTIPS);
                    SetTipsPanel(msg.param);
                }
                else
                {
                    equipTipsScript = equipTipsPanel.GetComponent<EquipTips>();
                    equipTipsScript.ShowEquipTips(msg.param);
                    ClosePanel(EQTIPS, true);
                }
                break;
            case (int)Msgtype.eMsgType.CLOSE_EQUIP:
                ClosePanel(EQTIPS, isDelete);
                break;
            case (int)Msgtype.eMsgType.NOTICE_TEAM_SMALL://小队界面
                // No existing-panel check here, so every NOTICE_TEAM_SMALL message appends another
                // TSTIPS entry and calls SetTipsPanel again.
                TipsPanelState = TSTIPS;
                TipsNum.Add(TSTIPS);
                SetTipsPanel(msg.param);
                break;
            case (int)Msgtype.eMsgType.CLOSE_TEAM_SMALL:
                ClosePanel(TSTIPS, isDelete);
                break;
            case (int)Msgtype.eMsgType.NOTICE_CHANG_ITEM://提示背包满打开兑换
                // Both guards return from uiToui entirely: no change-item tip opens while the
                // special new-function tip is shown, or while a change-item tip is already active.
                if (mNewFunctionTipsSpecial != null)
                    return;
                if (ChatMessage.isChangItem && changItemTipsPanel != null)
                    return;
                TipsPanelState = CITIPS;
                TipsNum.Add(CITIPS);
                // Unlike the other tip openers, this passes the whole message rather than
                // msg.param to SetTipsPanel.
                SetTipsPanel(msg);
                break;
            case (int)Msgtype.eMsgType.CLOSE_CHANG_ITEM:
                ClosePanel(CITIPS, isDelete);
                break;
            case (int)Msgtype.eMsgType.NOTICE_VIP_ALERT:
                if (vipalertPanel == null)
                {
                    TipsPanelState = VIPALERT;
                    TipsNum.Add(VIPALERT);
                    SetTipsPanel(msg.param);
                }
                break;
            case (int)Msgtype.eMsgType.CLOSE_VIP_ALERT:
                ClosePanel(VIPALERT, isDelete);
                break;
            case (int)Msgtype.eMsgType.NOTICE_HDTS:
                // Ignored during a guide or when there is no target; an existing HDTS panel is
                // closed before the new one is registered.
                if (GuidePanel != null || DisplayMap.mTarget == null)
                    return;
                if (hdtsPanel != null)
                    ClosePanel(HDTSMSG, isDelete);
                TipsPanelState = HDTSMSG;
                TipsNum.Add(HDTSMSG);
                SetTipsPanel(msg.param);
                break;
            case (int)Msgtype.eMsgType.CLOSE_HDTS:
                ClosePanel(HDTSMSG, isDelete);
                break;
            case (int)Msgtype.eMsgType.CLOSE_ZHUANSHENSUCESS:
                // Closes the rebirth-success panel with delete forced to true, whatever msg.param
                // holds.
                ClosePanel(ZHUANSHENSUCESS, true);
                break;
            case (int)Msgtype.eMsgType.OPEN_HOTACT://打开8服活动界面
                // Selects the window by msgDirection and also forwards that direction as the
                // window's payload; any value other than 0 or 1 opens nothing.
                switch (msg.msgDirection)
                {
                    case 0://打开每日活动界面
                        windowMsg = new FullShieldWindowMsg("每日活动", null, msg.msgDirection, "menu_others");
                        msgdata = new InterSource.Msgparam(MsgTypeID.eFullShield, (int)base_enum._eUIDirectionType.SHOW_OUT_START, windowMsg);
                        Global.mUIReceive.SendMessage("uiToui", msgdata);
                        break;
                    case 1://打开日常任务界面
                        windowMsg = new FullShieldWindowMsg("日常任务", null, msg.msgDirection, "menu_others");
                        msgdata = new InterSource.Msgparam(MsgTypeID.eFullShield, (int)base_enum._eUIDirectionType.SHOW_OUT_START, windowMsg);
                        Global.mUIReceive.SendMessage("uiToui", msgdata);
                        break;
                }
                break;
            case (int)Msgtype.eMsgType.OPEN_SEVEN_DAY://七日登录
                windowMsg = new FullShieldWindowMsg("七日豪礼", null, null);
                msgdata = new InterSource.Msgparam(MsgTypeID.eFullShield, (int)base_enum._eUIDirectionType.SHOW_OUT_START, windowMsg);
                Global.mUIReceive.SendMessage("uiToui", msgdata);
                break;
            case (int)Msgtype.eMsgType.OPEN_SEVEN_DAY_RECHARGE:
                // msg.param must be a boxed int; 0 opens the seven-day recharge window, 1 the
                // cumulative recharge window, and any other value opens nothing.
                switch ((int)msg.param)
                {
                    case 0://打开7日充值界面
                        windowMsg = new FullShieldWindowMsg("七日充值", null, null, "menu_others");
                        msgdata = new InterSource.Msgparam(MsgTypeID.eFullShield, (int)base_enum._eUIDirectionType.SHOW_OUT_START, windowMsg);
                        Global.mUIReceive.SendMessage("uiToui", msgdata);
                        break;
                    case 1://打开累计充值界面
                        windowMsg = new FullShieldWindowMsg("累充豪礼", null, null, "menu_others");
                        msgdata = new InterSource.Msgparam(MsgTypeID.eFullShield, (int)base_enum._eUIDirectionType.SHOW_OUT_START, windowMsg);
                        Global.mUIReceive.SendMessage("uiToui", msgdata);
                        break;
                }
                break;
            case (int)Msgtype.eMsgType.OPEN_SIGN_IN://每日签到
                windowMsg = new FullShieldWindowMsg("每日签到", null, null);
                msgdata = new InterSource.Msgparam(MsgTypeID.eFullShield, (int)base_enum._eUIDirectionType.SHOW_OUT_START, windowMsg);
                Global.mUIReceive.SendMessage("uiToui", msgdata);
                break;
            case (int)Msgtype.eMsgType.OPEN_GIFT:
                // Only payloads 0 and 2 open a window; 1 and any other value fall through without
                // effect.
                switch ((int)msg.param)
                {
                    case 0://等级礼包界面
                        windowMsg = new FullShieldWindowMsg("等级礼包", null, null);
                        msgdata = new InterSource.Msgparam(MsgTypeID.eFullShield, (int)base_enum._eUIDirectionType.SHOW_OUT_START, windowMsg);
                        Global.mUIReceive.SendMessage("uiToui", msgdata);
                        break;
                    case 2://打开在线奖励界面
                        windowMsg = new FullShieldWindowMsg("在线奖励", null, null);
                        msgdata = new InterSource.Msgparam(MsgTypeID.eFullShield, (int)base_enum._eUIDirectionType.SHOW_OUT_START, windowMsg);
                        Global.mUIReceive.SendMessage("uiToui", msgdata);
                        break;
                }
                break;
            case (int)Msgtype.eMsgType.OPEN_GROWTH_FUND://成长基金
                windowMsg = new FullShieldWindowMsg("成长基金", null, null, "menu_others");
                msgdata = new InterSource.Msgparam(MsgTypeID.eFullShield, (int)base_enum._eUIDirectionType.SHOW_OUT_START, windowMsg);
                Global.mUIReceive.SendMessage("uiToui", msgdata);
                break;
            case (int)Msgtype.eMsgType.OPEN_FIRST_RECHARGE_GIFT:
                //打开首冲礼包界面
                windowMsg = new FullShieldWindowMsg("首充礼包", null, null, "menu_others");
                msgdata = new InterSource.Msgparam(MsgTypeID.eFullShield, (int)base_enum._eUIDirectionType.SHOW_OUT_START, windowMsg);
                Global.mUIReceive.SendMessage("uiToui", msgdata);
                break;
            case (int)Msgtype.eMsgType.MAIN_PANEL_CLOSE://主场景UI关闭
                // Closing the main scene UI runs the same PanelOut(true) call used when opening
                // it.
                PanelOut(true);
                break;
            case (int)Msgtype.eMsgType.MAIN_SET_OPEN://主场景的设置界面显示
                windowMsg = new FullShieldWindowMsg("设置", null, null);
                msgdata = new InterSource.Msgparam(MsgTypeID.eFullShield, (int)base_enum._eUIDirectionType.SHOW_OUT_START, windowMsg);
                // Calls uiToui directly instead of using SendMessage; both paths handle the window
                // request before this case returns.
                uiToui(msgdata);
                break;
            case (int)Msgtype.eMsgType.MAIN_JOYSTICK_SHOW://主场景的摇杆响应
                ShowJoystic();
                break;
            case (int)Msgtype.eMsgType.SKILLS_MOVE_EFFECT_START://显示技能按钮可移动操作特效
                AddSkillEffect(msg.param);
                break;
            case (int)Msgtype.eMsgType.ROTARY_MOVE_EFFECT_START://显示幻阵可移动操作特效
                AddRotary(msg.param);
                break;
            case (int)Msgtype.eMsgType.ROTARY_CD_START://幻阵冷却
                // msg.param carries the cooldown value as a boxed int and msgDirection is
                // forwarded as the second argument.
                Rotary.BeginSkillCD((int)msg.param, msg.msgDirection);
                break;
            case (int)Msgtype.eMsgType.MAIN_STORE://进入商城
                windowMsg = new FullShieldWindowMsg("商城", null, null);
                msgdata = new InterSource.Msgparam(MsgTypeID.eFullShield, (int)base_enum._eUIDirectionType.SHOW_OUT_START, windowMsg);
                Global.mUIReceive.SendMessage("uiToui", msgdata);
                break;
            case (int)Msgtype.eMsgType.NETWORK_RSP_STORE_INFO://商城信息请求返回
                // A store-info response triggers a VcoinShopList(0, 0) request.
                Global.mInterClient.VcoinShopList(0, 0);
                break;
            case (int)Msgtype.eMsgType.MAIN_STORE_EXIT://退出商店
                PanelOut(true);
                break;
            case (int)Msgtype.eMsgType.MAIN_CHAT://聊天界面
                PanelOut(true);
                _ChatMessage.OpenChatButton();
                break;
            case (int)Msgtype.eMsgType.SNS_INTO_OTHER://查看其他玩家信息
                openOtherPlayerPanel(msg.param);
                break;
            case (int)Msgtype.eMsgType.REPUTESHOP_VIEW://声望商店
                // The payload is passed through unchanged as the window's third argument.
                windowMsg = new FullShieldWindowMsg("元神殿堂", null, msg.param);
                msgdata = new InterSource.Msgparam(MsgTypeID.eFullShield, (int)base_enum._eUIDirectionType.SHOW_OUT_START, windowMsg);
                Global.mUIReceive.SendMessage("uiToui", msgdata);
                break;
            case (int)Msgtype.eMsgType.TASK_TABLK_OPEN://任务列表界面
                // The task list never opens during a guide; when it does open, the main panel and
                // any full-screen window are closed first with a SHOW_OUT_CLOSE request whose
                // payload is null.
                if (GuidePanel != null)
                    return;
                if (taskPanel == null)
                {
                    PanelOut(true);
                    msgdata = new InterSource.Msgparam(MsgTypeID.eFullShield, (int)base_enum._eUIDirectionType.SHOW_OUT_CLOSE, null);
                    uiToui(msgdata);
                    JiaZai.SetActive(true);
                    SecPanel = true;
                    loadAssetBundle("taskpanel",
                        delegate(object retVal, object param) {
                            // Runs when the bundle finishes loading: the panel is parented under
                            // Windows, UIPanelState becomes TASKPANEL and the JiaZai loading
                            // indicator is hidden.
                            taskPanel = UnityEngine.Object.Instantiate(retVal as UnityEngine.Object) as GameObject;
                            taskPanel.transform.parent = Windows.transform;
                            taskPanel.transform.localScale = Vector3.one;
                            Global.UIOpenSound();
                            UIPanelState = TASKPANEL;
                            taskPanel.transform.localPosition = Vector3.zero;
                            JiaZai.SetActive(false);
                        });
                }
                break;
            case (int)Msgtype.eMsgType.TASK_TABLK_CLOSE://任务列表界面关闭
                // Sets UIPanelState to TASKPANEL before calling PanelOut(true), the same state the
                // open callback records.
                UIPanelState = TASKPANEL;
                PanelOut(true);
                break;
            case (int)Msgtype.eMsgType.TASK_SHOW_DIALOGUE://显示对话
                // Dialogs are blocked while a guide or the special new-function tip is showing.
                if (GuidePanel != null)
                    return;
                if (mNewFunctionTipsSpecial != null)
                    return;
                // When the cached dialog HTML contains this marker, the talk NPC name is replaced,
                // the payload becomes that HTML and the item tip is closed, so the checks below
                // run on the cached text.
                if (_xmlDataParse.mDialogHtml.Contains("覆盖当前状态"))
                {
                    _xmlDataParse.mTalkNPCName = "使用物品";
                    msg.param = _xmlDataParse.mDialogHtml;
                    //关闭使用设备弹出框
                    itemTipPanel.CloseTip();
                }

                // Unless the marker branch replaced it, callers must pass the dialog text as a
                // string in msg.param, because the IndexOf checks below dereference it.
                dialogText = msg.param as string;
                //如果是任务对话框
                if (_dialogController != null && dialogText.IndexOf("<taskroot>") >= 0)
                {
                    PanelOut(false);
                    msgdata = new InterSource.Msgparam(MsgTypeID.eFullShield, (int)base_enum._eUIDirectionType.SHOW_OUT_CLOSE, null);
                    uiToui(msgdata);
                    UIPanelState = DIALOGPANEL;
                    _dialogController.gameObject.SetActive(true);
                    _dialogController.StartInsertData(_xmlDataParse.mDialogHtml);
                }
                //如果是物品对话框
                else if (dialogText.IndexOf("<window>") >= 0)
                {
                    if (DisplayMap.mTarget == null) return;
                    PanelOut(false);
                    msgdata = new InterSource.Msgparam(MsgTypeID.eFullShield, (int)base_enum._eUIDirectionType.SHOW_OUT_CLOSE, null);
                    uiToui(msgdata);
                    UIPanelState = DIALOGPANEL;
                    _dialogControllerSpecial.gameObject.transform.localPosition = new Vector3(0, 0, -55);
                    _dialogControllerSpecial.gameObject.SetActive(true);
                    _dialogControllerSpecial.StartLoad(msg.param as string);
                }
                //如果是路人或打坐对话框
                else
                {
                    // Any other dialog is chosen by the talking NPC's name: the teleporter opens
                    // the "传送" window with payload 0, the rebirth envoy opens or updates its
                    // window, and every other name shows the normal dialog.
                    npcname = _xmlDataParse.mTalkNPCName;
                    switch (npcname)
                    {
                        case "传送员":
                            windowMsg = new FullShieldWindowMsg("传送", null, 0);
                            msgdata = new InterSource.Msgparam(MsgTypeID.eFullShield, (int)base_enum._eUIDirectionType.SHOW_OUT_START, windowMsg);
                            uiToui(msgdata);
                            break;
                        case "转生使者":
                            PanelOut(true);
                            // If the rebirth window is already open it receives a FULL_UPDATE
                            // "UpdateShow" message carrying _xmlDataParse; otherwise a new window
                            // is opened with the same object.
                            if (Global.uiMsgReceive.fullShiledMgr.isOpen("转生使者"))
                            {
                                FullShieldUpdateMsg fullShield = new FullShieldUpdateMsg("转生使者", null, "UpdateShow", _xmlDataParse);
                                msgdata = new InterSource.Msgparam((int)Msgtype.eMsgType.FULL_UPDATE, fullShield);
                            }
                            else
                            {
                                windowMsg = new FullShieldWindowMsg("转生使者", null, _xmlDataParse);
                                msgdata = new InterSource.Msgparam(MsgTypeID.eFullShield, (int)base_enum._eUIDirectionType.SHOW_OUT_START, windowMsg);
                            }
                            uiToui(msgdata);
                            break;
                        default:
                            PanelOut(true);
                            msgdata = new InterSource.Msgparam(MsgTypeID.eFullShield, (int)base_enum._eUIDirectionType.SHOW_OUT_CLOSE, null);
                            uiToui(msgdata);
                            UIPanelState = DIALOGPANEL;
                            _dialogController.gameObject.SetActive(true);
                            _dialogController.StartInsertData(_xmlDataParse.mDialogHtml);
                            break;
                    }
                }
                break;
            case (int)Msgtype.eMsgType.TASK_HIDE_DIALOGUE://隐藏对话
                // Only one controller is hidden per message, with the normal dialog checked first;
                // UIPanelState returns to 0 in either case.
                if (_dialogController.gameObject.activeSelf)
                {
                    _dialogController.CleanData();
                    _dialogController.gameObject.SetActive(false);
                    UIPanelState = 0;
                    // The chat's item panel is destroyed with the dialog only when
                    // DisplayMap.mShowXunzhang is set.
                    if (DisplayMap.mShowXunzhang && _ChatMessage.ShowItemPanel != null)
                    {
                        UnityEngine.Object.Destroy(_ChatMessage.ShowItemPanel);
                        _ChatMessage.ShowItemPanel = null;
                    }
                    DisplayMap.mIsDoingTask = false;
                }
                else if (_dialogControllerSpecial.gameObject.activeSelf)
                {
                    _dialogControllerSpecial.gameObject.SetActive(false);
                    UIPanelState = 0;
                }
                // Memory is freed on every hide message, even when neither dialog was active.
                Resources.UnloadUnusedAssets();
                System.GC.Collect();
                break;
            case (int)Msgtype.eMsgType.REFRESH_TASKBARS://刷新负责缓存的任务数据
                // The cached task data is updated first; the list UI is refreshed only if the task
                // panel exists, by re-entering uiToui with a TASK_REFRESH_UI message that carries
                // no payload.
                _xmlDataParse.UpdateTaskData();
                if (taskPanel != null)
                {
                    refreshMsg = new InterSource.Msgparam();
                    refreshMsg.msgType = (int)(Msgtype.eMsgType.TASK_REFRESH_UI);
                    uiToui(refreshMsg);
                }
                break;
            case (int)Msgtype.eMsgType.TASK_REFRESH_UI://刷新任务列表界面
                if (taskPanel != null)
                {
                    // Looks up TaskController on the panel each time rather than caching it.
                    taskController = taskPanel.GetComponent<TaskController>();
                    taskController.UpdateTaskUI();
                }
                break;
            case (int)Msgtype.eMsgType.TASK_DIALOGUE_UPDATE://刷新任务对话框
                if (_dialogController != null)
                {
                    _dialogController.UpdateDialogUI();
                }
                break;
            case (int)Msgtype.eMsgType.OPEN_LAST_BG://打开动态背景
                if (bgPanel == null)
                {
                    // The background panel is opened only when none exists.
                    OpenLoginUI(BGPANEL);
                }
                break;
            case (int)Msgtype.eMsgType.CLOSE_LAST_BG://关闭动态背景
                if (bgPanel != null)
                {
                    // Defaults to deleting; a bool payload can ask ClosePanel to keep the
                    // background instead.
                    isDelete = true;
                    if (msg.param != null)
                    {
                        isDelete = (bool)msg.param;
                    }
                    ClosePanel(BGPANEL, isDelete);
                }
                break;
            case (int)Msgtype.eMsgType.OPEN_NEWLOGIN://打开登陆界面
                // Login-flow panels share mLoginUIState: the current stage's panel is closed, the
                // new stage is recorded, then it is opened with msg.param.
                if (loginPanel == null)
                {
                    ClosePanel(mLoginUIState);
                    mLoginUIState = LOGINPANEL;
                    OpenLoginUI(LOGINPANEL, msg.param);
                }
                else
                {
                    // An open login panel is re-initialised instead; a payload that is not
                    // ServerData becomes null through as and behaves like no payload.
                    newLogin = loginPanel.GetComponent<NewLogin>();
                    if (msg.param != null)
                    {
                        serverVo = msg.param as ServerData;
                        newLogin.Init(serverVo);
                    }
                    else
                    {
                        newLogin.Init(null);
                    }
                }

                break;
            case (int)Msgtype.eMsgType.CLOSE_NEWLOGIN://关闭登陆界面
                if (loginPanel != null)
                {
                    // After closing the login panel, the dynamic background is hidden and the
                    // static background is shown.
                    ClosePanel(LOGINPANEL);
                    if (bgPanel != null)
                    {
                        bgPanel.SetActive(false);
                    }
                    _LoginController.ShowStaticBG();
                }
                break;
            case (int)Msgtype.eMsgType.CLOSE_AIFENGLOGIN://关闭登录界面
                ClosePanel(AIFENGLOGIN);
                break;
            case (int)Msgtype.eMsgType.OPEN_CHAR_CREATE://创建角色界面
                // Opens the character panel with argument 1 unless an instance of type Select
                // already exists.
                if (mCharacterPanel == null || (mCharacterPanel != null && mCharacterPanel.mType != mCharacter.CharPanelType.Select))
                {
                    ClosePanel(mLoginUIState);
                    mLoginUIState = CHAR;
                    OpenLoginUI(CHAR, 1);
                }
                break;
            case (int)Msgtype.eMsgType.CLOSE_CHAR_CREATE://关闭角色界面
                // Closes only when the existing panel's type is Select; this path also hides the
                // JiaZai loading indicator.
                if (mCharacterPanel != null && mCharacterPanel.mType == mCharacter.CharPanelType.Select)
                {
                    JiaZai.SetActive(false);
                    ClosePanel(CHAR);
                    if (bgPanel != null)
                    {
                        bgPanel.SetActive(false);
                    }
                }
                break;
            case (int)Msgtype.eMsgType.OPEN_CHAR_SELECT://选择角色界面
                // The select screen uses argument 0 and compares mType with 0 rather than with a
                // named enum value.
                if (mCharacterPanel == null || (mCharacterPanel != null && mCharacterPanel.mType != 0))
                {
                    ClosePanel(mLoginUIState);
                    mLoginUIState = CHAR;
                    OpenLoginUI(CHAR, 0);
                }
                break;
            case (int)Msgtype.eMsgType.CLOSE_CHAR_SELECT://关闭角色界面
                if (mCharacterPanel != null && mCharacterPanel.mType == 0)
                {
                    ClosePanel(CHAR);
                    if (bgPanel != null)
                    {
                        bgPanel.SetActive(false);
                    }
                }
                break;
            case (int)Msgtype.eMsgType.OPEN_SELECTAREA://打开服务器列表
                // Unlike the other login-stage openers, this records SELECTSERV without first
                // closing the panel of the current stage.
                if (selectServerPanel == null)
                {
                    mLoginUIState = SELECTSERV;
                    OpenLoginUI(SELECTSERV, msg.param);
                }
                break;
            case (int)Msgtype.eMsgType.CLOSE_SELECTAREA://关闭服务器列表
                if (selectServerPanel != null)
                {
                    ClosePanel(SELECTSERV);

                }
                break;
            case (int)Msgtype.eMsgType.OPEN_LODING://打开加载界面
                // A second open while loading is shown calls LoadingComplete instead of opening
                // another panel.
                if (loadingPanel == null)
                {
                    OpenLoginUI(LOADING);
                }
                else
                {
                    LoadingComplete();
                }
                break;
            case (int)Msgtype.eMsgType.CLOSE_LODING://关闭加载界面
                // A bool payload can keep the loading panel; the loading background is destroyed
                // and memory freed whether or not the loading panel existed.
                if (loadingPanel != null)
                {
                    isDelete = true;
                    if (msg.param != null)
                    {
                        isDelete = (bool)msg.param;
                    }
                    ClosePanel(LOADING, isDelete);
                }
                if (loadingBgPanel != null)
                {
                    UnityEngine.Object.Destroy(loadingBgPanel);
                    loadingBgPanel = null;
                    Resources.UnloadUnusedAssets();
                    System.GC.Collect();
                }
                break;
            case (int)Msgtype.eMsgType.START_INSTANTIATE://立马加载初始化地图资源
                // These three cases forward straight to static GameCameraEffect calls with no
                // state of their own.
                GameCameraEffect.StartInstantiate();
                break;
            case (int)Msgtype.eMsgType.ENTER_MAP://进入地图
                GameCameraEffect.InMap();
                break;
            case (int)Msgtype.eMsgType.SHOCK://震动
                GameCameraEffect.Shake();
                break;
            case (int)Msgtype.eMsgType.TRANSFER://传送
                // A transfer is re-sent as NOTICE_TEAM_SMALL with the same payload, so it ends in
                // the small-team tip case above.
                teamSmallMsg = new InterSource.Msgparam();
                teamSmallMsg.msgType = (int)Msgtype.eMsgType.NOTICE_TEAM_SMALL;
                teamSmallMsg.param = msg.param;
                Global.mUIReceive.SendMessage("uiToui", teamSmallMsg);
                break;
            case (int)Msgtype.eMsgType.TRANSFER_INTERFACE://传送界面
                windowMsg = new FullShieldWindowMsg("传送", null, msg.param);
                msgdata = new InterSource.Msgparam(MsgTypeID.eFullShield, (int)base_enum._eUIDirectionType.SHOW_OUT_START, windowMsg);
                uiToui(msgdata);
                break;
            case (int)Msgtype.eMsgType.LEVEL_UP://升级技能操作
                break;
            case (int)Msgtype.eMsgType.OPEN_FBCOUNTTIME://打开副本滚动
                // Despite its name, this case only destroys an existing dungeon countdown together
                // with its separate TimeAnchor object and resets fbcountopenFlag.
                if (fbcounttimePanel != null)
                {

                    fBCOUNTTIME = fbcounttimePanel.GetComponent<FBCOUNTTIME>();
                    if (fBCOUNTTIME.TimeAnchor != null)
                    {
                        UnityEngine.Object.Destroy(fBCOUNTTIME.TimeAnchor);
                    }
                    UnityEngine.Object.Destroy(fbcounttimePanel);
                    fbcounttimePanel = null;
                    fbcountopenFlag = false;
                    Resources.UnloadUnusedAssets();
                    System.GC.Collect();
                }
                break;
            case (int)Msgtype.eMsgType.BACK_LIGIN://登录返回
                // The chat-clear flag defaults to true and a bool payload can change what
                // BackToLogin receives, while _ChatMessage.Clear below runs unconditionally.
                isClearChatMessage = true;
                if (msg.param != null)
                {
                    isClearChatMessage = (bool)msg.param;
                }
                //断线后不保留聊天记录
                BackToLogin(isClearChatMessage);
                _ChatMessage.Clear();
            
              
                // The change-item tip is closed with false after the chat's item position data is
                // cleared.
                if (changItemTipsPanel != null)
                {
                    _ChatMessage.ClearItemPoition();
                    changItemTipsScript = changItemTipsPanel.GetComponent<ChangItemTips>();
                    changItemTipsScript.CloseChange(false);
                }
                
                // Every small-team tip object is destroyed and the list emptied, so a later login
                // starts with none.
                if (mTSTIPSList.Count > 0)
                {
                    for (num = 0; num < mTSTIPSList.Count; num++)
                    {
                        UnityEngine.Object.Destroy(mTSTIPSList[num]);
                    }
                    mTSTIPSList.Clear();
                }
               
                // Equip tips are closed with true, and the power animation object is destroyed if
                // present.
                if (equipTipsPanel != null)
                {
                    equipTipsScript = equipTipsPanel.GetComponent<EquipTips>();
                    equipTipsScript.CloseShowEquipTips(true);
                }
                
                if (PowerAnimationObj != null)
                {
                    UnityEngine.Object.Destroy(PowerAnimationObj.gameObject);
                }

                

                break;
            case (int)Msgtype.eMsgType.BACK_LIGIN_SELECT_CHAR://登录角色选择界面返回
                //断线后不保留聊天记录
                BackToSelectChar();
                _ChatMessage.Clear();
                
                if (activityTipsPanel != null)
                {
                    activityTipsScript = activityTipsPanel.GetComponent<ActivityTips>();
                    activityTipsScript.CloseActivity(true);
                }
                
                if (activateTipsPanel != null)
                {
                    activateTipsScript = activateTipsPanel.GetComponent<ActivateTips>();
                    activateTipsScript.CloseActivate(true);
                }
               
                if (changItemTipsPanel != null)
                {
                    _ChatMessage.ClearItemPoition();
                    changItemTipsScript = changItemTipsPanel.GetComponent<ChangItemTips>();
                    changItemTipsScript.CloseChange(false);
                }
                
                if (mTSTIPSList.Count > 0)
                {
                    for (num = 0; num < mTSTIPSList.Count; num++)
                    {
                        UnityEngine.Object.Destroy(mTSTIPSList[num]);
                    }
                    mTSTIPSList.Clear();
                }
               
                if (equipTipsPanel != null)
                {
                    equipTipsScript = equipTipsPanel.GetComponent<EquipTips>();
                    equipTipsScript.CloseShowEquipTips(true);
                }
                
                if (PowerAnimationObj != null)
                {
                    UnityEngine.Object.Destroy(PowerAnimationObj.gameObject);
                }
              

                break;
            case (int)Msgtype.eMsgType.CLOSE_ALLKNOW://统一关闭接口
                // One shared isDelete, taken from msg.param when present, is applied to the
                // activity, activation and equip tips alike.
                if (activityTipsPanel != null)
                {
                    activityTipsScript = activityTipsPanel.GetComponent<ActivityTips>();
                    if (msg.param != null)
                    {
                        isDelete = (bool)msg.param;
                    }
                    activityTipsScript.CloseActivity(isDelete);
                }
                if (activateTipsPanel != null)
                {
                    activateTipsScript = activateTipsPanel.GetComponent<ActivateTips>();
                    if (msg.param != null)
                    {
                        isDelete = (bool)msg.param;
                    }
                    activateTipsScript.CloseActivate(isDelete);
                }
                // A pending change-item tip is confirmed through ChangeItem_Click rather than
                // closed, and the flag is cleared so it is not confirmed twice.
                if (ChatMessage.isChangItem && changItemTipsPanel != null)
                {
                    changItemTipsScript = changItemTipsPanel.GetComponent<ChangItemTips>();
                    changItemTipsScript.ChangeItem_Click();
                    ChatMessage.isChangItem = false;
                }
                if (mTSTIPSList.Count > 0)
                {
                    for (num = 0; num < mTSTIPSList.Count; num++)
                    {
                        UnityEngine.Object.Destroy(mTSTIPSList[num]);
                    }
                    mTSTIPSList.Clear();
                }
                if (equipTipsPanel != null)
                {
                    equipTipsScript = equipTipsPanel.GetComponent<EquipTips>();
                    if (msg.param != null)
                    {
                        isDelete = (bool)msg.param;
                    }
                    equipTipsScript.CloseShowEquipTips(isDelete);
                }
                // Pre-notice data is refreshed after all tips are closed.
                FunPreNotice.Refresh();
                break;
            case (int)Msgtype.eMsgType.NO_NETWORK://没有网哟提示界面
                // Follows the login-stage pattern: close the current stage's panel, record
                // NONETWORKTIPS, then open it with msg.param.
                if (noNetworkTipsPanel == null)
                {
                    ClosePanel(mLoginUIState);
                    mLoginUIState = NONETWORKTIPS;
                    OpenLoginUI(NONETWORKTIPS, msg.param);
                }
                break;
            case (int)Msgtype.eMsgType.CLOSE_NO_NETWORK://关闭没有网络提示界面
                if (noNetworkTipsPanel != null)
                {
                    ClosePanel(NONETWORKTIPS);
                }
                break;
            case (int)Msgtype.eMsgType.CONNET_AGAIN:
                // Same login-stage pattern for the reconnect prompt, opened only when none exists.
                if (connectAgainTipsPanel == null)
                {
                    ClosePanel(mLoginUIState);
                    mLoginUIState = CONNECTAGAINTIPS;
                    OpenLoginUI(CONNECTAGAINTIPS, msg.param);
                }
                break;
            case (int)Msgtype.eMsgType.SHOW_CONNET_AGAIN:
                // Returns instead of breaking; nothing follows the switch, so the effect is the
                // same.
                ShowConnectAgainTips();
                return;
            case (int)Msgtype.eMsgType.CLOSE_CONNET_AGAIN:
                if (connectAgainTipsPanel != null)
                {
                    ClosePanel(CONNECTAGAINTIPS);
                }
                break;
            case (int)Msgtype.eMsgType.SHOW_CFM_NOTICE:
                // msg.param must be a string; the depth is set before the FCM object is activated.
                mChinaLimitTipsLab.text = (string)msg.param;
                SetDepth(FCM, NEWPLAYERTIPS);
                FCM.SetActive(true);
                break;
            case (int)Msgtype.eMsgType.HIDE_CFM_NOTICE:
                FCM.SetActive(false);
                break;
            case (int)Msgtype.eMsgType.OPEN_PKCOUNTTIME://打开PK记时
                // The payload is handed to loadAssetBundle as its third argument for loadPKCOUNT,
                // and the load starts only when no PK countdown exists.
                if (pkcounttimePanel == null)
                {
                    SecPanel = false;
                    loadAssetBundle("pkcounttime", loadPKCOUNT, msg.param);
                }
                break;
            case (int)Msgtype.eMsgType.CLOSE_PKCOUNTTIME:
                if (pkcounttimePanel != null)
                {
                    // Destroys the PK countdown, clears its reference and open flag, then frees
                    // memory.
                    UnityEngine.Object.Destroy(pkcounttimePanel);
                    pkcounttimePanel = null;
                    pkcountopenFlag = false;
                    Resources.UnloadUnusedAssets();
                    System.GC.Collect();
                }
                break;
            case (int)Msgtype.eMsgType.SET_RANGE_TARGET:
                // msg.param must be a boxed int holding the range target value.
                _DisplayGround.ChangeRangeTarget((int)msg.param);
                break;
            case (int)Msgtype.eMsgType.NEW_FUNCTION://新功能开启
                // During a guide the payload is parked in DelayNewFunctionParam and the method
                // returns; otherwise any parked value is cleared.
                if (GuidePanel != null)
                {
                    DelayNewFunctionParam = (string)msg.param;
                    return;
                }
                else
                    DelayNewFunctionParam = string.Empty;
                // An existing special tip is told to finish with DestroyTheEnd, and in that case
                // the new payload is not used.
                if (mNewFunctionTipsSpecial != null)
                {
                    mNewFunctionTipsSpecial.DestroyTheEnd();
                }
                else
                {
                    // A pending change-item tip is confirmed first, then the main panel and any
                    // full-screen window are closed before the special tip loads.
                    if (ChatMessage.isChangItem && changItemTipsPanel != null)
                    {
                        changItemTipsScript = changItemTipsPanel.GetComponent<ChangItemTips>();
                        changItemTipsScript.ChangeItem_Click();
                        ChatMessage.isChangItem = false;
                    }
                    PanelOut(true);
                    msgdata = new InterSource.Msgparam(MsgTypeID.eFullShield, (int)base_enum._eUIDirectionType.SHOW_OUT_CLOSE, null);
                    uiToui(msgdata);
                    loadAssetBundle("newfunctiontipsspecial",
                        (retVal, param) =>
                        {
                            // The callback reads msg.param when the load completes, so the message
                            // object must not be changed before then.
                            GameObject temp = (GameObject)GameObject.Instantiate(retVal as UnityEngine.Object);
                            mNewFunctionTipsSpecial = temp.GetComponent<NewFunctionTipsSpecial>();
                            mNewFunctionTipsSpecial.transform.parent = Windows.transform;
                            mNewFunctionTipsSpecial.transform.localScale = Vector3.one;
                            // Vector2.zero converts implicitly to a Vector3 with z = 0.
                            mNewFunctionTipsSpecial.transform.localPosition = Vector2.zero;
                            mNewFunctionTipsSpecial.Init((string)msg.param);
                        });
                }
                break;
            case (int)(Msgtype.eMsgType.PRE_NOTICE):
                FunPreNotice.Initialze();
                break;
            case (int)Msgtype.eMsgType.OPEN_DISCOUNT_SHOPPING://冲值商店
                // The discount shop bundle is loaded on every open message, after closing the main
                // panel and any full-screen window.
                PanelOut(true);
                msgdata = new InterSource.Msgparam(MsgTypeID.eFullShield, (int)base_enum._eUIDirectionType.SHOW_OUT_CLOSE, null);
                uiToui(msgdata);
                loadAssetBundle("discountshopping",
                        loadDiscountShopping);
                break;
            case (int)Msgtype.eMsgType.CLOSE_DISCOUNT_SHOPPING://关闭冲值商店
                // Closing only runs PanelOut(true), and only when the discount shop panel exists.
                if (discountShoppingPanel != null)
                {
                    PanelOut(true);
                }
                break;
            case (int)Msgtype.eMsgType.OPEN_DUNGEONS_TIME://打开副本倒计时界面
                // Ignored while the special tip is showing; an existing panel is re-initialised
                // with the payload, and the bundle load below runs in both cases.
                if (mNewFunctionTipsSpecial != null)
                    return;
                if (dungeonsPanel != null)
                {
                    dungeonsScript = dungeonsPanel.GetComponent<DungeonsPanel>();
                    dungeonsScript.Init(msg.param);
                }
                PanelOut(true);
                msgdata = new InterSource.Msgparam(MsgTypeID.eFullShield, (int)base_enum._eUIDirectionType.SHOW_OUT_CLOSE, null);
                uiToui(msgdata);
                loadAssetBundle("dungeonspanel", loadDungeonsPanel, msg.param);
                break;
            case (int)Msgtype.eMsgType.CLOSE_DUNGEONS_TIME://关闭副本倒计时界面
                if (dungeonsPanel != null)
                {
                    PanelOut(true);
                }
                break;
            case (int)Msgtype.eMsgType.OPEN_DRAW://打开幸运转盘
                // Closes the current full-screen window first, then opens the "抽奖" window; both
                // requests are handled before this case ends.
                PanelOut(true);
                msgdata = new InterSource.Msgparam(MsgTypeID.eFullShield, (int)base_enum._eUIDirectionType.SHOW_OUT_CLOSE, null);
                uiToui(msgdata);
                windowMsg = new FullShieldWindowMsg("抽奖", null, null);
                msgdata = new InterSource.Msgparam(MsgTypeID.eFullShield, (int)base_enum._eUIDirectionType.SHOW_OUT_START, windowMsg);
                uiToui(msgdata);
                break;
            case (int)Msgtype.eMsgType.OPEN_ASSISTANT://打开小助手
                // The assistant panel loads after the main panel and any full-screen window are
                // closed.
                PanelOut(true);
                msgdata = new InterSource.Msgparam(MsgTypeID.eFullShield, (int)base_enum._eUIDirectionType.SHOW_OUT_CLOSE, null);
                uiToui(msgdata);
                loadAssetBundle("smallassistantpanel", loadSmallAssistant);
                break;
            case (int)Msgtype.eMsgType.CLOSE_ASSISTANT:
                //关闭小助手
                if (smallAssistantPanel != null)
                {
                    PanelOut(true);
                }
                break;
            case (int)Msgtype.eMsgType.OPEN_BFTZ://打开神壕榜
                // Same close-then-open sequence as the lucky draw, targeting the "神壕榜" window.
                PanelOut(true);
                msgdata = new InterSource.Msgparam(MsgTypeID.eFullShield, (int)base_enum._eUIDirectionType.SHOW_OUT_CLOSE, null);
		        uiToui(msgdata);
		        windowMsg = new FullShieldWindowMsg("神壕榜", null, null);
		        msgdata = new InterSource.Msgparam(MsgTypeID.eFullShield, (int)base_enum._eUIDirectionType.SHOW_OUT_START, windowMsg);
		        uiToui(msgdata);
                break;
            case (int)Msgtype.eMsgType.OPEN_NEW_YEAR://打开新年时装界面
                // Same close-then-open sequence, targeting the "新年时装" window.
                PanelOut(true);
                msgdata = new InterSource.Msgparam(MsgTypeID.eFullShield, (int)base_enum._eUIDirectionType.SHOW_OUT_CLOSE, null);
                uiToui(msgdata);
                windowMsg = new FullShieldWindowMsg("新年时装", null, null);
                msgdata = new InterSource.Msgparam(MsgTypeID.eFullShield, (int)base_enum._eUIDirectionType.SHOW_OUT_START, windowMsg);
                uiToui(msgdata);
                break;
        }
    }

}
