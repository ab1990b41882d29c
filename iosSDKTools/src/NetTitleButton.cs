/*
 * Shows or hides an activity button based on a time window received as a pipe-separated message.
 * setShow stores up to four strings (start day, end day, start time, end time). updateNetButton,
 * called repeatedly by outside code, compares the current time text against those strings, toggles
 * the button and writes a countdown into the label. A date window takes priority over the daily
 * window. init must run first because it finds the label that the other methods use.
 */
using UnityEngine;
using System;
using System.Text;

/// <summary>
/// 网络活动按钮
/// </summary>
public class NetTitleButton : MonoBehaviour {
	
	public string name;

    public UILabel text_time;
	

	private string startDay = string.Empty;
	
	private string endDay = string.Empty;

    private string startTime = string.Empty;

    private string endTime = string.Empty;

    public int talkID;

    /// <summary>
    /// 初始化
    /// </summary>
    public void init() {
        // Expects a child named "Label" with a UILabel; both it and the button start hidden until
        // updateNetButton shows them.
        text_time = transform.Find("Label").GetComponent<UILabel>();
        text_time.gameObject.SetActive(false);
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// 设置活动属性
    /// </summary>
    /// <param name="msg">StartDay|EndDay|StartTime|EndTime</param>
    public void setShow(string msg) {
        string[] allLocalStr = new string[]{ string.Empty, string.Empty, string.Empty,string.Empty};
		// Strips the "?_||" marker, then copies at most four fields in order; missing fields stay
		// empty and extra ones are ignored, so "a|b" sets only the two day bounds.
		string[] msgs =msg.Replace("?_||",string.Empty).Split('|');
		int end = msgs.Length>allLocalStr.Length?allLocalStr.Length:msgs.Length;
		for(int i = 0; i<end;i++) {
			allLocalStr[i] = msgs[i];
			Debug.Log("allLocalStr[i]=="+allLocalStr[i]);
		}
		startDay = allLocalStr[0];
		endDay = allLocalStr[1];
        startTime = allLocalStr[2];
        endTime = allLocalStr[3];
	}

    /// <summary>
    /// 更新活动图标
    /// </summary>
    public void updateNetButton() {
        string currT = string.Empty;
        string currTSpecial = string.Empty;

        //X月X号 ~ X月X号 优先级大于每天开始结束时间
        if (!startDay.Equals(string.Empty) && !endDay.Equals(string.Empty)) {//如果在活动日期内，按天结算
            currTSpecial = DateTimeHelperClass.GetCurrentYMD();
            currT = DateTimeHelperClass.mmToTimeHHMMSS(DateTimeHelperClass.getCurrTimeMM);
            // Plain string comparison stands in for date comparison, so the bounds must use the
            // same zero-padded "yyyy-MM-dd HH:mm:ss" layout as the local clock; both bounds are
            // exclusive.
            if (currTSpecial.CompareTo(startDay) > 0 && currTSpecial.CompareTo(endDay) < 0) {
                if (!startTime.Equals(string.Empty) && !endTime.Equals(string.Empty)) {//如果没开始|如果结束了 Hide  
                    currT = DateTimeHelperClass.mmToTimeHHMMSS(DateTimeHelperClass.getCurrTimeMM);
                    // currT comes from UTC plus the fixed eight hour offset, not the device zone,
                    // so startTime and endTime must be HH:mm:ss in that offset.
                    if(currT.CompareTo(startTime) > 0 && currT.CompareTo(endTime) < 0) {
                        if (!this.gameObject.activeSelf) {
                            this.gameObject.SetActive(true);
                            // The label object is kept inactive when the button is shown; only its
                            // text is refreshed below.
                            text_time.gameObject.SetActive(false);
                        }
                        text_time.text = GetCountDownTime(currT, endTime);
                    } else if(this.gameObject.activeSelf){
                        this.gameObject.SetActive(false);
                        text_time.gameObject.SetActive(false);
                    }
                } else {//不在时间点里面
                    if (!this.gameObject.activeSelf) {
                        this.gameObject.SetActive(true);
                        text_time.gameObject.SetActive(false);
                    }
                    // Without daily times, the countdown runs from the local date and time to the
                    // end day instead.
                    text_time.text = GetCountDownTime(currTSpecial, endDay);
                }
            }
            else if (this.gameObject.activeSelf) {
                this.gameObject.SetActive(false);
                text_time.gameObject.SetActive(false);
            }
        }
        else if (!startTime.Equals(string.Empty) && !endTime.Equals(string.Empty)) {//如果在时间点之间 Show 否则 Hide
            currT = DateTimeHelperClass.mmToTimeHHMMSS(DateTimeHelperClass.getCurrTimeMM);
            if (currT.CompareTo(endTime) < 0 && currT.CompareTo(startTime) > 0) {
                if (!this.gameObject.activeSelf) {
                    this.gameObject.SetActive(true);
                    text_time.gameObject.SetActive(false);
                }
                text_time.text = GetCountDownTime(currT, endTime);
            } else if (this.gameObject.activeSelf) {
                this.gameObject.SetActive(false);
                text_time.gameObject.SetActive(false);
            }
        }
        else if (this.gameObject.activeSelf) {
            this.gameObject.SetActive(false);
            text_time.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 得到倒计时
    /// </summary>
    /// <param name="startT"></param>
    /// <param name="endT"></param>
    /// <returns></returns>
    private string GetCountDownTime(string startT, string endT) {
        // Parses with the current culture; a bare HH:mm:ss string takes today's date, so time-only
        // pairs differ by under a day.
        DateTime startTime = Convert.ToDateTime(startT);
        DateTime endTime = Convert.ToDateTime(endT);
        TimeSpan ts = endTime - startTime;

        StringBuilder sb = new StringBuilder();
        StringBuilder sb_d = new StringBuilder();
        StringBuilder sb_h = new StringBuilder();
        StringBuilder sb_m = new StringBuilder();
        StringBuilder sb_s = new StringBuilder();

        // Each part is zero-padded when below ten (or negative), giving DD:HH:MM:SS; a span of 1
        // day 2 h 3 min 4 s yields "01:02:03:04".
        if (ts.Days / 10 <= 0) {
            sb_d.Append("0" + ts.Days.ToString() + ":");
        } else {
            sb_d.Append(ts.Days.ToString() + ":");
        }

        if (ts.Hours/ 10 <= 0) {
            sb_h.Append("0" + ts.Hours.ToString() + ":");
        }else{
            sb_h.Append(ts.Hours.ToString() + ":");
        }

        if (ts.Minutes /10<= 0) {
            sb_m.Append("0" + ts.Minutes.ToString() + ":");
        } else {
            sb_m.Append(ts.Minutes.ToString() + ":");
        }

        if (ts.Seconds /10<= 0) {
            sb_s.Append("0" + ts.Seconds.ToString());
        }else{
            sb_s.Append(ts.Seconds.ToString());
        }
        sb.Append(sb_d);
        sb.Append(sb_h);
        sb.Append(sb_m);
        sb.Append(sb_s);
        return sb.ToString();
    }
}
