/*
 * StartLoad writes the window text straight into the label, unparsed.
 */
using UnityEngine;

/// <summary>
/// 物品对话框(&lt;window&gt;)
/// </summary>
public class DialogControllerSpecial : MonoBehaviour
{
    public UILabel mContentLabel;

    public void StartLoad(string window)
    {
        mContentLabel.text = window;
    }
}
