/*
 * Keeps static state shared across the game: the network client, the GameObjects that receive game
 * and UI messages, server settings, UI fonts, atlases and click sounds. It also holds stand-alone
 * helpers for number formatting, hex switch strings, screen-to-game coordinates, XML lookup, file
 * IO and logo layout. All four sound methods drive the one UIOpen AudioSource and stop whatever it
 * is playing before swapping the clip, so the last call wins. Callers must assign UIOpen, the clip
 * fields, mUIReceive and mInterClient before the helpers that read them. The classes after Global
 * hold plain integer and string constants.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml;
using InterMsg;
using InterSource;
using System.IO;

/// <summary>
/// 全局变量
/// </summary>
public class Global
{
    /// <summary>
    /// IsBagFull counts the item table of this client's main character, so this field must be set
    /// before that call.
    /// </summary>
    public static InterClient mInterClient;
    public static GameObject mGameReceive;  //接受游戏消息
    /// <summary>
    /// Alert sends its notices here, and when this is null they are dropped without any error.
    /// </summary>
    public static GameObject mUIReceive;    //接受ui消息

    public static UIMsgReceive uiMsgReceive;//接受消息。与mUIReceive合并
    public static AudioSource UIOpen;
    
    /// <summary>
    /// Created once by the static initializer and shared by every caller.
    /// </summary>
    public static NetLoadData netload = new NetLoadData();

    //资源路径
    public static string APP_Path = Application.persistentDataPath;   //可写的数据目录
    public static string AF_PATH;
    public static string ASSERT_PATH;
    public static string INTER_ASSET_PATH;
    public static UnityEngine.TextureFormat TextureFormatMode;
    //服务器地址
    public static string server = "203.0.113.10";
    public static string serverIP = "203.0.113.10";
    public static int serverPort = 6999;

    public static string serverkey = "YOUR_SERVER_KEY";

    public static string serverRes = "203.0.113.10";
    public static string platAsset = "";            //资源子目录

    //临时用图片
    public static Texture2D BlankBg;

    //声音
    public static AudioClip buttonsound;
    public static AudioClip interfacesound;
    public static AudioClip mTabClickSound;
    public static AudioClip skillPageSound;

    //字库
    public static UIAtlas ItemAtlas;
    public static UIAtlas gameUI2;
    public static UIFont mFont14;
    public static UIFont RankFont;
    public static UIFont ShouChongFont;
    public static UIFont LiBaoMoney;
    public static UIFont QiangHuaFont;
    public static UIFont UpGradeFont;
    public static UIFont ZDLFont;


    //获取未成年标记值
    private static string mIsChild="100";

    /// <summary>
    /// 是否是未成年保存标记值。
    /// 100:已成年；101：未成年
    /// </summary>
    public static int isChild
    {
        get
        {
            // Parses the backing string on every read. With the default "100" it yields 100, and a
            // non-numeric value would make Convert.ToInt32 throw FormatException.
            return Convert.ToInt32(mIsChild);
        }
    }

    //是否替换默认名字
    public static bool ReplaceWelcomeName = true;

    //最近聊天内容保存
    public static string saveLastWords;
    public static string saveLastName;
    public static int lastChatType;

    /// <summary>
    /// Plays the button clip through the shared UIOpen source. Playback is stopped first, so the
    /// previous clip is cut off even when the stored preference then skips playing.
    /// </summary>
    public static void OpenCloseSound()
    {
        if (UIOpen != null)
        {
            if (UIOpen.isPlaying)
            {
                UIOpen.Stop();
            }
            // A stored value of 1 under this key skips playback. A missing key reads as 0, so the
            // clip plays.
            if (PlayerPrefs.GetInt("isIncidentalMusicOn") == 1) return;
            UIOpen.clip = buttonsound;
            UIOpen.volume = 0.5f;
            // A spatialBlend of 0 makes the source fully 2D, so its loudness does not depend on
            // where the listener is.
            UIOpen.spatialBlend = 0;
            // A disabled source keeps the newly assigned clip but is not started.
            if (UIOpen.enabled)
            {
                UIOpen.Play();
            }
        }
    }

    /// <summary>
    /// Follows the same steps as OpenCloseSound but uses the interface-open clip.
    /// </summary>
    public static void UIOpenSound()
    {
        if (UIOpen != null)
        {
            if (UIOpen.isPlaying)
            {
                UIOpen.Stop();
            }
            if (PlayerPrefs.GetInt("isIncidentalMusicOn") == 1) return;
            UIOpen.clip = interfacesound;
            UIOpen.volume = 0.5f;
            UIOpen.spatialBlend = 0;
            if (UIOpen.enabled)
            {
                UIOpen.Play();
            }
        }
    }

    /// <summary>
    /// Unlike the two methods above, this method and PlaySkillPageSound do not check the
    /// isIncidentalMusicOn preference, so they play whatever that setting holds.
    /// </summary>
    public static void PlayTabSound()
    {
        if (UIOpen != null)
        {
            if (UIOpen.isPlaying) UIOpen.Stop();
            UIOpen.clip = mTabClickSound;
            UIOpen.volume = 0.5f;
            UIOpen.spatialBlend = 0;
            if (UIOpen.enabled) UIOpen.Play();
        }
    }

    public static void PlaySkillPageSound()
    {
        if (UIOpen != null)
        {
            if (UIOpen.isPlaying) UIOpen.Stop();
            UIOpen.clip = skillPageSound;
            UIOpen.volume = 0.5f;
            UIOpen.spatialBlend = 0;
            if (UIOpen.enabled) UIOpen.Play();
        }
    }
    /// <summary>
    /// 将数字变为显示的短数字
    /// </summary>
    public static string GetShortNum(int num)
    {
        int eNum = 0;
        int wNum = 0;
        int kNum = 0;
        string showNum = string.Empty;
        string eShowNum = string.Empty;
        string wShowNum = string.Empty;
        string kShowNum = string.Empty;
        // Splits the value into units of 10^8 (e), 10^4 (w) and 10^3 (k) and drops everything
        // below a thousand. Example: 123456789 gives e=1 with remainder 23456789, then w=2345 with
        // remainder 6789, then k=6, so the result is "1e2345w6k".
        if (num > 99999999)
        {
            eNum = num / 100000000;
            num -= eNum * 100000000;
            wNum = num / 10000;
            num -= wNum * 10000;
            kNum = num / 1000;
            // Zero parts are left out, so 100000000 becomes "1e" and 100005000 becomes "1e5k".
            if (eNum > 0)
            {
                eShowNum = eNum + "e";
            }
            if (wNum > 0)
            {
                wShowNum = wNum + "w";
            }
            if (kNum > 0)
            {
                kShowNum = kNum + "k";
            }
            showNum = eShowNum + wShowNum + kShowNum;
        }
        else if (num > 9999)
        {
            // Example: 56789 gives w=5 with remainder 6789, then k=6, so the result is "5w6k".
            // 50000 gives just "5w".
            wNum = num / 10000;
            num -= wNum * 10000;
            kNum = num / 1000;
            if (wNum > 0)
            {
                wShowNum = wNum + "w";
            }
            if (kNum > 0)
            {
                kShowNum = kNum + "k";
            }
            showNum = wShowNum + kShowNum;
        }
        else if (num > 999)
        {
            // Example: 1500 gives "1k", because the hundreds are cut off rather than rounded.
            kNum = num / 1000;
            if (kNum > 0)
            {
                kShowNum = kNum + "k";
            }
            showNum = kShowNum;
        }
        else
        {
            // Zero, values below 1000 and all negative values land here and are printed unchanged.
            showNum = num.ToString();
        }
        return showNum;
    }

    /// <summary>
    /// Returns null for null input. The texture starts at 0x0 and LoadImage resizes it and fills it
    /// from the encoded PNG or JPG bytes.
    /// </summary>
    public static Texture2D byte2texture(byte[] bytes)
    {
        if (bytes == null) return null;
        Texture2D texture = new Texture2D(0, 0, TextureFormat.RGB24, false);
        texture.LoadImage(bytes);
        // Clamp stops pixels at one edge from wrapping around to the opposite edge when the
        // texture is sampled at its borders.
        texture.wrapMode = TextureWrapMode.Clamp;
        return texture;
    }

    /// <summary>
    /// Adds the "res/" prefix to the path before asking GetHotUpdateAssets for the texture.
    /// </summary>
    public static Texture TextAssetToTexture(string path)
    {
        return GetHotUpdateAssets.GetTexture("res/" + path);
    }

    /// <summary>
    /// Returns real-time milliseconds since startup, unaffected by Time.timeScale. Example: 12.3456
    /// s becomes 12345.
    /// </summary>
    public static uint getTime()
    {
        return (uint)(Time.realtimeSinceStartup * 1000);
    }

    /// <summary>
    /// 以世界坐标为中心。
    /// 屏幕坐标到像素坐标
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <returns></returns>
    public static Vector2 ScreenToPiex(float x, float y)
    {
        //屏幕坐标点击到游戏中的点
        Vector2 followPos;
        
        //屏幕坐标到游戏像素坐标
        float gameScale = 1 / GameMsgReceive.GameScale;
        // Camera.main must be non-null. The world point is divided by GameMsgReceive.GameScale to
        // get game pixels, so with GameScale 0.01 the world point (1.5, -2) maps to (150, -200).
        Vector3 gamePos = Camera.main.ScreenToWorldPoint(new Vector3(x, y, 0));
        followPos = new Vector2((gamePos.x * gameScale), (gamePos.y * gameScale));
        
        return followPos;
    }

    /// <summary>
    /// Uses the same screen-to-pixel step as ScreenToPiex, then scales further into logic units.
    /// </summary>
    public static Vector2 ScreenToLogic(float x, float y)
    {
        //屏幕坐标点击到游戏中的点
        Vector2 followPos;
        
        //屏幕坐标到游戏像素坐标
        float gameScale = 1 / GameMsgReceive.GameScale;
        Vector3 gamePos = Camera.main.ScreenToWorldPoint(new Vector3(x, y, 0));
        // After the pixel conversion, x is divided by 48 and y by 32 and fractions are kept.
        // Example: pixel (96, 64) becomes (2, 2).
        Vector2 gamePiexPos = new Vector2((gamePos.x * gameScale), (gamePos.y * gameScale));

        //游戏像素坐标到游戏逻辑坐标
        followPos = new Vector2((gamePiexPos.x/48), (gamePiexPos.y/32));
        
        return followPos;
    }
    /// <summary>
    /// 单个2进制参数，分成多个参数用于显示开关
    /// </summary>
    /// <param name="control">16进制数串</param>
    /// <returns></returns>
    public static List<int> ControlList(string control)
    {
        // Reads the hex string from its last character to its first and emits four 0/1 entries per
        // digit, lowest bit first. Example: "A1" gives 1,0,0,0 for '1' and then 0,1,0,1 for 'A'.
        // An empty string returns an empty list, and a non-hex character makes Convert.ToInt32
        // throw.
        List<int> showlist = new List<int>();
        int num_show = 0x1;
        int showswitch = 0;
        for (int index = 0; index < control.Length; index++)
        {
            string show = control.Substring(control.Length - 1 - index, 1);
            int show_num = System.Convert.ToInt32(show, 16);
            for (int i = 0; i <= 3; i++)
            {
                if ((num_show & show_num) != 0)
                {
                    showswitch = 1;
                }
                else
                {
                    showswitch = 0;
                }
                showlist.Add(showswitch);
                // Shifting right lets the fixed mask 0x1 test each of the digit's four bits in
                // turn.
                show_num = show_num >> 1;
            }
        }
        return showlist;
    }
    
    /// <summary>
    /// Folds count consecutive entries, beginning at start, into an integer, with the earliest
    /// entry becoming the highest bit. With the "A1" list above, start 4 and count 4 read 0,1,0,1
    /// and return 5. If start plus count runs past the end of the list, it throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public static int getControlList(List<int> showlist, int start,int conut)
    {
        int value = 0x0;
        for (int i = 0; i < conut; i++)
        {
            value = (value << 1) + showlist[start + i];
        }
        return value;
    }

    /// <summary>
    /// Shows msg as a confirmation notice by handing a Msgparam to the UI receiver's uiToui method.
    /// Without a UI receiver, nothing happens.
    /// </summary>
    public static void Alert(string msg)
    {
        Msgparam param = new Msgparam();
        param.msgType = (int)Msgtype.eMsgType.SHOW_CFM_NOTICE;
        param.param = msg;
        if (mUIReceive != null)
        {
            mUIReceive.SendMessage("uiToui", param);
        }
    }

    public static bool IsIpadScreen()
    {
        // Screen.height divided by Screen.width must fall strictly between 0.73 and 0.78. Example:
        // height 1536 over width 2048 gives 0.75 and passes, while 2048 over 1536 gives 1.33 and
        // fails.
        float rate = (float)Screen.height / (float)Screen.width;
        if (rate > 0.73f && rate < 0.78f)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 判断背包是否已经满了
    /// </summary>
    /// <returns></returns>
    public static bool IsBagFull()
    {
        int bagItemNum = 0;
        // Locks the item table so that no other code holding the same lock changes it during the
        // enumeration. Only items whose position is a bag slot are counted.
        lock (mInterClient.mMainCharacter.mItems)
        {
            foreach (InterItem item in mInterClient.mMainCharacter.mItems.Values)
            {
                if (InterItemDef.IsPosInBag(item.mPosition))
                {
                    ++bagItemNum;
                }
            }
        }

        // The bag counts as full once the counted bag items reach or exceed
        // InterItemDef.BagSize().
        if (bagItemNum >= InterItemDef.BagSize())
        {
            return true;
        }
        return false;
    }

    //每条线一个宏
    public static class TmzcState
    {
        public const string NO_FLOOR = "";
        /// <summary>
        /// The event names step by one per floor: FIRST_FLOOR has no trailing digit, and each later
        /// floor appends the next number from 1 to 9.
        /// </summary>
        public const string FIRST_FLOOR = "event:talk_jinru";
        public const string SECOND_FLOOR = "event:talk_jinru1";
        public const string THIRD_FLOOR = "event:talk_jinru2";
        public const string FOURTH_FLOOR = "event:talk_jinru3";
        public const string FIFTH_FLOOR = "event:talk_jinru4";
        public const string SIXTH_FLOOR = "event:talk_jinru5";
        public const string SEVENTH_FLOOR = "event:talk_jinru6";
        public const string EIGHTH_FLOOR = "event:talk_jinru7";
        public const string NINTH_FLOOR = "event:talk_jinru8";
        public const string TENTH_FLOOR = "event:talk_jinru9";
    }

    #region 获取xml中数据
    /// <summary>
    /// 获取XmlDocument中的数据
    /// </summary>
    /// <param name="XmlDoc">NodeName为顶级节点</param>
    /// <param name="NodeName">NodeName为要搜寻的节点</param>
    /// <returns></returns>
    public static XmlNode SelectNodeFromXmlDocument(XmlDocument XmlDoc, string NodeName)
    {
        // Runs an XPath query and returns the first match, or null when nothing matches. A null
        // document throws.
        return XmlDoc.SelectSingleNode(NodeName);
    }

    /// <summary>
    /// 获取XmlNode中的数据
    /// </summary>
    /// <param name="xmlnode">xmlnode为顶级节点</param>
    /// <param name="NodeName">NodeName为要搜寻的节点</param>
    /// <returns></returns>
    public static XmlNode SelectNodeFromXmlNode(XmlNode xmlnode, string NodeName)
    {
        return xmlnode.SelectSingleNode(NodeName);
    }
    #endregion

    #region IO操作文件
    /// <summary>
    /// 读取Bin文件中的byte数据
    /// </summary>
    /// <param name="filePath"></param>
    /// <returns></returns>
    public static byte[] ReadBytes(string filePath)
    {
        // Reads the whole file into memory. A missing file makes File.ReadAllBytes throw
        // FileNotFoundException.
        return File.ReadAllBytes(filePath);
    }
    /// <summary>
    /// 写入数据到Bin文件
    /// </summary>
    /// <param name="filePath"></param>
    /// <param name="bytes"></param>
    public static void WriteBytes(string filePath, byte[] bytes)
    {
        // filePath must use '/' separators and contain at least one. Without one, LastIndexOf
        // gives -1 and Substring throws. Example: "a/b/c.bin" yields the parent "a/b".
        string parentPath = filePath.Substring(0, filePath.LastIndexOf('/'));
        if (!Directory.Exists(parentPath))
        {
            // Creates every missing directory along the parent path in one call, so WriteAllBytes
            // does not fail on a missing folder.
            Directory.CreateDirectory(parentPath);
        }

        // Overwrites any existing file at this path with the given bytes.
        File.WriteAllBytes(filePath, bytes);
    }
    #endregion

    /// <summary>
    /// 设置各界面LOGO图片
    /// </summary>
    /// <param name="PanelName">界面名字，不包括前缀"_Panel"</param>
    /// <param name="mLogo">LOGO图片控件</param>
    public static void SetLogo(string PanelName, UITexture mLogo, Transform LeftTopAnchor = null)
    {
        // Every panel uses the same logo texture. MakePixelPerfect then sizes the widget to that
        // texture so the width check below is meaningful.
        mLogo.mainTexture = TextAssetToTexture("Logo/login_lcnh");
        mLogo.MakePixelPerfect();
        if (mLogo.mainTexture != null)
        {
            // Caps the displayed width at 533 by uniform scaling. Example: a logo 800 wide gets a
            // ratio of 533/800, about 0.666.
            if (mLogo.width > 533)
            {
                float ratio = 533f / mLogo.width;
                mLogo.transform.localScale = new Vector3(ratio, ratio, 1);
            }
            switch (PanelName)
            {
                case "Loading":
                    //一出来就应该有图了
                    if (Application.productName == "全民PK" || Application.productName.Contains("SF来了"))
                    { 
                      mLogo.gameObject.SetActive(false);
                    }
                    else
                    {
                        // Halves the capped scale and hangs the logo by its top edge, 150 units
                        // right of and 10 below the anchor. LeftTopAnchor must be non-null here.
                        mLogo.transform.localScale = new Vector3(mLogo.transform.localScale.x * 0.5f, mLogo.transform.localScale.y * 0.5f, 1);
                        mLogo.pivot = UIWidget.Pivot.Top;
                        mLogo.transform.localPosition = new Vector3(LeftTopAnchor.localPosition.x + 150f, LeftTopAnchor.localPosition.y - 10f, 0);
                    }
                    break;
                case "Login":
                case "NoNetworkTip":
                    // These panels pin the logo's top-left corner 10 units right of and 10 below
                    // the anchor, which must also be non-null.
                    mLogo.pivot = UIWidget.Pivot.TopLeft;
                    mLogo.transform.localPosition = new Vector3(LeftTopAnchor.localPosition.x + 10f, LeftTopAnchor.localPosition.y - 10f, 0);
                    break;
                case "SelectServer":
                case "MapLoading":
                case "NewPlayerTip":
                    // Shrinks the logo to 60 percent of the capped scale without moving it.
                    // Example: the 800-wide logo ends at a scale of about 0.4.
                    mLogo.transform.localScale = new Vector3(mLogo.transform.localScale.x * 0.6f, mLogo.transform.localScale.y * 0.6f, 1);
                    break;
                default:
                    break;
            }
        }
        else
        {
            // Reached when the texture lookup returned nothing, and the logo is then neither
            // scaled nor moved.
            Debug.Log("把LOGO放到Resources/Logo/文件夹里面，并重命名为游戏名：" + Application.productName);
        }
    }

    /// <summary>
    /// Loads the default background once and caches it in BlankBg. As long as the lookup yields
    /// null or something that is not a Texture2D, each call tries the load again.
    /// </summary>
    public static Texture2D getBlankBg()
    {
        if (BlankBg == null)
        {
            BlankBg = GetHotUpdateAssets.GetTexture("res/GameController/default") as Texture2D;
            return BlankBg;
        }
        return BlankBg;
    }
}

/// <summary>
/// Holds job index codes 100 to 102 and image keys. Each key has a '_1' variant used for the
/// disabled look.
/// </summary>
class Job
{
    //index
    public const int ZHANSHI_INDEX = 100;
    public const int FASHI_INDEX = 101;
    public const int DAOSHI_INDEX = 102;

    //字段，用于请求绑定 资源图片
    public const string NAN_FASHI = "nanfashi";
    public const string NAN_FASHI_DISABLE = "nanfashi_1";

    public const string NAN_ZHANSHI = "nanzhanshi";
    public const string NAN_ZHANSHI_DISABLE = "nanzhanshi_1";

    public const string NAN_DAOSHI = "nandaoshi";
    public const string NAN_DAOSHI_DISABLE = "nandaoshi_1";

    public const string Nv_FASHI = "nvfashi";
    public const string Nv_FASHI_DISABLE = "nvfashi_1";

    public const string Nv_ZHANSHI = "nvzhanshi";
    public const string Nv_ZHANSHI_DISABLE = "nvzhanshi_1";

    public const string Nv_DAOSHI = "nvdaoshi";
    public const string Nv_DAOSHI_DISABLE = "nvdaoshi_1";

    public const string JOB_FASHI = "fashi";
    public const string JOB_FASHI_DISABLE = "fashi_1";

    public const string JOB_DAOSHI = "daoshi";
    public const string JOB_DAOSHI_DISABLE = "daoshi_1";

    public const string JOB_ZHANSHI = "zhanshi";
    public const string JOB_ZHANSHI_DISABLE = "zhanshi_1";

}

class Sex
{
    public const int NAN = 200;
    public const int NV = 201;
}

/// <summary>
/// Numbers the connection steps 0 to 5 in the order they are listed.
/// </summary>
class AutoConnectState
{
    public const int NONE = 0;
    public const int NOTICE = 1;
    public const int SELECTSERVER = 2;
    public const int SELECTCHAR = 3;
    public const int CREATECHAR = 4;
    public const int ENTERGAME =5;
}
