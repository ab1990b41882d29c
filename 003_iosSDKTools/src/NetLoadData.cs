using ZalvaNo;

/// <summary>
/// 网络资源加载：相对地址接在当前服务器的资源地址(InterSource.StaticData.MAINURL)后，
/// 交给 ZalvaNo.Loader 排队下载，回调得到 byte[]（失败时为 null）。
/// </summary>
public class NetLoadData
{
    public void LoadData(string url, LoadCallback callback, object param, bool needDecode)
    {
        Loader loader = Loader.Instance;
        //Loader 只能初始化一次：第一次加载时用热更数据目录
        if (loader.SavePath == null)
        {
            loader.Init(RunScript.LOCAL_VERSION_FILE_PATH_IO);
        }
        LoadInfo info = new LoadInfo();
        info.Url = InterSource.StaticData.MAINURL + url;
        info.Callback = callback;
        info.Param = param;
        info.Type = WWWEnum.BYTES;
        info.NeedDecode = needDecode;
        loader.Load(info);
    }
}
