/*
 * Runs startup from the loading scene. On first start it extracts the bundled zip into persistent
 * storage, then compares the local version text with SERVER_RES_VERSION. When the server is newer,
 * the user is prompted and confirms through UpdatingTips. The per-type hash manifests, local and
 * server, are then compared, and changed files and the new manifests and version are downloaded.
 * Every path ends in GetHotUpdateAssets.init, whose callback loads scene 1. Progress is shown
 * through text_updating and loadingSlider, which other classes reach via m_instance.
 */
using System;
using UnityEngine;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using ICSharpCode.SharpZipLib.Zip;
using UnityEngine.SceneManagement;
using System.Text;
public class RunScript : MonoBehaviour
{

    public const string VERSION_FILE = "version.txt";
    public const string UPDATEINFO = "updateinfo.txt";
    public const string MD5RESOURCE_FILE = "MD5.md5";
    public const string ZIP_FILE = "StreamingAssets.zip";

    /// <summary>
    /// This file's presence in gameData shows that the bundled zip was fully extracted;
    /// startHotUpdate tests it to skip extraction.
    /// </summary>
    public const string ENDCOPYCLINETFILEMARK = "copyend.txt";

    public static RunScript m_instance;

    //MD5 file need deal 
    public enum MD5FILEMARK
    {
        assetbundle,
        txt,
        xml,
        json,
        manifest,
        inf,
        af,
        vdm,
        vda,
        bytes,
		nothing

    }
    public static string platdform = "android/";
    public static string CLIENT_FILE_URL_WWW = Application.streamingAssetsPath + "/";
    public static string CLIENT_FILE_URL_IO = Application.streamingAssetsPath + "/";

    /// <summary>
    /// The WWW form carries the file scheme for WWW requests, and the IO form serves System.IO
    /// calls on the same folder.
    /// </summary>
    public static string LOCAL_VERSION_FILE_PATH_WWW = "file://" + Application.persistentDataPath + "/gameData/";
    public static string LOCAL_VERSION_FILE_PATH_IO = Application.persistentDataPath + "/gameData/";
    public static string SERVER_VERSION_FILE_URL = "http://" + config.PHPIP  + "/data/clientAssets/gameData/";
	/// <summary>
	/// Compared with the local version.txt in startAssetUpdate. Nothing in this class assigns it,
	/// so it must be filled before that runs.
	/// </summary>
	public static string SERVER_RES_VERSION = string.Empty;

	//MD5 file need deal 
	private MD5FILEMARK[] allMD5_Types;
	private string LOCAL_MD5FILE_PATH_WWW;
	private string LOCAL_MD5FILE_PATH_IO;
	private string SERVER_MD5FILE_URL;
    /// <summary>
    /// Maps each relative file path to its hash; ParseResFile fills it from the local and server
    /// manifests.
    /// </summary>
    private Dictionary<string, string> localRes;
    private Dictionary<string, string> serverRes;

    private string localVersion;
    private string serverVersion;

	private string getUpdateinfo;

    private List<string> filesNeedDownload;

	private bool updateFlag;
    public UITexture updateBg;

    public UILabel text_updating;

    public UpdatingTips updatingtips;

    public UISlider loadingSlider;

	private string EXTENSION_NAME = "unity 3d";
	
	int loadAssetsMax;
	int loadAssetsCurrent;
	int totalCount;
	int doneCount;
	int indicatorStep = 1;
	int maxLen = 20;
	public void setUpdatingText(string text){
		text_updating.text = text;
	}
	private void Awake()
    {
        // Other classes reach this instance through m_instance, e.g. GetHotUpdateAssets for
        // progress text and the slider.
        m_instance = this;
        NGUITools.SetActive(loadingSlider.gameObject,false);
		loadAssetsCurrent = 0;
		// A fixed divisor for unzip progress, since the entry count is not known in advance. For
		// example, 1250 entries shows 25%. The count is forced to this value once extraction ends.
		loadAssetsMax = 5000;
		LOCAL_MD5FILE_PATH_WWW = LOCAL_VERSION_FILE_PATH_WWW + platdform + "MD5File/";
		LOCAL_MD5FILE_PATH_IO = LOCAL_VERSION_FILE_PATH_IO + platdform + "MD5File/";
		Debug.Log("LOCAL_MD5FILE_PATH_WWW==" + LOCAL_MD5FILE_PATH_WWW);
		Debug.Log("LOCAL_MD5FILE_PATH_IO==" + LOCAL_MD5FILE_PATH_IO);
        // The dialog reports every button press here, tagged with the type it was shown for.
        updatingtips.click = clickTipsButton;
        updatingtips.setShow(UpdatingTips.Type.noshow, string.Empty);
        StartCoroutine(getUpdatingBg());
    }

    private IEnumerator getUpdatingBg()
    {
        string pathLocal_io = LOCAL_VERSION_FILE_PATH_IO + platdform + "Login/login_bj_lcnh.bytes";
        string pathLocal = LOCAL_VERSION_FILE_PATH_WWW + platdform + "Login/login_bj_lcnh.bytes";
        string pathClient = CLIENT_FILE_URL_WWW + platdform + "Login/login_bj_lcnh.bytes";
        // Prefers the copy already in persistent storage and falls back to the one shipped in
        // StreamingAssets. Empty text leaves the background unchanged.
        string path = File.Exists(pathLocal_io) ? pathLocal : pathClient;
        WWW www = new WWW(path);
        yield return www;
        if (!string.IsNullOrEmpty(www.text))
        {
            updateBg.mainTexture = Global.byte2texture(www.bytes); ;
        }
    }
	public void SetSliderVal(float val){
		// The slider starts hidden in Awake and appears on the first value set.
		NGUITools.SetActive(loadingSlider.gameObject,true);
		loadingSlider.GetComponent<UISlider>().value = val;
	}
    public void startHotUpdate()
    {
		SERVER_MD5FILE_URL = SERVER_VERSION_FILE_URL + platdform + "MD5File/";

		Debug.Log ("SERVER_MD5FILE_URL==" + SERVER_MD5FILE_URL);
		// Set before any loading starts, since GetHotUpdateAssets calls it unguarded when it
		// finishes.
		GetHotUpdateAssets.finished_download = initAllClientAssetOver;
		// The manifest types and dictionaries are rebuilt on each call, so a second run starts
		// from empty maps.
		allMD5_Types = Enum.GetValues(typeof(MD5FILEMARK)) as MD5FILEMARK[];
        localRes = new Dictionary<string, string>();
        serverRes = new Dictionary<string, string>();
        filesNeedDownload = new List<string>();

        setUpdatingText ("检查更新中...");
        // Without the marker the zip is extracted first, and StartUnZip calls startAssetUpdate
        // itself when done.
        if (!File.Exists(LOCAL_VERSION_FILE_PATH_IO + ENDCOPYCLINETFILEMARK))
        {
            StartCoroutine(StartUnZip());
        }
        else
        {
            startAssetUpdate();
        }
    }

    private void startAssetUpdate()
    {
        // With no connection, a one-button tip appears whose confirm reloads scene 0 to try again.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            updatingtips.setShow(UpdatingTips.Type.nonet, "没有网络！请检查您的手机是否联网!");
            return;
        }
		//get local version
        StartCoroutine(Download(LOCAL_VERSION_FILE_PATH_WWW + VERSION_FILE, wwwlocalversion => {
            Debug.Log("本地大版本号==" + wwwlocalversion.text);
			Debug.Log("服务器大版本号==" + SERVER_RES_VERSION);
			// An update is offered only when the local version sorts before the server's;
			// otherwise the files on disk are loaded directly.
			if (CompareVersionFiles(wwwlocalversion.text, SERVER_RES_VERSION)) {
				StartCoroutine(Download(SERVER_VERSION_FILE_URL + UPDATEINFO, wwwupdateinfo => {
                    serverVersion = SERVER_RES_VERSION;
                    string info = string.Empty;
                    // A failed request and an empty file both fall back to the default prompt; the
                    // update itself waits for the user's confirm.
                    if (wwwupdateinfo.error != null)
                    {
                        info = "发现新资源,点击确定更新!";
                    }
                    else
                    {
                        info = string.IsNullOrEmpty(wwwupdateinfo.text) ? "发现新资源,点击确定更新!" : wwwupdateinfo.text;
                    }
                    updatingtips.setShow(UpdatingTips.Type.updating, info);
                }));
			}else{
                text_updating.text = "正在载入资源";
                GetHotUpdateAssets.init(this);
            }
        }));
    }
    private void clickTipsButton(bool isYes, UpdatingTips.Type showType)
    {
        switch (showType)
        {
            case UpdatingTips.Type.nonet:
                if (isYes)
                {
                    SceneManager.LoadScene(0);
                }
                break;
            case UpdatingTips.Type.netchoice:
                if (isYes)
                {
                    Debug.Log("开始资源更新！开放文件目录比对");
                    text_updating.text = "检查需要更新的文件";
                    StartCoroutine(LoadAllMD5File(0));
                }
                else
                {
                    Application.Quit();
                }
                break;
            case UpdatingTips.Type.updating:
                if (isYes)
                {
                    // On mobile data, a second confirmation through the netchoice dialog comes
                    // before any download.
                    if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
                    {
                        updatingtips.setShow(UpdatingTips.Type.netchoice, "土豪，发现您使用的是4G网络！本次更新会消耗一定的流量，确定要继续更新吗？");
                    }
                    else
                    {
                        Debug.Log("开始资源更新！开放文件目录比对");
                        text_updating.text = "检查需要要更新的文件";
                        StartCoroutine(LoadAllMD5File(0));
                    }
                }
                else
                {
                    Application.Quit();
                }
                break;
            case UpdatingTips.Type.noshow:
                break;
            default:
                break;
        }
    }

	private void initAllClientAssetOver() {
		Debug.Log ("资源更新结束 跳转界面");
        SceneManager.LoadScene(1);
    }

    private IEnumerator LoadAllMD5File(int index)
    {
        // Fetches one local and one server manifest per type, in sequence. An empty or absent
        // local manifest adds nothing, so every server entry of that type will be downloaded.
        string md5name = allMD5_Types[index].ToString() + MD5RESOURCE_FILE;
        WWW www_local = new WWW(LOCAL_MD5FILE_PATH_WWW + md5name);
        yield return www_local;
        if (!string.IsNullOrEmpty(www_local.text))
        {
            ParseResFile(www_local.text, localRes);
        }

		WWW www_server = new WWW(SERVER_MD5FILE_URL + md5name);
     
        yield return www_server;
        if (!string.IsNullOrEmpty(www_server.text))
        {
            ParseResFile(www_server.text, serverRes);
        }
        index++;
        if (index < allMD5_Types.Length)
        {
            // Yielding the nested iterator makes Unity run it to the end before this call resumes.
            // Only the deepest call reaches the last index, so finishload runs once.
            yield return LoadAllMD5File(index);
        }
       
		if (index >= allMD5_Types.Length){
			finishload();
		}
    }

    private void finishload()
    {
        foreach (var item in localRes)
        {
        }
        Debug.Log("---------------------------------------");
        foreach (var item in serverRes)
        {
            Debug.Log("读取服务器资源目录成功==" + item);
        }
        // Fills filesNeedDownload, which UpdateFiles then walks.
        CompareResFiles(localRes, serverRes);

        text_updating.text = "资源更新中0/" + filesNeedDownload.Count;
        
        Debug.Log("filesNeedDownload长度===" + filesNeedDownload.Count);
        foreach (var item in filesNeedDownload)
        {
            Debug.Log("需要更新的资源是==" + item);
        }
        StartCoroutine(UpdateFiles());
    }

    void Update()
    {
		
	}

    private void ParseResFile(string content, Dictionary<string, string> dict)
    {
		// Each line is "path|hash"; lines with no bar or with more than one are skipped. A path
		// repeated across manifests makes Dictionary.Add throw.
		string[] lines = content.Split('\n');
        foreach (string line in lines)
        {
			string[] parts = line.Split('|');
			if (parts != null && parts.Length == 2)
			{
				dict.Add(parts[0],parts[1]);
			}
        }
    }

	/// <summary>
	/// Keys each entry as second field + "/" + first field, e.g. "a.txt|abc" gives the key
	/// "abc/a.txt" with the value "abc".
	/// </summary>
	private void ParseResFile_(string content, Dictionary<string, string> dict)
	{
		string[] lines = content.Split('\n');
		foreach (string line in lines)
		{
			string[] parts = line.Split('|');

			if (parts != null && parts.Length == 2)
			{

				dict.Add(parts[1]+"/"+parts[0],parts[1]);

			}
		}
	}
    private void WriteFile(string path, byte[] data)
    {
        try
        {
			Debug.Log("覆盖本地文件路径=="+path);
            // Creates any missing folders, and FileMode.Create replaces an existing file. Errors
            // are only logged, so the update loop continues past a failed write.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            FileStream file = new FileStream(path, FileMode.Create);
            file.Write(data, 0, data.Length);
            file.Flush();
            file.Close();
			Debug.Log("覆盖本地文件成功=="+path);
        }
        catch (System.Exception e)
        {
            Debug.LogError("写入文件异常:" + e.Message + "\n异常文件路径：" + path);
        }
    }

    private void WriteFileText(string path, string newInfo)
    {
        try
        {
            // FileMode.Truncate needs the file to exist. If version.txt is missing, the exception
            // is logged and no version is written.
            FileStream file = new FileStream(path, FileMode.Truncate);
            byte[] bty = System.Text.Encoding.UTF8.GetBytes(newInfo);
            file.Write(bty, 0, bty.Length);
            file.Flush();
            file.Close();
            file.Dispose();
        }
        catch (System.Exception e)
        {
            Debug.LogError("写入文本文件异常:" + e.Message + "\n异常文件路径：" + path);
        }
    }

    private delegate void HandlerFinishDownload(WWW www);
    private delegate void HandlerFinishMD5Load();

    private IEnumerator Download(string url, HandlerFinishDownload finishDownload)
    {
        WWW www = new WWW(url);
        yield return www;
        if (www.error != null)
        {
            Debug.Log("downloading error... url = " + url + " error = " + www.error);
        }
        finishDownload(www);
    }

    private bool CompareVersionFiles(string localVersion, string serverVersion)
    {
        // Compares as text, not as numbers: "1.2" against "1.3" gives true, and equal strings give
        // false.
        if (string.Compare(localVersion, serverVersion) < 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Queues server entries that are absent locally or carry a different hash, and leaves files
    /// known only locally alone. For example, local {a:1, b:2} against server {a:1, b:3, c:4}
    /// queues b and c.
    /// </summary>
    private void CompareResFiles(Dictionary<string, string> localRes, Dictionary<string, string> serverRes)
    {
        foreach (var kvp in serverRes)
        {
            string filepath = kvp.Key;
            string md5 = kvp.Value;
            if (!localRes.ContainsKey(filepath))
            {
                filesNeedDownload.Add(filepath);
            }
            else
            {
                string clientMd5 ;
                localRes.TryGetValue(filepath, out clientMd5);
                if (!md5.Equals(clientMd5))
                {
                    filesNeedDownload.Add(filepath);
                }
            }
        }
    }

    private IEnumerator UpdateFiles()
    {

        for (int i = 0;i<filesNeedDownload.Count;i++)
        {
            // Turns backslashes into forward slashes before building both the server URL and the
            // local target.
            string newPath = filesNeedDownload[i].Replace("\\", "/");
            string serverPath = SERVER_VERSION_FILE_URL + newPath;

            string localPath = LOCAL_VERSION_FILE_PATH_IO + newPath;
            WWW www = new WWW(serverPath);
            yield return www;
            Debug.Log("newPath==" + newPath);
            // Shows i after that file finishes, so the first completed file reads 0/N.
            text_updating.text = "资源更新中:" + i + "/" + filesNeedDownload.Count;
            // An empty response is skipped without writing anything.
            if (!string.IsNullOrEmpty(www.text))
            {
                // Writes only when the resolved target stays under gameData, so an entry such as
                // "../x" is refused.
                if (IsInsideFolder(LOCAL_VERSION_FILE_PATH_IO, localPath))
                {
                    WriteFile(localPath, www.bytes);
                }
                else
                {
                    Debug.LogError("更新文件路径不在资源目录内:" + newPath);
                }
            }
        }

		// override all md5 file
		if (filesNeedDownload.Count > 0) {
			if(!Directory.Exists(LOCAL_MD5FILE_PATH_IO)){
				Debug.Log("么有MD5文件夹 创建=="+LOCAL_MD5FILE_PATH_IO);
				Directory.CreateDirectory(LOCAL_MD5FILE_PATH_IO);
			}
			for(int i = 0; i < allMD5_Types.Length; i++){
				string md5name = allMD5_Types[i].ToString() + MD5RESOURCE_FILE;
				string md5path = LOCAL_MD5FILE_PATH_IO + md5name;
				
				WWW www = new WWW(SERVER_MD5FILE_URL + md5name);
				yield return www;
				if (!string.IsNullOrEmpty(www.text))
				{
					WriteFile(md5path, www.bytes);
				}
			}

		}

		Debug.Log("更新结束写入大版本号！！并删除缓存文件=="+serverVersion);

        // serverVersion was set when the update prompt appeared, and here it becomes the new local
        // version.
        if (!serverVersion.Equals(string.Empty))
        {
            WriteFileText(LOCAL_VERSION_FILE_PATH_IO + VERSION_FILE, serverVersion);
        }
        // Clears Unity's download cache before the fresh files are loaded.
        Caching.CleanCache();

        text_updating.text = "正在载入资源";
        GetHotUpdateAssets.init(this);
	}
	/// <summary>
	/// delete all file .
	/// </summary>
	private void deleteFolder(string srcPath)
	{
		// Removes files first, then each subfolder recursively, so every folder is empty when
		// Directory.Delete runs; srcPath itself stays.
		deleteFile(srcPath);
		string[] files = Directory.GetDirectories(srcPath);
		foreach(string file in files )
		{

			
			deleteFolder(file);
			if(Directory.Exists(file))
			{
				Debug.Log("再删除文件夹");
				Directory.Delete(file);
			}
		}
		
		
	}

	private void deleteFile(string srcPath){
		string[] files = Directory.GetFiles(srcPath);
		foreach(string file in files)
		{
			Debug.Log("f==="+file);
			if(File.Exists(file))
			{
				File.Delete(file);
			}
		}	
	}

    #region 解压zip文件
    private IEnumerator StartUnZip()
    {
		string targetPath = LOCAL_VERSION_FILE_PATH_IO;
        string url = CLIENT_FILE_URL_WWW + ZIP_FILE;
        if (!Directory.Exists(targetPath)) { Directory.CreateDirectory(targetPath); }
        // The zip is read through WWW because StreamingAssets can sit inside the app package. It
        // is copied only when no copy exists yet, so a rerun reuses an earlier copy.
        if (!File.Exists(targetPath + ZIP_FILE))
        {
           
			setUpdatingText ("首次启动资源准备中！TIPS：此过程不消耗任何流量噢！");
            WWW www = new WWW(url);
            Debug.Log("uri is:" + url);
			Debug.Log("targetPath:" + targetPath);
            yield return www;
            // An error is only logged; whatever bytes arrived are still written.
            if (www.error != null)
            {
                Debug.Log("loading is faile, error = " + www.error);
            }
            if (www.isDone) { Debug.Log("www is success"); }
			File.WriteAllBytes(targetPath + ZIP_FILE, www.bytes);
            yield return null;
        }
		StartCoroutine(UnzipWithPath(targetPath + ZIP_FILE));
	}

    public System.Collections.IEnumerator UnzipWithPath(string path)
    {
        Debug.Log("paht is:" + path);
        // Entries are extracted next to the zip, which is gameData, since dirPath is everything
        // before the last slash.
        string dirPath = path.Substring(0, path.LastIndexOf('/'));
        Debug.Log("dirpath is:" + dirPath);
        ZipEntry zip = null;
        ZipInputStream zipInStream = null;
        zipInStream = new ZipInputStream(File.OpenRead(path));
        StringBuilder sb = new StringBuilder();
        while ((zip = zipInStream.GetNextEntry()) != null)
        {
            string mark = ".";
            UnzipFile(zip, zipInStream, dirPath);
            ++doneCount;
            ++loadAssetsCurrent;
			// Progress is measured against the fixed 5000, e.g. the 1000th entry shows 20%.
			setUpdatingText("获取资源成功，正在努力解压中，请耐心等待！TIPS：此过程不消耗任何流量噢！\n当前解压进度:" + (int)((float)loadAssetsCurrent*100f / loadAssetsMax) + "%");
            if (doneCount % 5 == 0)
            {
                sb.Append(mark);
                //update loading info
                if (sb.ToString().Length % maxLen == 0)
                {
                    sb = new StringBuilder();
                }
            }
            // Extracting one entry per frame keeps the screen updating during the work.
            yield return new WaitForEndOfFrame();
        }
        try
        {
            zipInStream.Close();
        }
        catch (System.Exception ex)
        {
            Debug.Log("UnZip Error");
            throw ex;
        }

		// loadAsset min 5000 when loadAssetsCurrent no "loadAssetsMax" ,but you can go on now.
		if(loadAssetsCurrent < loadAssetsMax){
			loadAssetsCurrent = loadAssetsMax;
		}

		setUpdatingText("获取资源成功，正在努力解压中，请耐心等待！TIPS：此过程不消耗任何流量噢！\n当前解压进度:" + (int)((float)loadAssetsCurrent*100f / loadAssetsMax) + "%");
       
		Debug.Log("结束拷贝写入拷贝结束标签 + path = "+LOCAL_VERSION_FILE_PATH_IO);

        // The marker is created only after every entry, so an interrupted extraction repeats on
        // the next start.
        File.Create(LOCAL_VERSION_FILE_PATH_IO + ENDCOPYCLINETFILEMARK);
		startAssetUpdate();
    }

    private static void UnzipFile(ZipEntry zip, ZipInputStream zipInStream, string dirPath)
    {
        try
        {
            // Names ending in '/' become folders. Any other entry replaces an existing file and is
            // copied from the current entry in 2 KB chunks.
            if (!string.IsNullOrEmpty(zip.Name))
            {
                string dirOrFilePath = dirPath;
                dirOrFilePath += "/" + zip.Name;
                if (IsDirectory(dirOrFilePath))
                {
                    if (!Directory.Exists(dirOrFilePath)) { Directory.CreateDirectory(dirOrFilePath); }
                }
                else
                {
                    FileStream writer = null;
                    if (File.Exists(dirOrFilePath)) { File.Delete(dirOrFilePath); }
                    writer = File.Create(dirOrFilePath);
                    int size = 0;
                    byte[] data = new byte[2 * 1024];
                    while ((size = zipInStream.Read(data, 0, data.Length)) > 0)
                    {
                        writer.Write(data, 0, size);
                    }
                    writer.Close();
                }
            }
        }
        catch (System.Exception ex)
        {
            // Any failure is logged and rethrown as a bare Exception, which ends the unzip
            // coroutine before the marker is written.
            Debug.Log("unzip failed............." + ex.StackTrace);
            throw new System.Exception();
        }
    }

    private static bool IsInsideFolder(string baseFolder, string path)
    {
        string fullBase = Path.GetFullPath(baseFolder);
        // The trailing separator stops a sibling such as "gameData2" from passing as inside
        // "gameData".
        if (!fullBase.EndsWith(Path.DirectorySeparatorChar.ToString()))
        {
            fullBase += Path.DirectorySeparatorChar;
        }
        // GetFullPath resolves ".." segments, so base + "a/../../x" lands outside the base and
        // returns false.
        string fullPath = Path.GetFullPath(path);
        return fullPath.StartsWith(fullBase, StringComparison.Ordinal);
    }

    private static bool IsDirectory(string path)
    {
        // Only a trailing '/' counts, matching how zip entries name folders; the callers here
        // always pass a non-empty path.
        if (path[path.Length - 1] == '/') { return true; }
        return false;
    }
    #endregion
}
