/*
 * Shows an item tip. Init reads the item's definition from the shared definition table under its
 * lock, builds the tip text from it and activates the panel. CloseTip hides the panel together
 * with the selection effect that opened it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using InterMsg;

/// <summary>
/// 物品提示：显示物品的 Tip，关闭时一起隐藏点开它的选中效果
/// </summary>
public class ItemTipPanel : MonoBehaviour
{
    public GameObject mTargetTip;
    public InterItem mItem;
    public UILabel mTipLabel;   //Tip 的文字

    public void Init(InterItem item, object pos, string desp, bool readOnly, bool noCompare)
    {
        mItem = item;
        //由物品定义生成 Tip，没有比较的物品
        Dictionary<string, string> tip = null;
        // The definition table is locked by other readers too, and ItemTip runs inside the lock so
        // def is used while it is still guarded.
        lock (Global.mInterClient.mItemDesp2)
        {
            InterItemDef def;
            if (Global.mInterClient.mItemDesp2.TryGetValue(item.mTypeID, out def))
            {
                tip = Global.mInterClient.ItemTip(item, def, null, null, false, false, false);
            }
        }
        // With no definition the label is empty; otherwise non-empty values are joined one per
        // line, so the values "Sword", "" and "Lv 5" give two lines.
        mTipLabel.text = tip == null ? string.Empty : string.Join("\n", tip.Values.Where(v => !string.IsNullOrEmpty(v)));
        gameObject.SetActive(true);
    }

    public void CloseTip()
    {
        gameObject.SetActive(false);
        if (mTargetTip != null)
        {
            mTargetTip.SetActive(false);
        }
    }
}
