/*
 * Init sets the new-function text; DestroyTheEnd removes the whole tip object when it is done.
 */
using UnityEngine;

/// <summary>
/// 新功能开启提示
/// </summary>
public class NewFunctionTipsSpecial : MonoBehaviour
{
    public UILabel mFunctionLabel;

    public void Init(string function)
    {
        mFunctionLabel.text = function;
    }

    //提示结束
    public void DestroyTheEnd()
    {
        Destroy(gameObject);
    }
}
