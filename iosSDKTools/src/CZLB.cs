/*
 * Shows one cumulative-recharge reward row. SetDate reads a message of the form
 * "state_total#idxcount_idxcount", then sets the claim button or the claimed marker, prints the
 * required amount and builds one SevenDayItem per reward. Each item's descriptor is read from
 * Global.mInterClient.mItemDesp2 under a lock; if it is missing, it is requested and
 * UpdataInterDef/RefreshItemDef check again every half second. Icons load asynchronously into
 * LoadDone/LoadDone2, which share the ItemMat cache so each icon ID gets one material. Item_Click
 * moves the shared SelectedEffect onto the clicked item, and Update animates it once SetDate has
 * assigned its atlas.
 */
using UnityEngine;
using InterMsg;
using System.Collections;
using System.Collections.Generic;
using ZalvaNo;

public class CZLB : MonoBehaviour {
	public UILabel TopTip1;
	public UILabel Need;
	public UILabel TopTip2;
	public Transform Item;
	public GameObject ItemPrefab;
	public GameObject YLQ;

	public Shader Item_Shader;
	public UISprite LQButton;
	public UISprite SelectedEffect;
	public UIMsgReceive _UIMsgReceive;
	public int DuiHuanLv;
	public string BTMsg = string.Empty;
	/// <summary>
	/// Frame index 1 to 4 of the selection animation; Update wraps 4 back to 1.
	/// </summary>
	private int SelectedState = 1;
	private List<SevenDayItem> Items = new List<SevenDayItem>();
	/// <summary>
	/// Materials keyed by icon ID, shared by LoadDone and LoadDone2, so repeated icons reuse one
	/// material instead of getting one each.
	/// </summary>
	private Dictionary<string, Material> ItemMat = new Dictionary<string, Material>();
	private class LoadParam {
		public string IconID; public UITexture ItemTex;
	}
	void Awake() {
		SelectedEffect.gameObject.SetActive(false);
	}
	private float mTime;
	void Update() {
		// The atlas is only assigned in SetDate, so the animation does not run before data
		// arrives.
		if(SelectedEffect.atlas != null) {
			// Unscaled time keeps the animation running while Time.timeScale is zero.
			mTime += Time.unscaledDeltaTime;
			if(mTime >= _UIMsgReceive.SelectedEffectTime) {
				mTime = 0f;
				SelectedState += 1;
				if(SelectedState > 4) {
					SelectedState = 1;
				}
				// Produces sprite names 0001 through 0004; with SelectedEffectTime of 0.1, each
				// frame shows for about a tenth of a second and the cycle repeats every 0.4
				// seconds.
				SelectedEffect.spriteName = "000" + SelectedState.ToString();
			}
		}
	}
	public void SetDate(string msg) {
		SelectedEffect.atlas = _UIMsgReceive.SelectedEffect;
		// The token before the first underscore picks the state: O shows the YLQ marker instead of
		// the button, E gives the button the lingqu_a sprite, and any other value gives lingqu_b.
		if(msg.Split('#')[0].Split('_')[0] == "O") {
			YLQ.SetActive(true);
		} else {
			if(msg.Split('#')[0].Split('_')[0] == "E") {
				LQButton.spriteName = "lingqu_a";
			} else {
				LQButton.spriteName = "lingqu_b";
			}
			LQButton.gameObject.SetActive(true);
		}
		int SumC_num = -1;
		// An unparsable total makes TryParse set 0, so Need shows 0; a first segment with no
		// underscore throws here instead.
		int.TryParse(msg.Split('#')[0].Split('_')[1],out SumC_num);
		TopTip1.text = "[b59a52]累计充值满[-]";
		Need.bitmapFont = Global.RankFont;
		// Integer division by DuiHuanLv: a total of 1000 at a rate of 10 shows 100, and 1005 also
		// shows 100; a rate of zero throws DivideByZeroException.
		Need.text = (SumC_num / DuiHuanLv).ToString();
		TopTip2.text = "[b59a52]元即可领取:[-]";
		// Places the second tip 4 units past the right edge of the rendered amount, at a fixed
		// height of 165, so the sentence reads on without a gap whatever the number's width.
		TopTip2.transform.localPosition = new Vector3(Need.transform.localPosition.x + Need.localSize.x + 4f,165f,0);
		// Rewards are separated by underscores, each a type ID and a count joined by x; the first
		// empty entry ends the loop, so a trailing underscore adds nothing.
		string[] item = msg.Split('#')[1].Split('_');
		for(int jj = 0;jj < item.Length; jj++) {
			if(string.IsNullOrEmpty(item[jj])) {
				break;
			}
			GameObject obj = Instantiate(ItemPrefab);
			obj.transform.parent = Item.transform;
			obj.transform.localScale = Vector3.one;
			// Items are laid out left to right, 125 units apart by index.
			obj.transform.localPosition = new Vector3(125 * jj,0,0);
			SevenDayItem SDI = obj.GetComponent<SevenDayItem>();
			SDI.init(gameObject,int.MaxValue);
			SDI.Num.text = item[jj].Split('x')[1];
			bool found = false;
			lock(Global.mInterClient.mItemDesp2) {
				int typeId = -1;
				// An unparsable type ID makes TryParse set 0, which then becomes the object name
				// and the dictionary key looked up.
				int.TryParse(item[jj].Split('x')[0],out typeId);
				obj.name = typeId.ToString();
				if(Global.mInterClient.mItemDesp2.ContainsKey(typeId)) {
					found = true;
					SDI.TypeID = typeId;
					Items.Add(SDI);
					string icon = ToolsID2String.tran(Global.mInterClient.mItemDesp2[typeId].mIconID);
					SDI.ItemEffect.atlas = _UIMsgReceive.Res_ItemEffect;
					SDI.OpenEffect = true;
					SDI.StartLoading = true;
					// Random.Range with int arguments excludes the upper bound, so the effect ID
					// is 0 to 3.
					SDI.mEffectID = Random.Range(0,4);
					int quality = Global.mInterClient.mItemDesp2[typeId].mQuality;
					SDI.EffectColor = EquipUtil.GetEffectColor(quality);
					// A quality with no effect color turns the glow off.
					if(SDI.EffectColor.Equals(string.Empty)) {
						SDI.OpenEffect = false;
					}
					string iconurl = "data/i/" + icon + ".png";
					LoadParam param = new LoadParam();
					param.IconID = icon;
					param.ItemTex = SDI.ItemTex;
					Global.netload.LoadData(iconurl,LoadDone,param,false);
				}
				// Unknown type: asks the client for the descriptor and checks again after half a
				// second through UpdataInterDef; until then the item shows its count but no icon.
				if(!found) {
					Global.mInterClient.GetItemDesp(typeId,string.Empty);
					Dictionary<string,object> mTmp = new Dictionary<string, object>();
					mTmp.Add("typeid",typeId);
					mTmp.Add("mItem",SDI);
					StartCoroutine("UpdataInterDef",mTmp);
				}
			}
		}
	}
	/// <summary>
	/// Decodes the downloaded bytes into a texture. If a material for this icon ID already exists,
	/// it is reused and the new texture is destroyed; otherwise a new Item_Shader material is made
	/// and cached. Null bytes or a failed decode leave the item unchanged.
	/// </summary>
	void LoadDone(System.Object retValue, object param) {
		byte[] bytes = (byte[])retValue;
		LoadParam mParam = (LoadParam)param;
		if(bytes != null) {
			Texture2D pngTexture = Global.byte2texture(bytes);
			if(pngTexture != null) {
				if(ItemMat.ContainsKey(mParam.IconID)) {
					mParam.ItemTex.material = ItemMat[mParam.IconID];
					Destroy(pngTexture);
				} else {
					Material mat = new Material(Item_Shader);
					mat.mainTexture = pngTexture;
					mParam.ItemTex.material = mat;
					ItemMat[mParam.IconID] = mat;
				}
				pngTexture = null;
			} 
			bytes = null;
		}
	}
	/// <summary>
	/// Plays the click sound and sends the jfdh icon talk with BTMsg as its parameter.
	/// </summary>
	private void LingQing() {
		Global.OpenCloseSound();
		Global.mInterClient.IconTalk("jfdh",string.Empty,BTMsg);
	}
	/// <summary>
	/// Opens the tip panel for the clicked item and moves SelectedEffect onto it, with the same
	/// parent and scale and an offset of 48 units times the item's x scale, so the effect lines up
	/// on scaled rows.
	/// </summary>
	void Item_Click(GameObject obj) {
		SevenDayItem item = obj.GetComponent<SevenDayItem>();
		_UIMsgReceive.itemTipPanel.Init(new InterItem { mTypeID = item.TypeID, mPosition = item.Pos },item.Pos,string.Empty,true,true);
		_UIMsgReceive.itemTipPanel.mTargetTip = SelectedEffect.gameObject;
		SelectedEffect.gameObject.transform.parent = obj.transform.parent;
		SelectedEffect.gameObject.transform.localScale = new Vector3(obj.transform.localScale.x,
		                                                             obj.transform.localScale.y,
                                                      	             obj.transform.localScale.z);
		SelectedEffect.gameObject.transform.localPosition = new Vector3(obj.transform.localPosition.x + 48 * obj.transform.localScale.x,
		                                        						obj.transform.localPosition.y,
                                                      					obj.transform.localPosition.z);
		SelectedEffect.gameObject.SetActive(true);
	}
	IEnumerator UpdataInterDef (System.Object param)
	{
		yield return new WaitForSeconds(0.5f);
		RefreshItemDef (param);
	}
	/// <summary>
	/// Repeats the found branch of SetDate. On a miss it restarts UpdataInterDef, so it keeps
	/// checking every half second until the descriptor arrives or the coroutine stops with the
	/// object.
	/// </summary>
	private void RefreshItemDef(System.Object tmp)
	{
		Dictionary<string,object> param = (Dictionary<string,object>)tmp;
		int typeid = (int)param["typeid"];
		SevenDayItem mItem = (SevenDayItem)param["mItem"];
		bool found = false;
		lock(Global.mInterClient.mItemDesp2) {
			if(Global.mInterClient.mItemDesp2.ContainsKey(typeid)) {
				found = true;
				mItem.TypeID = typeid;
				Items.Add(mItem);
				string icon = ToolsID2String.tran(Global.mInterClient.mItemDesp2[typeid].mIconID);
				mItem.ItemEffect.atlas = _UIMsgReceive.Res_ItemEffect;
				mItem.OpenEffect = true;
				mItem.StartLoading = true;
				mItem.mEffectID = Random.Range(0,4);
				int quality = Global.mInterClient.mItemDesp2[typeid].mQuality;
				mItem.EffectColor = EquipUtil.GetEffectColor(quality);
				if(mItem.EffectColor.Equals(string.Empty)) {
					mItem.OpenEffect = false;
				}
				string iconurl = "data/i/" + icon + ".png";
				LoadParam mParam = new LoadParam();
				mParam.IconID = icon;
				mParam.ItemTex = mItem.ItemTex;
				Global.netload.LoadData(iconurl,LoadDone2,mParam,false);
			}
			if(!found) {
				param = new Dictionary<string, object>();
				param.Add("typeid",typeid);
				param.Add("mItem",mItem);
				StartCoroutine("UpdataInterDef",param);
			}
		}
	}
	/// <summary>
	/// Same as LoadDone and fills the same ItemMat cache.
	/// </summary>
	void LoadDone2(System.Object retValue, object param) {
		byte[] bytes = (byte[])retValue;
		LoadParam mParam = (LoadParam)param;
		if(bytes != null) {
			Texture2D pngTexture = Global.byte2texture(bytes);
			if(pngTexture != null) {
				if(ItemMat.ContainsKey(mParam.IconID)) {
					mParam.ItemTex.material = ItemMat[mParam.IconID];
					Destroy(pngTexture);
				} else {
					Material mat = new Material(Item_Shader);
					mat.mainTexture = pngTexture;
					mParam.ItemTex.material = mat;
					ItemMat[mParam.IconID] = mat;
				}
				pngTexture = null;
			} 
			bytes = null;
		}
	}
}
