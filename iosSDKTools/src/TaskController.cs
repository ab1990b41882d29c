/*
 * Fills the label with the task list that XmlDataParse parsed, one task per line, at Start and
 * whenever UpdateTaskUI is called.
 */
using UnityEngine;

/// <summary>
/// 任务列表界面：显示 XmlDataParse 解析出的任务
/// </summary>
public class TaskController : MonoBehaviour
{
    public UILabel mTaskLabel;

    void Start()
    {
        UpdateTaskUI();
    }

    public void UpdateTaskUI()
    {
        mTaskLabel.text = string.Join("\n", Global.uiMsgReceive._xmlDataParse.mTaskList.ToArray());
    }
}
