/*
 * Shows dialog text in one label; UpdateDialogUI re-reads the last html stored in
 * uiMsgReceive._xmlDataParse, and CleanData empties the label.
 */
using UnityEngine;

/// <summary>
/// 任务和 NPC 对话框
/// </summary>
public class DialogController : MonoBehaviour
{
    public UILabel mContentLabel;

    public void StartInsertData(string html)
    {
        mContentLabel.text = html;
    }

    //任务数据变了，重新显示当前对话
    public void UpdateDialogUI()
    {
        StartInsertData(Global.uiMsgReceive._xmlDataParse.mDialogHtml);
    }

    public void CleanData()
    {
        mContentLabel.text = string.Empty;
    }
}
