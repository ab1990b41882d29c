/*
 * Stores the id of the item to buy, then activates this object.
 */
using UnityEngine;

/// <summary>
/// 快捷购买
/// </summary>
public class BuyPlugs : MonoBehaviour
{
    public string mID;      //要买的物品

    public void SetID(string id)
    {
        mID = id;
        gameObject.SetActive(true);
    }
}
