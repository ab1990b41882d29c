using UnityEngine;
using InterMsg;

/// <summary>
/// 物品提示：关闭时一起隐藏点开它的选中效果
/// </summary>
public class ItemTipPanel : MonoBehaviour
{
    public GameObject mTargetTip;
    public InterItem mItem;
    public object mPos;

    public void Init(InterItem item, object pos, string desp, bool readOnly, bool noCompare)
    {
        mItem = item;
        mPos = pos;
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
