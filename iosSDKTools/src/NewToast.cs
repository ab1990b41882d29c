/*
 * Shows the dictionary's "msg" entry and activates the toast; a missing key throws
 * KeyNotFoundException.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 服务器发来的弹出提示
/// </summary>
public class NewToast : MonoBehaviour
{
    public UILabel mTextLabel;

    public void SetData(Dictionary<object, object> windowparam)
    {
        mTextLabel.text = (string)windowparam["msg"];
        gameObject.SetActive(true);
    }
}
