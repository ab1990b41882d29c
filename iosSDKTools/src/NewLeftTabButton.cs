/*
 * A left-side tab button that parses an underscore-separated message into its label, Lua event
 * name, Lua parameter and a badge count, and marks itself as the selected tab of its owning
 * NewNetPanel. The panel creates each button, sets mTarget and luaFileName, then calls SetButton.
 * The button at index 1 clicks itself, so a tab is selected as soon as the buttons are built. A
 * click writes the panel's SelectButton and LuaTalkId, recolours each button in the panel's
 * AllButtons and sends the Lua call.
 */
using System;
using UnityEngine;

public class NewLeftTabButton : MonoBehaviour 
{
  public int mIndex = -1;
  public UISprite ButtonBG;
  public UILabel ButtonFont;
  public string ButtonName = string.Empty;
  public string ButtonMSG = string.Empty;
  public UILabel NumLabel;
  public GameObject NumBG;
  public NewNetPanel mTarget;
  public int mNum;
  public string luaFileName;
  
  void Awake()
  {
    // Kept hidden until SetButton activates it, so the button does not show before it has data.
    ButtonBG.gameObject.SetActive(false);
    NumBG.SetActive(false);
    NumLabel.text = string.Empty;
  }

  public void SetButton(int index, string msg, string size)
  {
    // Example: "Daily_Open_12_3" splits into label "Daily", event name "Open", parameter "12" and
    // count 3; with fewer than four parts the text fields keep their previous values.
    if (msg.Contains("_") && msg.Split('_').Length > 3)
    {
      ButtonFont.text = msg.Split('_')[0];
      ButtonName = msg.Split('_')[1];
      ButtonMSG = msg.Split('_')[2];
      // A count that does not parse leaves mNum at 0, which hides the badge.
      int.TryParse(msg.Split('_')[3], out mNum);
      if (mNum > 0)
      {
        NumBG.SetActive(true);
        NumLabel.text = msg.Split('_')[3];
      }
      else
      {
        NumBG.SetActive(false);
        NumLabel.text = string.Empty;
      }
    }
    mIndex = index;
    // The sprite is set here directly because GetButtonParam adds this button to AllButtons only
    // after SetButton returns, so the click's recolour loop does not reach it yet.
    if (mIndex == 1)
    {
      ButtonBG.spriteName = "zianniu";
      Button_Click();
    }
    else
    {
      ButtonBG.spriteName = "zuoan_hei";
    }
    ButtonBG.gameObject.SetActive(true);
    // size has the form "WIDTHXHEIGHT"; for example "180X64" gives 180 by 64. It must contain an
    // 'X'.
    if (!string.IsNullOrEmpty(size))
    {
      int width;
      int height;
      int.TryParse(size.Split('X')[0], out width);
      int.TryParse(size.Split('X')[1], out height);
      ButtonBG.GetComponent<UISprite>().width = width;
      ButtonBG.GetComponent<UISprite>().height = height;
    }
  }

  public void Button_Click()
  {
    // Clicking the tab that is already selected does nothing, so the Lua call is not repeated.
    if(mIndex == mTarget.SelectButton)
    {
      return;
    }
    mTarget.SelectButton = mIndex;
    foreach (NewLeftTabButton item in mTarget.AllButtons.Values)
    {
      if (item.mIndex == mIndex)
      {
        item.ButtonBG.spriteName = "zianniu";
      }
      else
      {
        item.ButtonBG.spriteName = "zuoan_hei";
      }
    }
    // The parameter is also stored as the panel's LuaTalkId, which NetCallBack matches against
    // replies; a non-numeric value stores 0.
    int.TryParse(ButtonMSG, out mTarget.LuaTalkId);
    Debug.Log("左侧按钮点击事件的Lua 的TalkID：" + mTarget.LuaTalkId);
    Global.mInterClient.IconTalk(luaFileName + ButtonName, string.Empty, ButtonMSG);// 左侧按钮的发送 模块名 事件名  向Lua表传参数信息（0）
  }

  public void RefreshNum()
  {
    // Drops by one per call. If the count was 1 or less before the call, the badge hides.
    mNum--;
    if (mNum > 0)
    {
      NumBG.SetActive(true);
      NumLabel.text = mNum.ToString(); 
    }
    else
    {
      NumBG.SetActive(false);
      NumLabel.text = string.Empty;
    }
  }

  public void ButtonSound()
  {
    Global.OpenCloseSound();
  }
  
}
