/*
 * Fills one reward row from a string and sends the claim. For "text#evt_msg_1" the label shows
 * text, ButtonEvent is evt, ButtonMSG is msg, and state 1 picks the lingqu_a sprite; state 2 hides
 * the button and shows YLQ. A missing or unparsable state counts as 0, while a missing "#" or "_"
 * part throws.
 */
using UnityEngine;

/// <summary>
/// 奖励列表(DBTH)的一条：说明与领取按钮。
/// 数据格式 "说明#事件_参数_状态"，状态 0 未达成，1 可领取，2 已领取。
/// </summary>
public class DBTHObj : MonoBehaviour
{
    public UILabel Desc;        //奖励说明
    public UISprite Button;     //领取按钮
    public GameObject YLQ;      //已领取标记
    public string ButtonEvent = string.Empty;
    public string ButtonMSG = string.Empty;

    public void SetData(string data)
    {
        string[] parts = data.Split('#');
        Desc.text = parts[0];
        string[] btn = parts[1].Split('_');
        ButtonEvent = btn[0];
        ButtonMSG = btn[1];
        int state = 0;
        if (btn.Length > 2)
        {
            int.TryParse(btn[2], out state);
        }
        RefreshButton(state);
    }

    public void RefreshButton(int state)
    {
        Button.spriteName = state == 1 ? "lingqu_a" : "lingqu_b";
        Button.gameObject.SetActive(state != 2);
        YLQ.SetActive(state == 2);
    }

    /// <summary>
    /// 领取按钮点击
    /// </summary>
    public void LingQu()
    {
        Global.OpenCloseSound();
        Global.mInterClient.IconTalk(ButtonEvent, string.Empty, ButtonMSG);
    }
}
