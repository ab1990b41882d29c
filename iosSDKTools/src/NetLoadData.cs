/*
 * Wraps the shared ZalvaNo Loader. GetLoader initializes it with the hot-update data path the
 * first time SavePath is still null. LoadData queues a bytes download whose URL is MAINURL
 * followed by the relative path.
 */
using ZalvaNo;

/// <summary>
/// 网络资源加载：相对地址接在当前服务器的资源地址(InterSource.StaticData.MAINURL)后，
/// 交给 ZalvaNo.Loader 排队下载，回调得到 byte[]（失败时为 null）。
/// </summary>
public class NetLoadData
{
    /// <summary>
    /// 初始化过的 Loader：Loader 只能初始化一次，第一次用时以热更数据目录初始化
    /// </summary>
    public static Loader GetLoader()
    {
        Loader loader = Loader.Instance;
        if (loader.SavePath == null)
        {
            loader.Init(RunScript.LOCAL_VERSION_FILE_PATH_IO);
        }
        return loader;
    }

    public void LoadData(string url, LoadCallback callback, object param, bool needDecode)
    {
        LoadInfo info = new LoadInfo();
        // With MAINURL "A/" and url "data/i/5.png", the request goes to "A/data/i/5.png".
        info.Url = InterSource.StaticData.MAINURL + url;
        info.Callback = callback;
        info.Param = param;
        info.Type = WWWEnum.BYTES;
        info.NeedDecode = needDecode;
        // Because this goes through GetLoader, the first download also initializes the Loader.
        GetLoader().Load(info);
    }
}
