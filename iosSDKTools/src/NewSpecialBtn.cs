/*
 * Click handler that, for one specific object name, sends a Lua call and calls VcoinShopList. For
 * any other name it wraps the name in a FullShieldWindowMsg and sends it through
 * Global.mUIReceive.
 */
using UnityEngine;

public class NewSpecialBtn : MonoBehaviour 
{
	void Start () 
  {
	}
	
	void Update () 
  {
	
	}

  public void ClickSpecialBtn()
  {
    if (gameObject.name == "商城")
    {
      Global.mInterClient.IconTalk("czhd",string.Empty,"1000");
      Global.mInterClient.VcoinShopList(0, 0);      
    }
    else
    {
      FullShieldWindowMsg msg = new FullShieldWindowMsg(gameObject.name, null, null);
      InterSource.Msgparam param = new InterSource.Msgparam(1, 0, msg);
      Global.mUIReceive.SendMessage("uiToui", param);
    }
  }
}
