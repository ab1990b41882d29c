/*
 * Fills one list row cloned by NewNetRightPanel from a '?'-separated string of "childName@value"
 * entries. On first use it indexes its direct children by name tag. It then sets label text,
 * passes values to buttons and lays out reward items under neti_Parent.
 */
using System.Collections.Generic;
using UnityEngine;

public class NewRightObjectPre : MonoBehaviour 
{
  /// <summary>
  /// 目标对象
  /// </summary>
  public NewNetRightPanel Target;
  public int mItemLocalX;
  public int mItemDistanceNum;
  public NewButtonEvent preBtn;
  public RechargeItem itemPre;
  public Transform neti_Parent;
  
  Dictionary<string, object> allPreCompent;
  
	// Use this for initialization
	void Start () {
	
	}

  void Update()
  {
  }
  public void initPre(string msg)
  {
    gameObject.transform.localScale = Vector3.one;
    initPreDict();
    // Example: "netl_n@Gold?neti_r@a|b" sets label netl_n to "Gold" and spawns two reward items,
    // initialised from "a" and "b".
    string[] spMsg = msg.Split('?');
    for (int i = 0; i < spMsg.Length; i++)
    {
      string[] s = spMsg[i].Split('@');
      string spClassName = s[0];
      string spValue = s[1];
      if (spClassName.Contains("netl") && allPreCompent[spClassName] != null)
      {
        UILabel spLabel = (UILabel)allPreCompent[spClassName];
        spLabel.text = spValue;
      }
      else if (spClassName.Contains("netb") && allPreCompent[spClassName] != null)
      {
        NewButtonEvent spBtn = (NewButtonEvent)allPreCompent[spClassName];
        spBtn.setValue(spValue);
      }
      else if (spClassName.Contains("neti") && neti_Parent != null)
      {
        string[] spValueArray = spValue.Split('|');
          for (int k = 0; k < spValueArray.Length;k++ )
        {
          RechargeItem g = GameObject.Instantiate(itemPre);
          g.transform.SetParent(neti_Parent);
          g.name = g.name + "_" + (k + 1).ToString();
          // X steps by mItemDistanceNum from mItemLocalX: 10 and 90 give 10, 100 and 190. The
          // local y takes neti_Parent's world y.
          g.transform.localPosition = new Vector3((mItemLocalX + (k * mItemDistanceNum)), neti_Parent.position.y,0);
          g.transform.localScale = new Vector3(1, 1, 1);
          g.Init(spValueArray[k]);
        }
        

      }
    }
  }

  private void initPreDict()
  {
    if (allPreCompent == null)
    {
      allPreCompent = new Dictionary<string, object>();
      checkAllPreChild(gameObject);
    }
  }

  private void checkAllPreChild(GameObject g)
  {
    // Unlike the right panel's indexer, this one does not recurse, so only direct children are
    // found.
    for (int i = 0; i < g.transform.childCount; i++)
    {
      GameObject go = g.transform.GetChild(i).gameObject;
      if (go.name.Contains("netl"))
      {
        allPreCompent.Add(go.name, go.GetComponent<UILabel>());
      }
      else if (go.name.Contains("neto"))
      {
        allPreCompent.Add(go.name, go);
      }
      else if (go.name.Contains("neti"))
      {
        allPreCompent.Add(go.name, go);
      }
      else if (go.name.Contains("netb"))
      {
        allPreCompent.Add(go.name, go.GetComponent<NewButtonEvent>());
      }
    }
  }

  private void onClickItemBtn(GameObject go)
  {
    NewButtonEvent netbtn = go.GetComponent<NewButtonEvent>();
    if (netbtn != null)
    {
      Global.mInterClient.IconTalk(netbtn.netCallName, string.Empty, netbtn.netCallFunction);
    }
  }
}
