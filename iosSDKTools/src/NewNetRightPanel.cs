/*
 * Fills one right-hand sub-panel from a text message. setData first indexes named children once
 * (names containing netl, neto, neti, netb, nett or netp), destroys the previous clones and then
 * routes the message. Text containing "netp" is a list part and may be split at '%' from a direct
 * part. The list part spawns one AllRightItemPre clone per '$' entry and hands each entry to
 * NewRightObjectPre.initPre. The direct part sets labels, buttons, textures and reward items on
 * the indexed children. NewNetPanel decides which sub-panel is shown and calls setData.
 */
using System.Collections.Generic;
using UnityEngine;

public class NewNetRightPanel : MonoBehaviour 
{
  /// <summary>
  /// 用于生成所有的右侧中间Panel的预设体，并且这些预设内包含下行的信息,此预设体包含上下结构
  /// </summary>
  public GameObject AllRightItemPre;
  /// <summary>
  /// 如果预设体的本地位置X = 0， 那么预设体下行的位置X = 0;同理，预设体下行的位置Y = 自身的位置Y
  /// </summary>
  public int LocalX;
  /// <summary>
  /// 如果预设体的本地位置 Y = 0, 那么预设体下行的位置Y = 0; 同理，预设体下行的位置X = 自身的位置X
  /// </summary>
  public int LocalY;
  /// <summary>
  /// 多个相同预设体生成时的间距
  /// </summary>
  public int LocalScaleNum;
  /// <summary>
  /// true: 垂直生成 reachtitem, false： 水平生成 reachtitem
  /// </summary>
  public bool IsVertical;
  /// <summary>
  /// 所有的右侧Panel宽高
  /// </summary>
  public string TabsName;
  /// <summary>
  /// 生成list时 所有的Clone存储
  /// </summary>
  public Dictionary<string, NewRightObjectPre> ClonePreDict;
  /// <summary>
  /// 当前选中界面的index
  /// </summary>
  public int RightPanelIndex = 1;
  /// <summary>
  /// 表格
  /// </summary>
  public UIGrid uigrid;  
  /// <summary>
  /// 所有右侧的滚动条
  /// </summary>
  public UIScrollBar rightScrollBar;

  /// <summary>
  /// 滚动区域对象
  /// </summary>
  public Transform RightScrollTran;
  /// <summary>
  /// 当前panel的所有组件引用
  /// </summary>
  Dictionary<string , object> allnetCompent;
  /// <summary>
  /// Template that is cloned for each "neti" entry in the direct part.
  /// </summary>
  public RechargeItem item;

  void Start()
  {
 
  }

  private void NetPreCallBack(object msgPre)
  {
  
  }

  public void setData(string msg)
  {
    // 初始化所有组件
    initAllDict();
    // 清理Panel上旧有的数据 
    DestroyRightPanelChild(RightScrollTran.gameObject);
    // Example: "netp.netl_n@1$netl_n@2%netl_t@Hi" builds two list rows from "netl_n@1" and
    // "netl_n@2" and sets label netl_t to "Hi". Anything after a second '%' is ignored.
    if (msg.Contains("netp"))
    {
      if (msg.Contains("%"))
      {
        HandleCommonWidget(msg.Split('%')[0]);
        HandleSpceialWidget(msg.Split('%')[1]);
      }
      else
      {
        HandleCommonWidget(msg);
      }
    }
    else
    {
      HandleSpceialWidget(msg);
    }

  }
  /// <summary>
  /// 处理中间组件
  /// </summary>
  /// <param name="specialMsg"></param>
  private void HandleSpceialWidget(string specialMsg)
  {
    // Entries are '?'-separated "childName@value" pairs, and each one needs an '@'. The first tag
    // found in the entry decides the action: netl sets text, neti places a reward item, netb
    // passes the value to the button and nett loads a texture.
    string[] spMsg = specialMsg.Split('?');
    for (int i = 0; i < spMsg.Length; i++)
    {
      string[] s = spMsg[i].Split('@');
      string spClassName = s[0];
      string spValue = s[1];
      if (spMsg[i].Contains("netl") && allnetCompent[spClassName] != null)
      {
        UILabel spLabel = (UILabel)allnetCompent[spClassName];
        spLabel.text = spValue;
      }
        else if (spMsg[i].Contains("neti") && allnetCompent[spClassName] != null)
      {
        // The reward item from an earlier call is replaced by a new one.
        RechargeItem g = GameObject.Instantiate(item);
        // The new item is parented only after this loop, so only items from earlier calls, matched
        // by "(Clone)" in their name, are destroyed.
        GameObject spGameobj = (GameObject)allnetCompent[spClassName];
        foreach (Transform old in spGameobj.transform)
        {
          if (old.name.Contains("(Clone)"))
          {
            Destroy(old.gameObject);
          }
        }
        g.transform.SetParent(spGameobj.transform);
        g.transform.localPosition = Vector3.zero;
        g.transform.localScale = new Vector3(1,1,1);
        g.Init(spValue);         
      }
      else if (spMsg[i].Contains("netb") && allnetCompent[spClassName] != null)
      {
        NewButtonEvent spBtn = (NewButtonEvent)allnetCompent[spClassName];
        spBtn.setValue(spValue);
      }
      else if (spMsg[i].Contains("nett") && allnetCompent[spClassName] != null)
      {
        UITexture spTex = (UITexture)allnetCompent[spClassName];
        spTex.mainTexture = Global.TextAssetToTexture(spValue);
      }
    }
    // Requires a child named "shang_panel_texture" that carries a UIScrollView.
    transform.Find("shang_panel_texture").GetComponent<UIScrollView>().ResetPosition();    
  }
  /// <summary>
  /// 处理通用组件
  /// </summary>
  /// <param name="comMsg"></param>
  private void HandleCommonWidget(string comMsg)
  {
    // Text before the first '.' is dropped, and so is anything after a second '.'. The remaining
    // '$'-separated entries each produce one row.
    string commonMsg = comMsg.Split('.')[1];
    for (int j= 0 ; j < commonMsg.Split('$').Length; j++)
    {
      GameObject ComPre = GameObject.Instantiate(AllRightItemPre);
      // Names become "<prefab>(Clone)_1", "_2" and so on. This keeps them unique as ClonePreDict
      // keys and lets DestroyRightPanelChild find them by "(Clone)".
      ComPre.name = ComPre.name + "_" + (j + 1).ToString();
      ComPre.transform.localScale = Vector3.one;
      ComPre.transform.parent = RightScrollTran;
      ClonePreDict.Add(ComPre.name, ComPre.GetComponent<NewRightObjectPre>());
      if (IsVertical)
      {
        // Rows step by LocalScaleNum per index: LocalY 0 with LocalScaleNum -100 places rows at 0,
        // -100 and -200.
        ComPre.transform.localPosition = new Vector3(LocalX, LocalY + (j * LocalScaleNum), 0);
      }
      else
      {
        ComPre.transform.localPosition = new Vector3(LocalX + (j * LocalScaleNum), LocalY, 0);
      }

      NewRightObjectPre netPre = ComPre.gameObject.GetComponent<NewRightObjectPre>();
      netPre.Target = this;
      netPre.initPre(commonMsg.Split('$')[j]);
    }
    RightScrollTran.GetComponent<UIScrollView>().ResetPosition();
  }

  /// <summary>
  /// 初始化右侧中间Panel的子Panel容器对象, 由于预设体层级原因，所以采取递归遍历处理, 所有的组件以唯一的字符串Key和Value组件进行存储
  /// </summary>
  private void checkAllNetChild(GameObject g)
  {
    for (int i = 0; i < g.transform.childCount; i++)
    {
      GameObject go = g.transform.GetChild(i).gameObject;
      // The first matching tag wins, so a name containing both netl and netb is stored as a label.
      if (go.name.Contains("netl"))
      {
        allnetCompent.Add(go.name, go.GetComponent<UILabel>());
      }
      else if(go.name.Contains("neto"))
      {
        allnetCompent.Add(go.name, go);
      }
      else if (go.name.Contains("neti"))
      {
        allnetCompent.Add(go.name, go);
      }
      else if (go.name.Contains("netb"))
      {
        allnetCompent.Add(go.name, go.GetComponent<NewButtonEvent>());
      }
      else if (go.name.Contains("nett"))
      {
        allnetCompent.Add(go.name, go.GetComponent<UITexture>());
      }
      else if (go.name.Contains("netp"))
      {
        allnetCompent.Add(go.name, go.GetComponent<NewRightObjectPre>());
      }
      // Recurses into every child whatever its name, so names must be unique across the whole
      // subtree, because Add throws on a repeated key.
      checkAllNetChild(go);
    }
  }
  /// <summary>
  /// 初始化组件保持组件的唯一性，节约性能
  /// </summary>
  private void initAllDict()
  {
    // The index is built once per component. Children added afterwards are not indexed.
    if (allnetCompent == null)
    {
      allnetCompent = new Dictionary<string, object>();
      checkAllNetChild(gameObject);
    }
  }

  /// <summary>
  /// 清理之前生成的 右侧区域的 所有Clone对象 和 Clone对象的Dictionary
  /// </summary>
  /// <param name="go"></param>
  private void DestroyRightPanelChild(GameObject go)
  {
      if (ClonePreDict == null)
      {
        ClonePreDict = new Dictionary<string, NewRightObjectPre>();
      }
      else
      {
        ClonePreDict.Clear();
      }

      // Only direct children with "(Clone)" in their name are removed, and ClonePreDict is emptied
      // to match.
      for (int i = 0; i < go.transform.childCount; i++)
      {
        if (go.transform.GetChild(i).name.Contains("(Clone)"))
        {
          Destroy(go.transform.GetChild(i).gameObject);
        }
      }
  }

  private void clickNetb(GameObject g)
  {
    NewButtonEvent butevent =  g.GetComponent<NewButtonEvent>();
    if (butevent != null)
    {
      Global.mInterClient.IconTalk(butevent.netCallName, string.Empty, butevent.netCallFunction);
    }
  } 
}
