/*
 * Builds the recharge panel. Awake requests the shop background, spins BackGround as a loading
 * indicator and calls Init. Init takes the exchange-rate text out of a fixed tier string and turns
 * each tier into a CZPrefab tile with a box icon, plus a ZengSong badge when the tier has a bonus.
 * SetBGTex gets the background name and click event, loads the image from a cache folder or
 * downloads it, and stops the spin. ADTex_Click runs the stored event link.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using InterMsg;
using System.Text.RegularExpressions;
public class ChongZhi : MonoBehaviour {
	public UILabel DuiHuanLvLabel;

	public UITexture BackGround;
	public Transform RightPanel;
	public GameObject CZPrefab;
	public UIGrid mGrid;
	public GameObject ZENGSONG;
	public List<GameObject> BOX = new List<GameObject>();
	private string ADTexEvent = string.Empty;
	private List<string> mParam = new List<string>();
	void Awake () {
		Global.mInterClient.IconTalk("shopbg",string.Empty,"101");
		// Loading turns BackGround 8 degrees per call until a texture is set and CancelInvoke
		// stops it.
		InvokeRepeating("Loading",0,0.01f);
		Init();
	}
	void Loading () {
		BackGround.transform.Rotate(new Vector3(0,0,-8));
	}
	void SetBGTex(System.Object msg) {
		ADTexEvent = "event:local_czlj_panel";
		// Message format is name#event?rest; only the part before ? is used, and a missing #
		// throws.
		string tex = ((string)msg).Split('?')[0].Split('#')[0];
		ADTexEvent = ((string)msg).Split('?')[0].Split('#')[1];
		string cacheDir = Global.APP_Path + "/cache1/";
		string savepath = cacheDir + tex;
		// A name that resolves outside the cache folder sets savepath to null, so the image is
		// only downloaded, never read from or written to the cache.
		if(!IsInFolder(savepath,cacheDir)) {
			savepath = null;
		}
		if(savepath != null && System.IO.File.Exists(savepath)) {
			byte[] bytes = Global.ReadBytes(savepath);
			BackGround.mainTexture = Global.byte2texture(bytes);
			BackGround.MakePixelPerfect();
			BackGround.autoResizeBoxCollider = true;
			BackGround.ResizeCollider();
			CancelInvoke("Loading");
			BackGround.transform.localEulerAngles = Vector3.zero;
		} else {
			StartCoroutine(LoadTexture(Global.serverRes + tex,savepath));
		}
	}
	private static bool IsInFolder(string path,string folder) {
		try {
			string full = System.IO.Path.GetFullPath(path);
			// Ending the root with a separator keeps a sibling folder such as cache1x from
			// matching cache1; any path error counts as outside.
			string root = System.IO.Path.GetFullPath(folder).TrimEnd(System.IO.Path.DirectorySeparatorChar,System.IO.Path.AltDirectorySeparatorChar) + System.IO.Path.DirectorySeparatorChar;
			return full.StartsWith(root,System.StringComparison.Ordinal);
		} catch(System.Exception) {
			return false;
		}
	}
	public void ADTex_Click () {
		if(!string.IsNullOrEmpty(ADTexEvent)) {
			Global.uiMsgReceive._xmlDataParse.ParseLinkText(ADTexEvent,string.Empty,false,0);
		}
	}
	IEnumerator LoadTexture (string url,string savepath) {
		WWW ImgData = new WWW (url);
		yield return ImgData;
		if (ImgData.error != null) {
			Debug.Log("DownError:" + url);
		} else {
			BackGround.mainTexture = Global.byte2texture(ImgData.bytes);
			BackGround.MakePixelPerfect();
			BackGround.autoResizeBoxCollider = true;
			BackGround.ResizeCollider();
			CancelInvoke("Loading");
			BackGround.transform.localEulerAngles = Vector3.zero;
			if(!string.IsNullOrEmpty(savepath)) {
				Global.WriteBytes(savepath,ImgData.bytes);
			}
		}
	}
	private void Init() {
		string mFirstTip = string.Empty;
		
			// Tiers are symbol_money_yuanbao_bonus, separated by colons; the text between the hash
			// marks is the rate shown in DuiHuanLvLabel.
			mFirstTip = "￥_10_100_0:￥_30_300_0:￥_50_500_0:￥_100_1000_0:￥_200_2000_0:￥_500_5000_0:￥_1000_10000_0:￥_5000_50000_0#1 元 = 10 元宝#";
			
		string DuiHuanBili = string.Empty;
		// Lazy match between two hashes; each match is removed from the tier string, and if there
		// are several, only the last becomes the label.
		Regex tlf_pattern = new Regex("#(.*?)#");
		MatchCollection tlf_matches;
		tlf_matches = tlf_pattern.Matches(mFirstTip);
		if (tlf_matches.Count > 0)
		{
			foreach (Match match in tlf_matches)
			{
				DuiHuanBili = match.Value;
				DuiHuanBili = DuiHuanBili.Replace("#", "");
				mFirstTip = mFirstTip.Replace(match.Value, "");
			}
		}
		DuiHuanLvLabel.text = DuiHuanBili;
		PostBMPData(mFirstTip);
	}
	private void PostBMPData(string msg) {
		if(!string.IsNullOrEmpty(msg)) {
			string[] pages = msg.Split(':');
			for(int i = 0;i<pages.Length;i++) {
				if(!string.IsNullOrEmpty(pages[i])) {
					// Empty entries, such as one after a trailing colon, are skipped.
					mParam.Add(pages[i]);
				}
			}
			chongzhiInit();
		}
	}
	void chongzhiInit()
	{
		for (int i = 0; i < mParam.Count; ++i)
		{
			GameObject czprefab = (GameObject)Instantiate(CZPrefab);
			// CZPrefab.Start turns the index in this name into the goods ID; it runs after the
			// labels below are filled.
			czprefab.name = "CZPrefab" + i;
			czprefab.transform.parent = RightPanel;
			czprefab.transform.localScale = Vector3.one;
			czprefab.transform.localPosition = Vector3.zero;
			
			CZPrefab mPrefab = czprefab.GetComponent("CZPrefab") as CZPrefab;
			string[] allinfo = mParam [i].Split ('_');
			if (allinfo.Length > 1) {
				// The money label reads like ￥ 10, which CZPrefab later parses back into its
				// amount.
				mPrefab.mMoneyLabel.text = allinfo[0] + " " + allinfo[1];		
				float.TryParse (allinfo[1], out mPrefab.mMoney);
				if(allinfo.Length > 2) {
					mPrefab.mYuanBaoLabel.text = allinfo[2];
					float.TryParse (allinfo[2], out mPrefab.mYuanBao);
				}
			}
			
			int id = i;
			// Tiles past the eighth reuse BOX[7], so BOX needs eight entries once there are eight
			// or more tiers.
			if(i > 7) {
				id = 7;
			}
			GameObject mBox = (GameObject)Instantiate(BOX [id]);
			mBox.transform.parent = czprefab.gameObject.transform;
			mBox.transform.localScale = Vector3.one;
			mBox.transform.localPosition = new Vector3(-108,0,0);
			float mZengSong = 0f;
			// The bonus badge appears only when a fourth field parses to a positive number; every
			// tier in the fixed string has 0, so none shows.
			if(allinfo.Length > 3 && float.TryParse(allinfo[3],out mZengSong) && mZengSong>0f) {
				GameObject mZS = (GameObject)Instantiate(ZENGSONG);
				mZS.transform.parent = czprefab.gameObject.transform;
				mZS.transform.localScale = Vector3.one;
				mZS.transform.localPosition = new Vector3(-190,-48,0);
				mZS.GetComponent<ZengSong>().mYuanBaoLabel.text = allinfo[3];
			}
		}
		// Delayed 0.1 seconds so the grid lays out the newly added tiles.
		Invoke("Reposition",0.1f);
	}
	void Reposition() {
		mGrid.Reposition();
	}

	public void PlaySound()
	{
		Global.OpenCloseSound();
	}
}
