/*
 * Shows the "msg" entry of the window parameters; a missing key throws and a non-string value
 * fails the cast.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 冲值商店：显示服务器发来的商品
/// </summary>
public class DiscountShopping : MonoBehaviour
{
    public UILabel mItemsLabel;

    public void showItems(Dictionary<object, object> windowparam)
    {
        mItemsLabel.text = (string)windowparam["msg"];
    }
}

/// <summary>
/// 商品折扣：id:折扣
/// </summary>
public class DiscountData
{
    public int id;
    public int discount;
}
