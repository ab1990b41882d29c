/*
 * Loads the unpacked game resources from the persistent data folder into memory once startup or an
 * update is done, then serves them by name. init clears the static caches, lists every file under
 * the platform folder and reads two line lists, one of extensions and one of bundle names, before
 * it starts the coroutine. The coroutine reads each matching file through a file URL and keeps
 * either the finished WWW or an AssetBundle. It advances RunScript's progress display and finally
 * calls finished_download, which must already be assigned. The getters only find what that pass
 * stored, so they belong after the callback fires.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;


public class GetHotUpdateAssets {

	/// <summary>
	/// Only bytes and json are used here, as the suffixes GetBytes appends to a name.
	/// </summary>
	private enum RESOURCETYPE
	{
		bytes,
        json,
		txt,
		ogg,
		mp3
	}


	public delegate void HandlerFinishDownload();
	public static HandlerFinishDownload finished_download;
	
	/// <summary>
	/// Paths are joined without adding separators; platdform already ends in a slash, so a relative
	/// name such as "Login/a.bytes" can follow directly.
	/// </summary>
	private static string RES_PATH_PREFIX = RunScript.LOCAL_VERSION_FILE_PATH_IO + RunScript.platdform;
	private static List<string> list_getSpecialAssetBundle_names = new List<string> ();
	/// <summary>
	/// Filled from Assetstypefile.txt and compared with Path.GetExtension, which keeps the leading
	/// dot, so an entry must read like ".txt" to match.
	/// </summary>
	private static List<string> list_getAssets_types = new List<string> ();
	private static string typeFileName = RunScript.LOCAL_VERSION_FILE_PATH_IO + "Assetstypefile.txt";
	private static string specialABFileName = RunScript.LOCAL_VERSION_FILE_PATH_IO+ "specialAB.txt";
	private static List<string> list_getAllAssets_path = new List<string> ();
	/// <summary>
	/// Keyed by relative path without extension, e.g. "Login/bg.txt" becomes "Login/bg"; values are
	/// the finished WWW objects, not byte arrays.
	/// </summary>
	private static Dictionary<string,object> dic_getAllAssets_bytes = new Dictionary<string,object> ();
	/// <summary>
	/// Keyed by file name alone, without folder or extension.
	/// </summary>
	private static Dictionary<string,object> dic_getAllAssets_assetBundle = new Dictionary<string, object>();
	/// <summary>
	/// Counts every listed file, including ones neither list selects, which is why downLoadAssets
	/// tops the counter up at the end.
	/// </summary>
	public static int loadAssetsMax ;
	public static int loadAssetsCurrent = 0;
	public static string strRepeat;

	public static void init(MonoBehaviour mono)
	{
		// a new load starts afresh (the lists are static and outlive scene 0)
		list_getAllAssets_path.Clear();
		dic_getAllAssets_bytes.Clear();
		dic_getAllAssets_assetBundle.Clear();
		list_getAssets_types.Clear();
		list_getSpecialAssetBundle_names.Clear();
		getAllFolderFiles(RunScript.LOCAL_VERSION_FILE_PATH_IO +  RunScript.platdform);
		ReadFileInList (ref list_getAssets_types,typeFileName);
		ReadFileInList (ref list_getSpecialAssetBundle_names,specialABFileName);
		loadAssetsMax = list_getAllAssets_path.Count ;
		loadAssetsCurrent = 0;
		mono.StartCoroutine (downLoadAssets());
	}
    

	/// <summary>
	/// Decodes the stored WWW bytes as UTF-8; an unknown name logs an error and yields null.
	/// </summary>
	public static string GetString(string name)
	{
		if (dic_getAllAssets_bytes.ContainsKey(name))
		{
			return Encoding.UTF8.GetString ((dic_getAllAssets_bytes[name] as WWW).bytes);
		} 
		else 
		{
			Debug.LogError ("Getstring, resouce not found :" + name);
		}
        return null;
	}


	/// <summary>
	/// Reads straight from disk, not from the cache. Names containing "menu_others" get ".json" and
	/// all others get ".bytes", e.g. "Login/login_bj_lcnh" resolves to RES_PATH_PREFIX +
	/// "Login/login_bj_lcnh.bytes". A missing file gives null.
	/// </summary>
	public static byte[] GetBytes(string name)
	{
		
		string bytesPath;
		if(name.Contains("menu_others"))
		{
			bytesPath = RES_PATH_PREFIX + name + "."+RESOURCETYPE.json;
		}else{
			bytesPath = RES_PATH_PREFIX + name + "."+RESOURCETYPE.bytes;
		}
		
		if(!File.Exists(bytesPath))
		{
			return null;
		}
		byte[] txtBytes = File.ReadAllBytes(bytesPath);
		return txtBytes;
	}
	public static AudioClip GetAudioClip(string name)
	{
		// An unknown name gives null rather than throwing.
		AudioClip asset = dic_getAllAssets_bytes.ContainsKey(name) ? (dic_getAllAssets_bytes[name] as WWW).audioClip : null;
		return asset;
	}
		public static Texture GetTexture(string name)
	{
		// Goes through GetBytes, so a missing file passes null on to Global.byte2texture.
		byte[] bytes = GetBytes(name);
		Texture texture =Global.byte2texture(bytes);
		
		return texture;
	}

	public static UIAtlas GetUiAtlas(string name,string bundleName)
	{
		// name selects a bundle stored by downLoadAssets and bundleName picks the asset inside it;
		// an unknown name throws KeyNotFoundException from the dictionary indexer.
		UIAtlas uiAtlas =(dic_getAllAssets_assetBundle[name]as AssetBundle).LoadAsset<GameObject>(bundleName).GetComponent<UIAtlas>() ;
		return uiAtlas;
	}
	
	public static UIFont GetUiFont(string name,string bundleName)
	{
		UIFont uiFont =(dic_getAllAssets_assetBundle[name]as AssetBundle).LoadAsset<GameObject>(bundleName).GetComponent<UIFont>();
		return uiFont;
	}

	public static GameObject GetAssetBundle(string name,string bundleName)
	{

		GameObject prefab = (dic_getAllAssets_assetBundle[name]as AssetBundle).LoadAsset<GameObject>(bundleName);
		return prefab;
	}
	
	private static byte[] getAssetsFile_bytes(string key){

        foreach (KeyValuePair<string, object> kvp in dic_getAllAssets_bytes)
        {
            if (kvp.Key.Contains(key))
            {
                return kvp.Value as byte[];
            }
        }
        return null;
       
    }

	private static IEnumerator downLoadAssets()
	{
		// dictionary down byte[] , sprcialAB down AssetBundle
		foreach (string item in list_getAllAssets_path) {
			if(list_getAssets_types.Contains(Path.GetExtension(item))){
				//down byte
				WWW www = new WWW(RunScript.LOCAL_VERSION_FILE_PATH_WWW + RunScript.platdform +item);
                yield return www;
                // A failed read is only logged; the empty-text check below decides whether
                // anything is stored.
                if (www.error != null)
                {
                    Debug.LogError("getting file error , filename = " + item + " error = " + www.error + "url = " + RunScript.LOCAL_VERSION_FILE_PATH_WWW + RunScript.platdform + item);
                }
                if (!string.IsNullOrEmpty(www.text))
                {
                    //remove extension, put dictionary
                    dic_getAllAssets_bytes.Add(item.Replace(Path.GetExtension(item),string.Empty), www);
						ShowLoadingProcess(++loadAssetsCurrent, loadAssetsMax);

                }else{
					Debug.LogError("未得到文件==="+item.Replace(Path.GetExtension(item),string.Empty));


				}
			}
            else if (list_getSpecialAssetBundle_names.Contains(Path.GetFileNameWithoutExtension(item)))
            {
                //down assetbundle
                WWW www = new WWW(RunScript.LOCAL_VERSION_FILE_PATH_WWW + RunScript.platdform + item);
                yield return www;
                if (www.error != null)
                {
                    Debug.LogError("getting assetbundle error , filename = " + item + " error = " + www.error + "url = " + RunScript.LOCAL_VERSION_FILE_PATH_WWW + RunScript.platdform + item);
                }
                byte[] bytes = www.bytes;
				// Restores the bytes in place before AssetBundle.LoadFromMemory parses them.
				DecryptDataNoAlloc(ref bytes);
                if (bytes != null)
                {
                    AssetBundle bundle = AssetBundle.LoadFromMemory(bytes);
					dic_getAllAssets_assetBundle.Add(Path.GetFileNameWithoutExtension(item),bundle);
					ShowLoadingProcess(++loadAssetsCurrent, loadAssetsMax);
                    
                }
                else
                {
                    Debug.LogError("未得到asserbundle");
                }
            }
		}

		 // Skipped files leave the counter short, e.g. 40 of 50. Forcing it to the maximum lets
		 // the bar reach 1 and the completion text appear.
		 if(loadAssetsCurrent < loadAssetsMax){
			loadAssetsCurrent = loadAssetsMax;
		}

		ShowLoadingProcess(loadAssetsCurrent , loadAssetsMax);
		// Hands control to the assigned callback; RunScript sets it to load the next scene.
		finished_download();
	}
	
	/// <summary>
	/// Reads the static counters directly. The text switches once current equals max, and the
	/// slider gets their ratio, e.g. 30 of 60 gives 0.5.
	/// </summary>
	private static void ShowLoadingProcess(int loadingCur,int loadingMax){
		RunScript.m_instance.setUpdatingText(loadAssetsCurrent == loadAssetsMax ? "资源加载完成 正在跳转界面...": "资源加载中 请稍后...");


		RunScript.m_instance.SetSliderVal((float)loadAssetsCurrent / loadAssetsMax);
	}

    private static void getAllFolderFiles(string srcPath)
	{
		// Walks all subfolders and makes each path relative to the platform folder with forward
		// slashes, e.g. ".../gameData/android/Login\a.bytes" becomes "Login/a.bytes". Any path
		// containing ".meta" anywhere is left out.
		string[] files = Directory.GetFiles(srcPath, "*", SearchOption.AllDirectories);
		foreach(string file in files){
			if (!file.Contains(".meta")) {
				string filePath = file.Replace(RunScript.LOCAL_VERSION_FILE_PATH_IO + RunScript.platdform, string.Empty).Replace("\\", "/");
				// A duplicate is logged and appended to strRepeat, but it is still added.
				if (list_getAllAssets_path.Contains(filePath))
				{
					Debug.LogError("repeat path = " + file);
					strRepeat += file + "\n";
				}
				list_getAllAssets_path.Add(filePath);
			}
		}	
	}

    private static void getFolderFile(string srcPath)
    {
        string[] files = Directory.GetFiles(srcPath);
        foreach (string file in files)
        {
            string filePath = file.Replace(RunScript.LOCAL_VERSION_FILE_PATH_IO, string.Empty);
            Debug.Log("获取文件路径==" + file);
            Debug.Log("获取文件名字==" + filePath);
            if (Path.GetExtension(filePath) != ".meta") {
                list_getAllAssets_path.Add(filePath);
            }
        }
    }

	/// <summary>
	/// A missing list file is logged and leaves the list empty, so no file of that kind is loaded;
	/// blank lines are dropped.
	/// </summary>
	private static void ReadFileInList(ref List<string> list,string filename)
	{
		if (!File.Exists(filename))
		{
			Debug.LogError("文件丢失, filename = " + filename);
			return;
		}
        //read all line, width.\n," without last empty line
        string[] strArr = File.ReadAllLines(filename);
        foreach(string line in strArr) {
            if(line != string.Empty){
                list.Add(line);
            }
        }
    }
    /// <summary>
    /// Reverses a position-dependent byte shift in place. Each byte drops by (i &gt;&gt; 9) + 1,
    /// wrapping through the byte cast: indexes 0 to 511 lose 1, 512 to 1023 lose 2, and a 0 at
    /// index 0 becomes 255.
    /// </summary>
    private static void DecryptDataNoAlloc(ref byte[] input)
    {
        int i;
        int num = 0;
        for (i = input.Length - 1; i >= 0; i--)
        {
            num = (i >> 9) + 1;
            input[i] = (byte)((int)input[i] - num);
        }
    }

}
