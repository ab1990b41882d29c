/*
 * Shows a server message as a tip tagged with its type, and finds an existing tip of a given type
 * under a parent; LoadUniversalFBTipParam pairs that parent with the server's parameters.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 副本通用提示：服务器的 talkid 是提示的种类
/// </summary>
public class UniversalFBTip : MonoBehaviour
{
    public UILabel mTextLabel;
    public int mType;

    public void Init(Dictionary<object, object> windowparam)
    {
        mType = (int)windowparam["talkid"];
        mTextLabel.text = (string)windowparam["msg"];
    }

    //parent 下某种类的提示，没有时为 null
    public static UniversalFBTip FindTip(Transform parent, int type)
    {
        // Only direct children are searched, and the first tip of the type wins.
        foreach (Transform child in parent)
        {
            UniversalFBTip tip = child.GetComponent<UniversalFBTip>();
            if (tip != null && tip.mType == type)
            {
                return tip;
            }
        }
        return null;
    }
}

/// <summary>
/// 加载副本提示的参数：放在哪里、服务器的回复
/// </summary>
public class LoadUniversalFBTipParam
{
    public Transform tran;
    public Dictionary<object, object> param;
}
