/*
 * Keeps the current dialog and task data: UpdateTaskData turns the XML in mTaskXml into one string
 * per child of its root, and ParseLinkText sends "event:" links to the server with the name after
 * the prefix.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// 任务和对话的数据：当前对话的 html、说话的 NPC、任务列表，以及活跃度条
/// </summary>
public class XmlDataParse : MonoBehaviour
{
    public static bool BeginPickUp;             //自动拾取
    public string mDialogHtml = string.Empty;
    public string mTalkNPCName = string.Empty;
    public string mTaskXml = string.Empty;      //任务数据：<taskroot> 下每个子节点一个任务
    public List<string> mTaskList = new List<string>();
    public UIPanel mLivenessPanel;
    public UILabel mLivenessAddLabel;

    public void UpdateTaskData()
    {
        // The list is cleared first, so empty or malformed XML leaves an empty list rather than
        // the old tasks.
        mTaskList.Clear();
        if (string.IsNullOrEmpty(mTaskXml))
        {
            return;
        }
        XmlDocument doc = new XmlDocument();
        doc.LoadXml(mTaskXml);
        foreach (XmlNode task in doc.DocumentElement.ChildNodes)
        {
            // InnerText joins all text under the node, e.g. <t><a>x</a><b>y</b></t> gives "xy".
            mTaskList.Add(task.InnerText);
        }
    }

    //活跃度增加的提示
    public void doAddLivenessAnim(int addpoint)
    {
        mLivenessAddLabel.text = "+" + addpoint;
    }

    /// <summary>
    /// 点击链接：event:名字 发给服务器
    /// </summary>
    public void ParseLinkText(string link, string param, bool fromChat, int talkFun)
    {
        if (link.StartsWith("event:"))
        {
            Global.mInterClient.IconTalk(link.Substring("event:".Length), param, talkFun.ToString());
        }
    }
}
