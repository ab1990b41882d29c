/*
 * Shows one reward item. Init parses "typeIDxcount", shows the count and starts LoadIcon. LoadIcon
 * waits until the item definition exists, then downloads the icon through Global.netload, and
 * LoadDone turns the bytes into the texture.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 活动奖励物品：数据 "类型IDx数量"，显示数量，物品定义到了后加载图标
/// </summary>
public class RechargeItem : MonoBehaviour
{
    public UITexture ItemTex;   //图标
    public UILabel Num;         //数量
    public int TypeID;

    public void Init(string value)
    {
        // "1001x5" gives TypeID 1001 and the count "5"; with no "x" the count stays empty, and an
        // ID that does not parse leaves TypeID at 0.
        string[] parts = value.Split('x');
        int.TryParse(parts[0], out TypeID);
        Num.text = parts.Length > 1 ? parts[1] : string.Empty;
        StartCoroutine(LoadIcon());
    }

    IEnumerator LoadIcon()
    {
        //没有物品定义时向服务器请求，每0.5秒检查一次
        InterMsg.InterItemDef def = Def();
        if (def == null)
        {
            // The definition is requested only once; the loop below then polls every 0.5 s with no
            // limit until it arrives.
            Global.mInterClient.GetItemDesp(TypeID, string.Empty);
        }
        while (def == null)
        {
            yield return new WaitForSeconds(0.5f);
            def = Def();
        }
        // The icon path is built from the definition's icon id, as "data/i/" + name + ".png".
        string icon = ToolsID2String.tran(def.mIconID);
        Global.netload.LoadData("data/i/" + icon + ".png", LoadDone, null, false);
    }

    //物品定义由收包线程写入，读时加锁；还没有时为 null
    InterMsg.InterItemDef Def()
    {
        InterMsg.InterItemDef def;
        lock (Global.mInterClient.mItemDesp2) Global.mInterClient.mItemDesp2.TryGetValue(TypeID, out def);
        return def;
    }

    void LoadDone(object retValue, object param)
    {
        // A failed download returns null and leaves the current icon in place.
        if (retValue != null)
        {
            ItemTex.mainTexture = Global.byte2texture((byte[])retValue);
        }
    }
}
