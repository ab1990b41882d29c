/*
 * Bridges Unity and the native iOS SDK. On start it registers a receiver object and method name.
 * Native code then reports login and payment results to ReceiveiosBackInfo as one '&'-separated
 * message. A successful login is passed field by field to the game backend by the EnterGame
 * coroutine, and a backend reply of exactly "success" hands control to UIMsgReceive.
 * GetSwitchString fetches a switch string from the backend with a blocking request. SDKBackPayInfo
 * packs an order into an '&'-joined string.
 */
namespace iosSDKTools
{
	using System;
	using System.Collections.Generic;
	using System.Net;
	using System.Text;

	using UnityEngine;

	//代表调用IOSSDK的扩展类。在这个里面添加所有和IOSSDK相关的调用。unity和sdk打通量要被编写到这个里面。
	public class SDKToolsForIOS : MonoBehaviour
	{
		#region IOSSDK方法
		//初始化unity需要的IOSSDK参数
		[System.Runtime.InteropServices.DllImport("__Internal")]
		private static extern void initParmas_(string receiveObj, string receiveMethodName);
		//登陆接口
		[System.Runtime.InteropServices.DllImport("__Internal")]
		private static extern void sdktoLogin_();
		//支付接口
		[System.Runtime.InteropServices.DllImport("__Internal")]
		private static extern void sdktoPay_(string goodsName, string goodsPrice, string goodsDesc, string extendInfo, string productId , string payType);

		#endregion

		/// <summary>
		/// Each value equals the opcode carried in the first '&amp;' field of a native callback
		/// message.
		/// </summary>
		private enum State
		{
			//失败
			loginFailed = 0,

			//成功
			loginSuccessed = 1,

			//取消
			loginCancel = 2,

			//退出
			loginExit = 3,

			//成功
			paySuccess = 4,

			//失败
			payFailed = 5
		}

		/// <summary>
		/// The method name passed here must stay in step with ReceiveiosBackInfo's name.
		/// </summary>
		private void Start()
		{
			//unity登陆时候调用
			this.InitIOSSDK("SDKBackMsg", "ReceiveiosBackInfo");
		}

		//初始化sdkInit

		//防止编辑器报错
		public void InitIOSSDK(string objName, string receiverMethodName)
		{
		   
		}

		//Unity调用sdk登陆方法 
		public static void IOSLoginingbySDK()
		{
			if (Application.platform != RuntimePlatform.OSXEditor)
			{
				MonoBehaviour.print("unity 开始调用 IOSLogin");
			   
			}
		}

		//Unity调用sdk打开支付渠道 IOSPaybySDK
		public static void IOSPaybySDK(SDKBackPayInfo orderInfo)
		{
			if (Application.platform != RuntimePlatform.OSXEditor)
			{
				
			}
		}

		// 获取开关信息 
		public static string GetSwitchString()
		{
			string strUrl = "http://app.example/sdk.php/SwitchPay/switchpay?game_id=26";
			WebClient wc = new WebClient();
			// The download is synchronous: it blocks the caller until the response arrives, and
			// WebClient errors surface as exceptions.
			byte[] data = wc.DownloadData(strUrl);
			string switchString = System.Text.Encoding.UTF8.GetString(data);

			//将\n 替换为空
			string switchAvailable = switchString.Replace("\n", string.Empty);

			return switchAvailable;
		}

		/// <summary>
		/// IOS充值回调
		/// </summary>
		/// <param name="msg"></param>
		public void ReceiveiosBackInfo(string msg)
		{
			MonoBehaviour.print("IOS 回调 Unity 成功！");

			// 使用 & 分割字符串
			string[] strs = msg.Split('&');
			int opcode = 0;
			// A missing or non-numeric opcode leaves opcode at 0, which takes the loginFailed
			// branch.
			int.TryParse(strs[0], out opcode);

			// 根据返回的 操作标志 来决定做什么
			switch (opcode)
			{
				case (int)State.loginSuccessed:
					// 登陆游戏的逻辑方法
					// user_id 和 user_token 放到字典中 传到QS_IOS后台
					Dictionary<string, string> dic = new Dictionary<string, string>();
					// Fields after the opcode are key:value pairs, and each must contain ':'. For
					// example, "1&uid:42&token:ab" gives {uid: 42, token: ab}. Any text after a
					// second ':' in a field is dropped.
					for (int i = 1; i < strs.Length; i++)
					{
						string[] temp = strs[i].Split(':');
						if (temp != null)
						{
							//当key有重复的时候会抛出异常
							dic.Add(temp[0], temp[1]);
						}
					}

					MonoBehaviour.print(msg);

					// This throws if the message carried no uid field.
					SDKBackLoginInfo.MLogName = dic["uid"];

					// The whole dictionary, uid included, is posted to the backend.
					this.StartCoroutine(this.EnterGame(dic));
					break;
				case (int)State.loginFailed:
					break;
				case (int)State.loginCancel:
					break;
				case (int)State.loginExit:
					break;
				case (int)State.paySuccess:
					MonoBehaviour.print("支付成功，回调成功");
					MonoBehaviour.print(msg);
					break;
				case (int)State.payFailed:
					MonoBehaviour.print("支付失败，回调成功");
					break;
				default:
					break;
			}
		}

		//将支付结果回调给sdk接口，sdk返回用户充值的详细信息
		private System.Collections.IEnumerator PostPayBackInfotoWebSerives()
		{
			MonoBehaviour.print("支付回调");
			WWWForm _form = new WWWForm();

			// 回调后台站点 
			using (WWW hs = new WWW("http://center.game-backend.example/iface/quicksdk/pay.php", _form))
			{
				yield return hs;
			}
		}

		/// <summary>
		/// IOS登陆回调
		/// </summary>
		/// <param name="loginFields"></param>
		/// <returns></returns>
		private System.Collections.IEnumerator EnterGame(Dictionary<string, string> loginFields) 
		{
			WWWForm _form = new WWWForm();
			// SDK账号
			foreach (var key in loginFields.Keys)
			{
				// Each login field is sent as a form field of the same name.
				_form.AddField(key, loginFields[key]);
			}

			// SDK回调后台站点
			using (var www = new WWW("http://center.game-backend.example/iface/quicksdk/sdklogin.php", _form))
			{
				// Resumes once the request finishes; the using block disposes the request
				// afterwards.
				yield return www;
				MonoBehaviour.print(www.text);
				if (www.error == null)
				{
					// Only a body of exactly "success" proceeds, and any other reply is only
					// printed.
					if (www.text == "success")
					{
						UIMsgReceive.instance.SDK_BtnClick();

					}
				}
				else
				{
					Debug.Log("www error = " + www.error);
				}
			}
		}
	}

	//SDK支付回调消息
	public class SDKBackPayInfo
	{
		public string goodsPrice;//要购买的道具的价格
		public string goodsName;//要购买的道具的名称
		public string goodsDesc;//要购买的道具的描述
		public string product_id;//苹果内购的唯一编号
		public string extendInfo;//游戏服务器的extendInfo

		public int  payresult;//1成功  2失败  3取消 

		public SDKBackPayInfo()
		{
		}

		public string GetOrderInfos()
		{
			// The order is name, price, desc, extendInfo, product_id, which differs from the field
			// order. For example, this gives "Gem&6&60 gems&ext&p1".
			return string.Format("{0}&{1}&{2}&{3}&{4}",
				this.goodsName,
				this.goodsPrice,
				this.goodsDesc,
				this.extendInfo,
				this.product_id);
		}
	}

}
