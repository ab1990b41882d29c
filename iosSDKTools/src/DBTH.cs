/*
 * Lists claimable rewards from server talk messages. While enabled it listens on the system notify
 * callback. For window 72, talk 100 rebuilds the DBTHObj rows and talk 1 updates one row's button
 * state.
 */
using UnityEngine;
using System.Collections.Generic;
using ZalvaNo;
using InterMsg;
public class DBTH : MonoBehaviour {
	private const int IconTalkMsgID = EventKey.SysNotifyCallBack;
	private const int RefreshTalkID = 1;
	public Transform DragPanel;
	public GameObject DragPrefab;
	public List<DBTHObj> AllDrags = new List<DBTHObj>();
	public UIScrollBar mScrollBar;
	void OnEnable()
	{
		MsgDispatch.AddListener(IconTalkMsgID,IconTalk);
	}
	void OnDisable()
	{
		MsgDispatch.RemoveListener(IconTalkMsgID,IconTalk);
	}
	void Start () {
		Global.mInterClient.IconTalk("dblb",string.Empty,"100");
		mScrollBar.barSize = 0.1371428f;
		mScrollBar.Velvovan_IsChange = true;
	}
	void IconTalk(System.Object param)
	{
		Dictionary<System.Object,System.Object> objParam = (Dictionary<System.Object,System.Object>)param;
		// Messages for other windows or talk IDs are ignored.
		if((int)objParam["windowid"] == 72) {
			switch((int)objParam["talkid"]) {
			case 100:
				SetRightPanel((string)objParam["msg"]);
				break;
			case RefreshTalkID:
				RefreshData((string)objParam["msg"]);
				break;
			}
		}
	}
	void SetRightPanel(string msg)
	{
		// Messages without ? are ignored; before it, rows are separated by semicolons.
		if(msg.Contains("?")) {
			msg = msg.Split('?')[0];
			ClearParam();
			string[] drags = msg.Split(';');
			for(int i = 0; i < drags.Length; i++) {
				if(!string.IsNullOrEmpty(drags[i])) {
					GameObject prefab = Instantiate(DragPrefab);
					prefab.transform.parent = DragPanel;
					prefab.transform.localScale = Vector3.one;
					// Rows are placed 130 units apart by index, so an empty entry leaves a gap.
					prefab.transform.localPosition = new Vector3(0,i * -130);
					DBTHObj dth = prefab.GetComponent<DBTHObj>();
					AllDrags.Add(dth);
					dth.SetData(drags[i]);
				}
			}	
			// An empty list tells the player every reward has been claimed.
			if(AllDrags.Count == 0) {
				Global.Alert("所有奖励均已领取！");
			}
		}
	}
	void RefreshData(string msg)
	{
		if(msg.Contains("?")) {
			msg = msg.Split('?')[0];
			// Refresh format is event_param_state?. Only the first row matching both event and
			// param is updated, a missing state leaves it unchanged, and an unparsable state
			// passes 0.
			string Event = msg.Split('_')[0];
			string Parm = msg.Split('_')[1];
			for(int i=0;i<AllDrags.Count;i++) {
				if(AllDrags[i].ButtonEvent == Event && AllDrags[i].ButtonMSG == Parm) {
					if(msg.Split('_').Length > 2) {
						int state = 0;
						int.TryParse(msg.Split('_')[2],out state);
						AllDrags[i].RefreshButton(state);
					}
					break;
				}
			}
		}
	}
	void ClearParam() 
	{
		for(int i=0;i<AllDrags.Count;i++) {
			Destroy(AllDrags[i].gameObject);
		}
		AllDrags.Clear();
		mScrollBar.value = 0;
	}
}
