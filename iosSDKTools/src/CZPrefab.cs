/*
 * Handles one purchase tile in the recharge panel. Start takes the tile's goods ID from its object
 * name, and the yuanbao count and price from labels that ChongZhi fills in before Start runs. A
 * click calls chongzhi, which runs QuickPay and then plays the click sound. QuickPay builds a
 * quicksdk order with a signed extras string and passes it to EventHandle.Instance.Pay as a
 * coroutine. The other coroutines build orders a different way: through OwnSdk after discount and
 * order requests, or through iosSDKTools.SDKToolsForIOS using mMoney as the price.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ZalvaNo;
using InterMsg;
using System;
using System.Security.Cryptography;

public class CZPrefab : MonoBehaviour {
	public UILabel mMoneyLabel;
	public UILabel mYuanBaoLabel;
	public float mMoney;
	public float mYuanBao;

	Recieve m_Recieve;
	string goldID;
	int count;
	float discount = 0f;
	private double amount;
	void Start()
	{
		// A tile named CZPrefab3 gets goldID 3; ChongZhi names tiles by index, so the ID follows
		// the tier order.
		goldID = (this.gameObject.name).Replace("CZPrefab","");
		int.TryParse(mYuanBaoLabel.text,out count);
		// The label reads like ￥ 10; removing the currency sign leaves a leading space, which
		// double.TryParse accepts, so amount becomes 10. A failed parse leaves 0.
		double.TryParse(mMoneyLabel.text.Replace("￥",""), out amount);
	}


	void chongzhi()
	{
		ChargeYuanBao();
		PlaySound();
	}

	void ChargeYuanBao(){
		QuickPay();
	}
    System.Collections.IEnumerator WWWGetOrdierID1() {
        WWWForm disForm = new WWWForm();
        disForm.AddField("game_id", "25");
        disForm.AddField("user_id", DisplayMap.mLoginName);
        WWW www = new WWW("http://sdk-platform.example/sdk.php/Discount/discount", disForm);
        yield return www;
        // The discount is parsed and the order request started only after a successful response;
        // an unparsable body sets discount to 0.
        if (www.error == null && www.text != null) {
            float.TryParse(www.text, out discount);
            StartCoroutine(WWWGetOrdierID());
        }
    }
	System.Collections.IEnumerator WWWGetOrdierID() {
		WWWForm form = new WWWForm();
		Debug.Log (string.Format ("PID={0}&SID={1}&UID={2}",DisplayMap.mServerId,DisplayMap.mServerId,DisplayMap.mLoginName) + DisplayMap.mServerId);
		form.AddField ("pid", DisplayMap.mServerId);
		form.AddField ("sid", DisplayMap.mServerId);
		form.AddField ("uid", DisplayMap.mLoginName);
        using (WWW www = new WWW("http://center.game-operator.example/iface/quicksdk/ordercreate.php", form))
        {
            yield return www;
            if (www.error != null)
            {
                Debug.Log("WWWERROR:" + www.error);
            }
            else
            {
                Debug.Log("Unity 成功获取订单号:" + www.text);
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                int Channel = OwnSdk.Instance.ChangeQudaoKey();
                double scale1 = count / amount;

                Debug.Log("sb订单：" + sb.ToString());
                OwnSdk.Instance.toRequsetSDK_Pay(sb.ToString());
             }
		 }
	}
	IEnumerator GetDiscount () {
			float discount = 1f;
			MonoBehaviour.print ("当前折扣：=====" + discount);
			iosSDKTools.SDKBackPayInfo orderInfo = new iosSDKTools.SDKBackPayInfo();
			// Price in hundredths of the currency unit, with the local discount of 1: mMoney 10
			// gives 1000.
			orderInfo.goodsPrice = (((float)mMoney) * 100 * discount).ToString();
			orderInfo.goodsName = "元宝X" + mYuanBao;
			orderInfo.goodsDesc = "元宝X" + mYuanBao;
			orderInfo.product_id = goldID;
			orderInfo.extendInfo = string.Format("s={0}|c={1}|p={2}|u={3}", DisplayMap.mServerId,"2004",((InterMsg.InterGhost)Global.mInterClient.mMainCharacter).mName,DisplayMap.mLoginName);
			print ("=============================分割线==========================\n" + orderInfo.GetOrderInfos ());
            iosSDKTools.SDKToolsForIOS.IOSPaybySDK(orderInfo);

        yield return null;
	}
	IEnumerator PayChengHao () {
			iosSDKTools.SDKBackPayInfo orderInfo = new iosSDKTools.SDKBackPayInfo();
			// Unlike GetDiscount, the price here is mMoney itself, not multiplied by 100.
			orderInfo.goodsPrice = mMoney.ToString();
			orderInfo.extendInfo = string.Format("s={0}|p={1}|c={2}|u={3}", DisplayMap.mServerId, ((InterMsg.InterGhost)Global.mInterClient.mMainCharacter).mName, "40002", DisplayMap.mLoginName);
			print ("=============================分割线==========================\n" + orderInfo.GetOrderInfos ());
			iosSDKTools.SDKToolsForIOS.IOSPaybySDK(orderInfo);
			yield return null;
	}

	IEnumerator getIOSPayKey()
	{
		WWWForm form = new WWWForm();
		form.AddField ("function", "getIOSPayKey");
		form.AddField ("type", "ios");
		form.AddField ("channel",quicksdk.QuickSDK.getInstance().channelType());
		WWW www = new WWW("http://203.0.113.10:8082/api/payment/",form);
		yield return www;
	}

		

		void QuickPay () {
			quicksdk.OrderInfo orderInfo = new quicksdk.OrderInfo ();
			MD5 md5obj = MD5.Create ();
			// Converts the current UTC ticks to whole seconds since the Unix epoch by subtracting
			// the epoch's tick count and dividing by ten million.
			long ticks = (DateTime.Now.ToUniversalTime ().Ticks - 621355968000000000) / 10000000;
			// The same server ID is added twice; a non-numeric server ID makes long.Parse throw
			// before any order is built.
			long time = ticks + long.Parse (DisplayMap.mServerId) + long.Parse (DisplayMap.mServerId);
			byte[] sdk_sign_before = System.Text.Encoding.UTF8.GetBytes (time.ToString ());
			byte[] result = md5obj.ComputeHash (sdk_sign_before);
			System.Text.StringBuilder sb = new System.Text.StringBuilder ();
			// Lowercase hex of the MD5 digest, 32 characters.
			for (int i = 0; i < result.Length; i++) {
		    	sb.Append (result [i].ToString ("x2"));
			}
			string sign = sb.ToString ();

	    	// With count 100 and amount 10, scale is 10 yuanbao per unit and the price per yuanbao
	    	// is 0.1; an amount of 0 makes scale infinite.
	    	double scale = count / amount;
			double discount = amount / count;

			int CurrentChannel = quicksdk.QuickSDK.getInstance ().channelType ();
			// Channel 29 takes its goods ID from a fixed table keyed by yuanbao amount; an amount
			// not in the table leaves the ID empty.
			if (CurrentChannel == 29) {
				string product_id = "";
				switch ((int)mYuanBao) {
				case 100:
					product_id = "134006";
					break;
				case 300:
					product_id = "134007";
					break;
				case 500:
					product_id = "134008";
					break;
				case 1000:
					product_id = "134009";
					break;
				case 2000:
					product_id = "134010";
					break;
				case 5000:
					product_id = "134011";
					break;
				case 10000:
					product_id = "134012";
					break;
				case 50000:
					product_id = "134013";
					break;
				default:
					break;
				}
				orderInfo.goodsID = product_id;
			} else {
				// Other channels use the tile ID with 1 appended, so tile 3 sends 31.
				orderInfo.goodsID = goldID + "1";
			}
			orderInfo.goodsName = "元宝";
			orderInfo.amount = amount;
			orderInfo.count = count;
			// The extras carry ticks, not the summed time value that was hashed into sign.
			orderInfo.extrasParams = string.Format ("sid={0}|platid={1}|time={2}|sign={3}|scale={4}|player={5}", DisplayMap.mServerId, DisplayMap.mServerId, ticks, sign, scale, ((InterMsg.InterGhost)Global.mInterClient.mMainCharacter).mName);
			orderInfo.callbackUrl = "http://center.game-operator.example/iface/quicksdk/pay.php";
			orderInfo.price = discount;
			orderInfo.quantifier = "个";
			orderInfo.goodsDesc = string.Format("购买" + count + "元宝");
			// The alert shows only when EventHandle.Instance.isAlert is set; the log line below
			// always runs.
			if (EventHandle.Instance.isAlert) {
				Global.Alert ("商品ID：" + goldID + "1" + "amount:" + amount + "count:" + count + "prace:"+orderInfo.price);
			}

			Debug.Log ("商品ID：" + goldID + "1" + "amount:" + amount + "count:" + count + "prace:"+orderInfo.price);
			StartCoroutine (EventHandle.Instance.Pay (orderInfo));
		}
	void PlaySound()
	{
		Global.OpenCloseSound();
	}
}
