/*
 * Builds a row of tab buttons from a Lua message and shows one named right-hand sub-panel per
 * reply. Start indexes the NewNetRightPanel children under "RightPanel" and sends the first Lua
 * call, and NetCallBack handles SysNotifyCallBack data while the component is enabled. A reply
 * whose talkid and windowid both equal TalkLuaFunction rebuilds the buttons through
 * GetButtonParam. A reply that matches LuaWindowId and LuaTalkId (set by a button click), or that
 * comes from either clone window id, selects a right panel by name and passes it the rest of the
 * message. AllButtons and SelectButton are shared with NewLeftTabButton.
 */
using System;
using ZalvaNo;
using UnityEngine;
using System.Collections.Generic;

public class NewNetPanel : MonoBehaviour
{
  /// <summary>
  /// 用于生成左侧栏按钮
  /// </summary>
  public GameObject ButtonPrefab;

  /// <summary>
  /// 左侧栏按钮的父级
  /// </summary>
  public Transform ButtonTran;

  /// <summary>
  /// 下行信息里 talkId
  /// </summary>
  public int TalkLuaFunction;

  /// <summary>
  /// 下行信息里 windowId
  /// </summary>
  public int LuaWindowId;

  /// <summary>
  /// 下行信息里的 talkId
  /// </summary>
  public int LuaTalkId;

  /// <summary>
  /// 配置了 windowid, talkid时 该Panel脚本会开启与lua表的交互，lua表穿过来的talkid及左侧栏的配置加载完成后，加载talkname 和参数
  /// </summary>
  public string TalkLuaName = string.Empty;

  /// <summary>
  /// 每个网络协议有不同的库文件 （此判断也许与程序员的命名有关）
  /// </summary>
  public string luaFileName;

  /// <summary>
  /// 判断生成左侧栏按钮是否是居左生成： true == 居左， false  == 居右
  /// </summary>
  public bool IsLeft;

  /// <summary>
  /// 左侧栏按钮沿X轴的起始位置
  /// </summary>
  public int LocalX;

  /// <summary>
  /// 左侧栏按钮沿Y轴的起始位置
  /// </summary>
  public int LocalY;

  /// <summary>
  /// 上下或者左右按钮的间距
  /// </summary>
  public int BtnOfDistanceNum;

  /// <summary>
  /// 当前选中的BtnNum
  /// </summary>
  public int SelectButton = -1;

  /// <summary>
  /// 所有的右侧Panel
  /// </summary>
  Dictionary<string, NewNetRightPanel> allRightPanel = new Dictionary<string, NewNetRightPanel>();

  /// <summary>
  /// 新开的限时活动的复制Window 
  /// </summary>
  public int ClonePreWindowIdOne = 51566;

  /// <summary>
  /// 新开的限时活动的复制Window 
  /// </summary>
  public int ClonePreWindowIdTwo = 51588;

  /// <summary>
  /// 存储所有根据上行返回生成的所有BtnPrefab
  /// </summary>
  public Dictionary<int, NewLeftTabButton> AllButtons = new Dictionary<int, NewLeftTabButton>();

  /// <summary>
  /// 左侧按钮特殊的背景的尺寸
  /// </summary>
  public string LeftSpecialBtnSize = string.Empty;

  void Start()
  {
    allRightPanel.Clear();
    initAllRightPanel(transform.Find("RightPanel").gameObject);
    // TalkLuaName starts as an empty string, so this call runs unless the field has been set to
    // null.
    if (TalkLuaName != null)
    {
      Global.mInterClient.IconTalk(TalkLuaName, string.Empty, TalkLuaFunction.ToString());
    }
  }

  void OnEnable()
  {
    // Subscribed only while enabled, so replies that arrive while the panel is disabled are not
    // handled.
    MsgDispatch.AddListener(EventKey.SysNotifyCallBack, NetCallBack);
  }
  void OnDisable()
  {
    MsgDispatch.RemoveListener(EventKey.SysNotifyCallBack, NetCallBack);
  }

  void Update()
  {

  }

  private void NetCallBack(object param)
  {
    // param must be a dictionary holding int "talkid" and "windowid" entries and a string "msg"
    // entry, or these casts throw.
    Dictionary<object, object> UnityData = (Dictionary<object, object>)param;
    if ((int)UnityData["talkid"] == TalkLuaFunction && (int)UnityData["windowid"] == TalkLuaFunction )
    {
      Debug.Log("New限时活动！+++++++++++++++==" + (string)UnityData["msg"]);
      GetButtonParam((string)UnityData["msg"]);
    }
    else if ((((int)UnityData["windowid"] == LuaWindowId && (int)UnityData["talkid"] == LuaTalkId)) || (int)UnityData["windowid"] == ClonePreWindowIdOne || (int)UnityData["windowid"] == ClonePreWindowIdTwo)
    {
      string msg = (string)UnityData["msg"];
      // msg has the form "PanelName#content". For example "TabA#x@1" shows the panel named TabA,
      // hides all the others and passes it "x@1" with every "?_||" removed.
      string rightTabName = msg.Split('#')[0];
      
      foreach (KeyValuePair<string,NewNetRightPanel> item in allRightPanel)
      {
        if (item.Key == rightTabName)
        {
          hideRightpanel(item.Value.gameObject,true);
        }
        else
        {
          hideRightpanel(item.Value.gameObject, false);
        }
      }
      // rightTabName must be a name that initAllRightPanel collected, or this lookup throws.
      NewNetRightPanel uiPanel = allRightPanel[rightTabName];
      // 处理右侧 子Panel 生成上下结构的中间信息 和 按钮信息
      uiPanel.setData(msg.Split('#')[1].Replace("?_||", string.Empty));
    }
  }

  /// <summary>
  /// 隐藏右侧中间Panel的子Panel物体, 当isShow == true 的时候显示后对象后进行数据刷新，当isShow == false的时候仅仅隐藏对象
  /// </summary>
  /// <param name="go"></param>
  /// <param name="isShow"></param>
  private void hideRightpanel(GameObject go,bool isShow)
  {
    NewNetRightPanel uiPanel = go.GetComponent<NewNetRightPanel>();
    // Resetting the scroll bar to 0 makes a re-shown panel open at its start position.
    uiPanel.rightScrollBar.value = 0;
    uiPanel.rightScrollBar.gameObject.SetActive(isShow);
    go.SetActive(isShow);
  }

  /// <summary>
  /// 初始化所有右侧中间Panel的子Panel对象, 由于预设体层级原因，所以采取递归遍历处理
  /// </summary>
  /// <param name="g"></param>
  private void initAllRightPanel(GameObject g)
  {
    // Recursion continues only through children that carry NewNetRightPanel. Their names must be
    // unique, because Add throws on a repeated key.
    for (int i = 0; i < g.transform.childCount; i++)
    {
      GameObject go = g.transform.GetChild(i).gameObject;
      NewNetRightPanel netP = go.GetComponent<NewNetRightPanel>();
      if (netP != null)
      {
        netP.gameObject.SetActive(false);
        allRightPanel.Add(go.name, netP);
        initAllRightPanel(go);
      }
    }
  }


  // 处理是左侧还是右侧预设
  public void GetButtonParam(string msg)
  {
    // Old buttons are cleared before parsing, so a message without '?' leaves no buttons.
    ClearButtons();
    if (msg.Contains("?"))
    { // 这步是为 特殊处理而加： 特殊处理——》判断是否是右侧生成左侧栏按钮
      // Only the text before the first '?' is used. Its first '#' part is skipped, and each later
      // non-empty part becomes the button at its index i; for example "h#a##b?x" makes button 1
      // from "a" and button 3 from "b", leaving a gap at 2.
      msg = msg.Split('?')[0];
      if (msg.Contains("#"))
      {
        string[] btnMsgArray = msg.Split('#');
        if (btnMsgArray.Length > 1)
        {
          // 根据左侧的按钮生成
          for (int i = 1; i < btnMsgArray.Length; i++)
          {
            if (i >=7)
            {
              Debug.Log(btnMsgArray[i]);
            }
            if (!string.IsNullOrEmpty(btnMsgArray[i]))
            {
              GameObject BtnPrefab = GameObject.Instantiate(ButtonPrefab);
              BtnPrefab.name = i.ToString() + "_Button";
              BtnPrefab.transform.parent = ButtonTran;
              BtnPrefab.transform.localScale = Vector3.one;
              // IsLeft == true: 左侧生成 按按钮Y轴顺序排列 , == false : 右侧生成按钮 按按钮X轴顺序生成排列
              if (IsLeft)
              {
                // With LocalY 200 and BtnOfDistanceNum 60, buttons 1, 2 and 3 sit at y 200, 140
                // and 80; the horizontal layout steps X from LocalX in the same way.
                BtnPrefab.transform.localPosition = new Vector3(0, LocalY - (i - 1) * BtnOfDistanceNum ,0);
              }
              else
              {
                BtnPrefab.transform.localPosition = new Vector3(LocalX - (i - 1) * BtnOfDistanceNum, LocalY, 0);
              }
              NewLeftTabButton btn = BtnPrefab.GetComponent<NewLeftTabButton>();
              // These fields must be set before SetButton, because button 1 clicks itself there
              // and uses mTarget and luaFileName.
              btn.mTarget = this;
              btn.luaFileName = luaFileName;
              // i是指代具体按钮的位置， btnMsgArray[i]代表的是具体按钮的名称 ， leftSpecialBtnSize生成生图片背景大小
              btn.SetButton(i, btnMsgArray[i], LeftSpecialBtnSize); 
              // Added only after SetButton, so the self-click of button 1 runs before this button
              // is in the dictionary.
              AllButtons.Add(i, btn);
            }
          }
        }
      }
    }    
  }
  // 清理按钮
  private void ClearButtons()
  {
    // Destroy takes effect at the end of the frame, so the old children stay under ButtonTran
    // until then.
    AllButtons.Clear();
    foreach (Transform item in ButtonTran)
    {
      Destroy(item.gameObject);
    }
  }
}
