/*
 * Queues and runs asset loads through Unity's WWW, reads local files directly on WebGL, and hands
 * each result to a callback. Load first checks whether the url is already queued in the category
 * or in its negative second queue, or already saved under the save path, and rewrites the request
 * to point at the saved file. It then either starts an immediate coroutine or adds the request to
 * a per-category LoadInfoQueue. One RoutineUpdate coroutine serves each queue, one entry at a
 * time. Later requests for a queued url wait in RestLoadInfo and get the same result through
 * InvokeAll. Results can be saved to disk, un-shifted by DecryptDataNoAlloc, and kept by tag in
 * mManageDict; Init must run before any Load.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using Object = UnityEngine.Object;

namespace ZalvaNo
{
    public class Loader: MonoBehaviour
    {
        /// <summary>
        /// Created on first use: Engine is initialized if it is not yet, then a Loader component is
        /// added to Engine's game object, so every loader coroutine runs on that object. Init must
        /// still be called before any load.
        /// </summary>
        public static Loader Instance
        {
            get 
            {
                if (the_instance == null)
                {
                    if (!Engine.Instance.IsInitialed)
                    {
                        Engine.Instance.Init();
                    }
                    the_instance = Engine.Instance.GetGameObject().AddComponent<Loader>();
                }
                return the_instance;
            }
        }
        private static Loader the_instance = null;

        /// <summary>
        /// Kept result for one url: the data, the type it was loaded as (reuse requires the same
        /// type), its tag for ClearManagedByTag, and whether a clear without isCleanDontDestroy
        /// leaves it in place.
        /// </summary>
        private struct ManageInfo
        {
            public string manageTag;
            public object data;
            public WWWEnum type;
            public bool dontDestroy;
        }

        /// <summary>
        /// Kept results keyed by url. For saved http downloads the key is the cache path form that
        /// ProcessLocalExist gives later requests; see ProcessManagerTag.
        /// </summary>
        private Dictionary<string, ManageInfo> mManageDict = new Dictionary<string, ManageInfo>();
        /// <summary>
        /// Queues by category. A caller category c &gt;= 0 has a second queue -(c + 1), for example
        /// 0 and -1 or 3 and -4, so second queues never collide with caller categories. Each queue
        /// gets its own RoutineUpdate coroutine when it is first used.
        /// </summary>
        private Dictionary<int, LoadInfoQueue> mLoadQueues = new Dictionary<int, LoadInfoQueue>();
        private bool mInitialed = false;
        private string mSavePath;
        private bool mIsWebGL;
        public string SavePath { get { return mSavePath; } }
        #region public function
        /// <summary>
        /// Only the first call takes effect; later calls log an error, return false and leave the
        /// save path unchanged.
        /// </summary>
        public bool Init(string savePath, bool isWebGL = false)
        {
            if (mInitialed)
            {
                Debug.LogError("!!! Loader Init can Only be called once");
                return false;
            }
            // Forces a trailing slash so UrlToCachePath can append a relative path directly:
            // "cache" becomes "cache/".
            mSavePath = savePath.EndsWith("/") ? savePath : savePath + "/";
            mIsWebGL = isWebGL;
            mInitialed = true;
            return true;
        }

        /// <summary>
        /// Reports whether url is in the given category's queue and, if so, writes that category to
        /// the_category. A null or empty url counts as handled without touching the_category, so
        /// Load neither rewrites nor moves that request.
        /// </summary>
        private bool IsUrlHandled(string url, int category, ref int the_category)
        {
            if (string.IsNullOrEmpty(url))
                return true;
            if (mLoadQueues.ContainsKey(category))
            {
                LoadInfoQueue queue = mLoadQueues[category];
                if (queue.Contains(url))
                {
                    the_category = category;
                    return true;
                }
                else
                    return false;
            }
            else
                return false;
        }

        /// <summary>
        /// Queue-free path for DownloadNow. A kept result of the same type is handed back
        /// synchronously. Otherwise the load runs as its own coroutine, sharing nothing with queued
        /// loads or with other immediate loads of the same url.
        /// </summary>
        private void ProcessImmediateWWW(LoadInfo info)
        {
            string url = info.Url;
            ManageInfo manageInfo;
            if (mManageDict.TryGetValue(url, out manageInfo))
            {
                if (manageInfo.type == info.Type)
                {
                    Debug.LogFormat("Loader out -> {0}",info.Url);
                    InvokeCallback(info.Callback, manageInfo.data, info.Param);
                }
            }
            else
            {
                StartCoroutine(DoProcessImmediateWWW(info));
            }
        }


        /// <summary>
        /// Same steps as one RoutineUpdate pass, except that only info's own callback is called and
        /// no waiters are involved.
        /// </summary>
        private IEnumerator DoProcessImmediateWWW(LoadInfo info)
        {
            string url = info.Url;
            bool needDownLoad = true;
            object result = null;
            byte[] theBytes = null;
            if (mIsWebGL && url.IndexOf("http", StringComparison.Ordinal) != 0)
            {
                byte[] localBytes;
                try
                {
                    localBytes = File.ReadAllBytes(url);
                }
                catch (Exception e)
                {
                    Debug.LogErrorFormat("!!! File error {0} url: {1}", e.Message, info.Url);
                    InvokeCallback(info.Callback, null, info.Param);
                    yield break;
                }
                SetupPrimitiveData(info, localBytes, ref result, ref theBytes);
                needDownLoad = false;
            }
            if (needDownLoad)
            {
                WWW www = info.Form != null ? new WWW(url, info.Form) : new WWW(url);
                yield return www;
                // A WWW error, or an HTML page received on a carrier network (see Is3GLoadFail),
                // calls back with null and ends here; nothing is saved or kept.
                if (!string.IsNullOrEmpty(www.error) || Is3GLoadFail(www))
                {
                    Debug.LogErrorFormat("!!! WWW error {0} url: {1}", www.error, info.Url);
                    www.Dispose();
                    www = null;
                    InvokeCallback(info.Callback, null, info.Param);
                    yield break;
                }
                SetupPrimitiveData(info, www, ref result, ref theBytes);
                www.Dispose();
                www = null;
            }
            // Saving happens before decoding, so the file keeps the bytes as downloaded and a
            // later load of it still needs NeedDecode.
            if (info.IsSaveFile)
            {
                SaveFile(url, theBytes);
            }
            if(!info.NeedDecode)
            {
                InvokeCallback(info.Callback, result, info.Param);
            }
            else
            {
                // TEXT is passed on exactly as SetupPrimitiveData read it; NeedDecode does not
                // change it.
                if (info.Type == WWWEnum.TEXT)
                {
                    InvokeCallback(info.Callback, result, info.Param);
                }
                else if (info.Type == WWWEnum.BYTES)
                {
                    // Un-shifts theBytes in place, and that same array becomes the result.
                    DecryptDataNoAlloc(theBytes);
                    result = theBytes;
                    InvokeCallback(info.Callback, result, info.Param);
                }
                else if (info.Type == WWWEnum.ASSETBUNDLE || info.Type == WWWEnum.MAIN_ASSET || info.Type == WWWEnum.TEXTURE)
                {
                    //=============================================
                    /*decrypt*/
                    //=============================================
                    DecryptDataNoAlloc(theBytes);
                    // With NeedDecode, TEXTURE is also loaded as an asset bundle built from the
                    // un-shifted bytes.
                    var assetBundleRequest = AssetBundle.LoadFromMemoryAsync(theBytes);
                    yield return assetBundleRequest;

                    AssetBundle assetBundle = assetBundleRequest.assetBundle;
                    assetBundleRequest = null;
                    // ASSETBUNDLE hands out the bundle itself and does not unload it.
                    if (info.Type == WWWEnum.ASSETBUNDLE)
                    {
                        result = assetBundle;
                        InvokeCallback(info.Callback, result, info.Param);
                    }
                    else
                    {
                        if (assetBundle != null)
                        {
                            // For MAIN_ASSET and TEXTURE the result is the first of all loaded
                            // assets. It is null when the bundle failed or holds no asset. The
                            // bundle is unloaded with false only after the callback, so the assets
                            // handed out stay loaded.
                            var op = assetBundle.LoadAllAssetsAsync();
                            yield return op;

                            Object[] objs = op.allAssets;
                            op = null;
                            if (objs != null && objs.Length > 0)
                            {
                                result = objs[0];
                            }
                            else
                            {
                                Debug.LogErrorFormat("assetBundle {0} has NO asset", info.Url);
                            }
                        }
                        InvokeCallback(info.Callback, result, info.Param);
                        if (assetBundle != null)
                        {
                            assetBundle.Unload(false);
                        }
                    }
                }
            }
            // The result is kept by tag only after the callback; a null result is never kept.
            ProcessManagerTag(info, result);
        }

        /// <summary>
        /// Returns the kept data at once when the url is already kept, and no callback is made in
        /// that case. Otherwise it returns null and the result arrives through the callback. It
        /// also returns null, after logging an error, when called before Init or with a negative
        /// category.
        /// </summary>
        public object Load(LoadInfo info)
        {
            if (!mInitialed)
            {
                Debug.LogError("!!! Loader Init is Not be called");
                return null;
            }
            if (info.Category < 0)
            {
                Debug.LogError("!!! Category must >= 0");
                return null;
            }

            //handle GC ...
            if (!info.ForceLoadOriginURL)
            {
                int theCategory = info.Category;
                // Looks in the caller's category first, then in its second queue. theCategory ends
                // up as whichever queue holds the url. For example, category 2 found in queue -3
                // moves the request to -3, where it joins that load as a waiter.
                bool isExist = IsUrlHandled(info.Url, info.Category, ref theCategory) || IsUrlHandled(info.Url, -(info.Category + 1), ref theCategory);
                ProcessLocalExist(info, isExist, theCategory);
            }

            //立刻载入
            if (info.DownloadNow)
            {
                // Immediate loads still get the url rewrite above, but they skip the queue and the
                // kept check below; ProcessImmediateWWW does its own kept check.
                ProcessImmediateWWW(info);
                return null;
            }

            //queue
            int key = info.Category;
            // The first request for a category creates its queue and coroutine. If that fails, the
            // request returns null without loading.
            if (!mLoadQueues.ContainsKey(key))
            {
                if (!SpawnCoroutine(key))
                    return null;
            }
            ManageInfo manageInfo;
            // The lookup uses the possibly rewritten url, so a saved download kept by tag is found
            // through its cache path form.
            if (mManageDict.TryGetValue(info.Url, out manageInfo))
            {
                return manageInfo.data;
            }
            else
            {
                LoadInfoQueue queue = mLoadQueues[key];
                string url = info.Url;
                // A url already in this queue gets no second download. The request waits in
                // RestLoadInfo under that url, and InvokeAll later gives it the same result.
                if (queue.Contains(url))
                {
                    List<LoadInfo> lst = null;
                    if (queue.RestLoadInfo.TryGetValue(url, out lst))
                    {
                        lst.Add(info);
                    }
                    else
                    {
                        lst = new List<LoadInfo>();
                        lst.Add(info);
                        queue.RestLoadInfo.Add(url, lst);
                    }
                    return null;
                }
                else
                {
                    queue.Enqueue(info);
                    return null;
                }
            }
        }


        //stop Load and clear , 
        public void ClearQueue(int category)
        {
            // Clears the category and its second queue -(category + 1). Waiters with
            // ClearStillCallback stay in RestLoadInfo. Each url's list also stays, possibly empty,
            // which RoutineUpdate checks after a cancelled download.
            LoadInfoQueue queue = null;
            if (mLoadQueues.TryGetValue(category, out queue))
            {
                queue.Clear();
                ClearRestLoadInfo(queue.RestLoadInfo);
            }

            int GCCategory = -(category + 1);
            if (mLoadQueues.TryGetValue(GCCategory, out queue))
            {
                queue.Clear();
                ClearRestLoadInfo(queue.RestLoadInfo);
            }
        }
        /// <summary>
        /// For each url, the waiters to drop are collected first and removed afterwards, keeping
        /// only those with ClearStillCallback. Emptied lists remain in the dictionary.
        /// </summary>
        private void ClearRestLoadInfo(Dictionary<string, List<LoadInfo>> dicts)
        {
            List<LoadInfo> removeList;
            int i;
            foreach (var lst in dicts.Values)
            {
                removeList = new List<LoadInfo>();
                for (i = 0; i < lst.Count; i++)
                {
                    if (!lst[i].ClearStillCallback)
                        removeList.Add(lst[i]);
                }
                for (i = 0; i < removeList.Count; i++)
                {
                    lst.Remove(removeList[i]);
                }
            }
        }

        //clean all queues
        public void ClearAllQueues()
        {
            // Same as ClearQueue applied to every queue, second queues included. The coroutines
            // keep running and wait on the empty queues.
            foreach (var queue in mLoadQueues.Values)
            {
                queue.Clear();
                ClearRestLoadInfo(queue.RestLoadInfo);
            }
        }

        //clean managed stuff
        public void ClearManagedByTag(string tag, bool isCleanDontDestroy)
        {
            // Keys are collected first because removing from mManageDict while enumerating it
            // would throw. With isCleanDontDestroy, every entry with the tag is removed; otherwise
            // DontDestroy entries with the tag stay.
            List<string> removeList = new List<string>();
            ManageInfo manageInfo;
            foreach (var kv in mManageDict)
            {
                manageInfo = kv.Value;
                if( isCleanDontDestroy)
                {
                    if (manageInfo.manageTag == tag)
                        removeList.Add(kv.Key);
                }
                else
                {
                    if (manageInfo.manageTag == tag && !manageInfo.dontDestroy)
                        removeList.Add(kv.Key);
                }
            }

            for (int i = 0; i < removeList.Count; i++)
            {
                mManageDict.Remove(removeList[i]);
            }
        }

        //clean all ...
        public void ClearAllManaged(bool isCleanDontDestroy)
        {
            // true empties everything; false keeps only DontDestroy entries.
            if (isCleanDontDestroy)
            {
                mManageDict.Clear();
            }
            else
            {
                List<string> removeList = new List<string>();
                ManageInfo manageInfo;
                foreach (var kv in mManageDict)
                {
                    manageInfo = kv.Value;
                    if (!manageInfo.dontDestroy)
                    {
                        removeList.Add(kv.Key);
                    }
                }

                for (int i = 0; i < removeList.Count; i++)
                {
                    mManageDict.Remove(removeList[i]);
                }
            }
        }
        #endregion

        #region private Function
        /// <summary>
        /// Loops without end for one category. Each pass takes one request and finishes it,
        /// including its yields, before taking the next, so a category never runs two downloads at
        /// once. When the queue is empty it waits a frame.
        /// </summary>
        private IEnumerator RoutineUpdate(int category)
        {
            LoadInfoQueue queue;
            // The queue must already be registered when the coroutine starts; SpawnCoroutine
            // registers it first.
            if (!mLoadQueues.TryGetValue(category, out queue))
            {
                Debug.LogError("!!! RoutineUpdate Error category = " + category);
                yield break;
            }

            while (true)
            {
                if (queue.Count() > 0)
                {
                    LoadInfo info = queue.Dequeue();

                    #region load

                    string url = info.Url;

                    //already loaded manager store
                    ManageInfo manageInfo;
                    // A url kept since the request was queued is answered from mManageDict when
                    // the kept type matches, without loading again. The loop then moves to the
                    // next entry in the same frame.
                    if (mManageDict.TryGetValue(url, out manageInfo))
                    {
                        if (manageInfo.type == info.Type)
                        {
                            InvokeCallback(info.Callback, manageInfo.data, info.Param);
                        }
                        continue;
                    }

                    bool needDownLoad = true;
                    object result = null;
                    byte[] theBytes = null;
                    // Local read on WebGL, as in DoProcessImmediateWWW. A failed read answers this
                    // request and all its waiters with null.
                    if (mIsWebGL && url.IndexOf("http", StringComparison.Ordinal) != 0)
                    {
                        byte[] localBytes;
                        try
                        {
                            localBytes = File.ReadAllBytes(url);
                        }
                        catch (Exception e)
                        {
                            Debug.LogErrorFormat("!!! File error {0} url: {1}", e.Message, info.Url);
                            InvokeAll(queue, info, null);
                            continue;
                        }
                        SetupPrimitiveData(info, localBytes, ref result, ref theBytes);
                        needDownLoad = false;
                    }
                    if (needDownLoad)
                    {
                        // IsCancelled is reset here so that only a cancel during this download
                        // counts. CurrentWWWUrl is set only while the WWW is being waited on.
                        queue.IsCancelled = false;
                        queue.CurrentWWWUrl = url;
                        WWW www = info.Form != null ? new WWW(url, info.Form) : new WWW(url);
                        yield return www;
                        queue.CurrentWWWUrl = null;
                        // After a cancel, this info is not called back unless it asked to be; the
                        // waiters kept by the clear or added after it still get this result.
                        if (queue.IsCancelled && !info.ClearStillCallback)
                        {
                            List<LoadInfo> waiters;
                            // With no waiters, or only a list emptied by a clear, the download is
                            // disposed without saving, keeping or calling back.
                            if (!queue.RestLoadInfo.TryGetValue(url, out waiters) || waiters.Count == 0)
                            {
                                www.Dispose();
                                www = null;
                                continue;
                            }
                            // Clearing the callback lets the load continue for the waiters while
                            // InvokeAll skips this request.
                            info.Callback = null;
                        }

                        // Failures answer the request and every waiter with null; nothing is saved
                        // or kept.
                        if (!string.IsNullOrEmpty(www.error) || Is3GLoadFail(www))
                        {
                            Debug.LogErrorFormat("!!! WWW error {0} url: {1}", www.error, info.Url);
                            www.Dispose();
                            www = null;
                            InvokeAll(queue, info, null);
                            continue;
                        }
                        SetupPrimitiveData(info, www, ref result, ref theBytes);
                        www.Dispose();
                        www = null;
                    }
                    // Saved before decoding, as in DoProcessImmediateWWW, so the file holds the
                    // bytes as downloaded.
                    if (info.IsSaveFile)
                    {
                        SaveFile(url, theBytes);
                    }


                    if (!info.NeedDecode)
                    {
                        InvokeAll(queue, info, result);
                    }
                    else
                    {
                        if (info.Type == WWWEnum.TEXT)
                        {
                            InvokeAll(queue, info, result);
                        }
                        else if (info.Type == WWWEnum.BYTES)
                        {
                            DecryptDataNoAlloc(theBytes);
                            result = theBytes;
                            InvokeAll(queue, info, result);
                        }
                        else if (info.Type == WWWEnum.ASSETBUNDLE || info.Type == WWWEnum.MAIN_ASSET || info.Type == WWWEnum.TEXTURE)
                        {
                            //=============================================
                            /*decrypt*/
                            //=============================================
                            DecryptDataNoAlloc(theBytes);
                            var assetBundleRequest = AssetBundle.LoadFromMemoryAsync(theBytes);
                            yield return assetBundleRequest;

                            AssetBundle assetBundle = assetBundleRequest.assetBundle;
                            assetBundleRequest = null;
                            if (info.Type == WWWEnum.ASSETBUNDLE)
                            {
                                result = assetBundle;
                                InvokeAll(queue, info, result);
                            }
                            else
                            {
                                if (assetBundle != null)
                                {
                                    var op = assetBundle.LoadAllAssetsAsync();
                                    yield return op;

                                    Object[] objs = op.allAssets;
                                    op = null;
                                    if (objs != null && objs.Length > 0)
                                    {
                                        result = objs[0];
                                    }
                                    else
                                    {
                                        Debug.LogErrorFormat("assetBundle {0} has NO asset", info.Url);
                                    }
                                }
                                // InvokeAll runs before Unload(false), so waiters also receive the
                                // loaded asset while it is still valid.
                                InvokeAll(queue, info, result);
                                if (assetBundle != null)
                                {
                                    assetBundle.Unload(false);
                                }
                            }
                        }
                    }
                    // Kept after every callback, so a later request finds it in mManageDict before
                    // being queued.
                    ProcessManagerTag(info, result);
                    #endregion
                }
                else
                {
                    yield return null;
                }
            }

        }
        private void ProcessManagerTag(LoadInfo info, object result)
        {
            if (!string.IsNullOrEmpty(info.ManageTag) && result != null)
            {
                //local file Manage key switch to original url .
                ManageInfo manageInfo = new ManageInfo();
                manageInfo.manageTag = info.ManageTag;
                manageInfo.data = result;
                manageInfo.type = info.Type;
                manageInfo.dontDestroy = info.DontDestroy;
                string url = info.Url;
                if (info.IsSaveFile && url.IndexOf("http", StringComparison.Ordinal) == 0)
                {
                    url = mIsWebGL ? UrlToCachePath(url) :"file://" + UrlToCachePath(url);
                }
                mManageDict[url] = manageInfo;
            }
        }
        /// <summary>
        /// Calls the request's callback, then every waiter under its url in order, then drops that
        /// url's waiter list. A later request for the url is therefore queued anew unless it is
        /// kept or saved.
        /// </summary>
        private void InvokeAll(LoadInfoQueue queue, LoadInfo info, object result)
        {
            InvokeCallback(info.Callback, result, info.Param);

            string url = info.Url;
            List<LoadInfo> lst = null;
            if (queue.RestLoadInfo.TryGetValue(url, out lst))
            {
                foreach (var item in lst)
                {
                    InvokeCallback(item.Callback, result, item.Param);
                }
                lst.Clear();
                queue.RestLoadInfo.Remove(url);
            }
        }
        /// <summary>
        /// Reads a finished WWW according to its type. theBytes is taken only when it will be
        /// saved, decoded or returned. With NeedDecode, TEXTURE, ASSETBUNDLE and MAIN_ASSET leave
        /// result null, and the caller un-shifts theBytes and builds the result from them.
        /// </summary>
        private void SetupPrimitiveData(LoadInfo info, WWW www, ref object result, ref byte[] theBytes)
        {
            if (info.IsSaveFile || info.NeedDecode || info.Type == WWWEnum.BYTES)
            {
                theBytes = www.bytes;
            }
            if(info.Type == WWWEnum.TEXT)
            {
                result = www.text;
            }
            else if (info.Type == WWWEnum.BYTES)
            {
                if (!info.NeedDecode)
                {
                    result = theBytes;
                }
            }
            else if (info.Type == WWWEnum.TEXTURE)
            {
                if (!info.NeedDecode) // decode bytes to texture is not need ,but reset to default encoding way
                {
                    result = www.texture;
                }
            }
            else if (info.Type == WWWEnum.ASSETBUNDLE)
            {
                if (!info.NeedDecode)//decode bytes to AssetBundle is not need ,but reset to default encoding way
                {
                    result = www.assetBundle;
                }
            }
            else if (info.Type == WWWEnum.MAIN_ASSET)
            {
                if (!info.NeedDecode)//decode bytes to AssetBundle is not need ,but reset to default encoding way
                {
                    // The bundle is read only to take its main asset and is unloaded right after.
                    AssetBundle assetBundle = www.assetBundle;
                    result = assetBundle!=null?assetBundle.mainAsset:null;
                    if (assetBundle != null)
                    {
                        // Unload(false) keeps the main asset just taken.
                        assetBundle.Unload(false);
                    }
                }
            }
        }

        /// <summary>
        /// Byte-array counterpart used for WebGL local files. Text is decoded as UTF-8 and bundles
        /// load synchronously with LoadFromMemory. TEXTURE without NeedDecode is not supported here
        /// and leaves result null.
        /// </summary>
        private void SetupPrimitiveData(LoadInfo info, byte[] bytes, ref object result, ref byte[] theBytes)
        {
            if (info.IsSaveFile || info.NeedDecode || info.Type == WWWEnum.BYTES)
            {
                theBytes = bytes;
            }
            if (info.Type == WWWEnum.TEXT)
            {
                result = Encoding.UTF8.GetString(bytes);
            }
            else if (info.Type == WWWEnum.BYTES)
            {
                if (!info.NeedDecode)
                {
                    result = bytes;
                }
            }
            else if (info.Type == WWWEnum.TEXTURE)
            {
                //WWW Texture
                Debug.LogError("!!! Loader Unspoort load not encrypt local file TEXTURE: " + info.Url);
            }
            else if (info.Type == WWWEnum.ASSETBUNDLE)
            {
                if (!info.NeedDecode)//decode bytes to AssetBundle is not need ,but reset to default encoding way
                {
                    result = AssetBundle.LoadFromMemory(bytes);
                }
            }
            else if (info.Type == WWWEnum.MAIN_ASSET)
            {
                if (!info.NeedDecode)//decode bytes to AssetBundle is not need ,but reset to default encoding way
                {
                    AssetBundle assetBundle = AssetBundle.LoadFromMemory(bytes);
                    result = assetBundle != null ? assetBundle.mainAsset : null;
                    if (assetBundle != null)
                    {
                        assetBundle.Unload(false);
                    }
                }
            }
        }


        /// <summary>
        /// Registers the queue before calling StartCoroutine, because the coroutine runs up to its
        /// first yield inside that call and looks its queue up immediately.
        /// </summary>
        private bool SpawnCoroutine(int category)
        {
            try
            {
                LoadInfoQueue queue = new LoadInfoQueue();
                mLoadQueues[category] = queue;
                StartCoroutine(RoutineUpdate(category));    
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        
        /// <summary>
        /// A callback runs only when it is non-null, its method is static or its target is still
        /// alive, and param is not a destroyed Unity object. Otherwise it is skipped without any
        /// log.
        /// </summary>
        private void InvokeCallback(LoadCallback callback, object obj, object param)
        {
            if (callback!=null && ShouldCallbackBeCalled(callback) && ShouldParamNotBeDestroyed(param))
            {
                callback(obj, param);
            }
        }
        //after call parseGC ... resume on right key
        private void ProcessLocalExist(LoadInfo info, bool isHandled, int containCategory)
        {
            if (isHandled)
            {
                info.Category = containCategory;
                return;
            }
            string url = info.Url;
            if (url.IndexOf("http", StringComparison.Ordinal) != 0)
                return;
            string cachePath = UrlToCachePath(url);
            if (File.Exists(cachePath))
            {
                info.Url = mIsWebGL ? cachePath : "file://" + cachePath;
                info.IsSaveFile = false;
                return;
            }
            else
            {
                if (info.IsChangeCategory)
                    info.Category = -(info.Category + 1);
                return;
            }
        }

        public string GetLocalPathFromUrl(string url)
        {
            string cachePath = UrlToCachePath(url);
            if(File.Exists(cachePath))
            {
                return cachePath;
            }else
                return "";
        }
        private string UrlToCachePath(string url)
        {
            if (url.IndexOf("http", StringComparison.Ordinal) == 0)
            {
                try
                {
                    int index = url.IndexOf('/', 8) + 1;
                    return mSavePath + url.Substring(index);
                }
                catch
                {
                    return mSavePath + url.GetHashCode();
                }
            }
            else
            {
                return mSavePath + url.GetHashCode();
            }
            
        }
        //3G context
        private bool Is3GLoadFail(WWW www)
        {
            // Applies only on a carrier data network: a body whose text has "<html>" before
            // "</html>" counts as a failure, so it is neither saved nor kept.
            bool isFail = false;
            if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
            {
                if (www.text != null && www.text.Contains("<html>") && www.text.Contains("</html>") && www.text.IndexOf("<html>") < www.text.IndexOf("</html>"))
                {
                    isFail = true;
                }
            }
            return isFail;
        }

        /// <summary>
        /// Creates the folder named by the path up to its last '/', then writes the bytes,
        /// replacing any existing file. On WebGL it then calls the page's SyncFiles function
        /// through Application.ExternalCall.
        /// </summary>
        private void SaveFile(string url, byte[] bytes)
        {
            string path = UrlToCachePath(url);
            string dic = path.Substring(0, path.LastIndexOf('/'));
            if (!Directory.Exists(dic))
                Directory.CreateDirectory(dic);
            File.WriteAllBytes(path, bytes);
            if (mIsWebGL)
            {
                Application.ExternalCall("SyncFiles");
            }
        }


        /// <summary>
        /// Target.Equals(null) is true for a destroyed Unity object, so callbacks on destroyed
        /// components are skipped. Static methods have no target and always pass.
        /// </summary>
        private bool ShouldCallbackBeCalled(LoadCallback callback)
        {
            if (callback.Method.IsStatic || (callback.Target != null && !callback.Target.Equals(null)))
                return true;
            return false;
        }

        /// <summary>
        /// Unity's == on Object is true for destroyed objects, so a param destroyed before the load
        /// ends blocks the callback. Params that are not Unity objects always pass.
        /// </summary>
        private bool ShouldParamNotBeDestroyed(object param)
        {
            if (param is Object)
            {
                Object o = param as Object;
                if (o == null || (o != null && o.Equals(null)))
                    return false;
                else
                    return true;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Allocating form of DecryptDataNoAlloc: the same shift written into a new array, leaving
        /// input unchanged.
        /// </summary>
        private static byte[] DecryptData(byte[] input)
        {
            int n = 0;
            byte[] ret = new byte[input.Length];
            for (int i = input.Length - 1; i >= 0; i--)
            {
                n = (i >> 9) + 1;
                ret[i] = (byte)(input[i] - n);
            }
            return ret;
        }

        /// <summary>
        /// Subtracts (i &gt;&gt; 9) + 1 from the byte at index i, wrapping mod 256, in place.
        /// Indices 0 to 511 lose 1, 512 to 1023 lose 2, and so on; a byte of 1 at index 1000
        /// becomes 255. Anything else holding this array sees the decoded bytes afterwards.
        /// </summary>
        private static void DecryptDataNoAlloc(byte[] input)
        {
            int n = 0;
            for (int i = input.Length - 1; i >= 0; i--)
            {
                n = (i >> 9) + 1;
                input[i] = (byte)(input[i] - n);
            }
        }
        #endregion
    }
}
