using UnityEngine;

/// <summary>
/// 副本滚动计时
/// </summary>
public class FBCOUNTTIME : MonoBehaviour
{
    public GameObject TimeAnchor;   //计时显示，不在本界面下
}
