/*
 * Loads assets by short name, either from asset bundles listed in the "ver" text asset or from
 * Resources paths listed in the "res" text asset. A call to Load first checks the cache, then
 * queues a request, and Update starts at most a capped number of queued requests at once. When a
 * request finishes it stores an AssetPack back here and calls its listeners. A stack of name
 * lists, pushed when a UI opens and popped when it closes, counts uses of each asset so that
 * cached assets can be released when the UI closes.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using Object = UnityEngine.Object;

namespace SeldeNex
{
    public class ResMgr : MonoBehaviour
    {

        /// <summary>
        /// Set in Awake, so it is null before the first ResMgr awakes, and a second ResMgr replaces
        /// it.
        /// </summary>
        public static ResMgr Instance { get; private set; }

        /// <summary>
        /// ab资源清单，string是资源名，AbInfo是资源信息
        /// </summary>
        private Dictionary<string, AbInfo> _dicAbInfoIni = new Dictionary<string, AbInfo>();

        /// <summary>
        /// 加载完成的资源，string是完整资源名
        /// </summary>
        private Dictionary<string, AssetPack> _dicLoadedAssets = new Dictionary<string, AssetPack>();

        /// <summary>
        /// 同时进行请求的最多数量
        /// </summary>
        private int _validProcessorCount;

        /// <summary>
        /// 正在加载的资源
        /// </summary>
        private List<WWWOrResRequestBase> _listLoading = new List<WWWOrResRequestBase>();

        /// <summary>
        /// 等待加载的资源
        /// </summary>
        private List<WWWOrResRequestBase> _listWaiting = new List<WWWOrResRequestBase>();

        /// <summary>
        /// Resource文件夹下的资源列表,key是资源名，value是资源完整路径
        /// </summary>
        private Dictionary<string, string> _dicResInfoIni;

        private void Awake()
        {
            Instance = this;
            // The number of loads running at once follows the CPU count, clamped to the range 1 to
            // 8: a reported 0 gives 1, 4 gives 4, and 12 gives 8.
            var processorCount = Mathf.Max(1, SystemInfo.processorCount);
            _validProcessorCount = processorCount > 8 ? 8 : processorCount;
            // Both lists are read here, so any Load call made before Awake has nothing to look up.
            LoadResIni();
            LoadAbVer();
        }

        /// <summary>
        /// 加载Resource下的资源列表
        /// </summary>
        private void LoadResIni()
        {
            _dicResInfoIni = new Dictionary<string, string>();

            StringReader sr = new StringReader(Resources.Load<TextAsset>("res").text);
            string info = sr.ReadLine();
            while (!string.IsNullOrEmpty(info))
            {
                // Each line must have the form name=folder. "Hero=Prefabs/Units" maps to
                // "Prefabs/Units/Hero", and "Hero=" maps to "Hero". Reading stops at the first
                // empty line, and a repeated name makes Dictionary.Add throw.
                string[] strs = info.Split('=');
                string assetName = strs[0];
                string path = strs[1];
                path = !string.IsNullOrEmpty(path) ? path + "/" + assetName : assetName;
                _dicResInfoIni.Add(assetName, path);
                info = sr.ReadLine();
            }
            sr.Close();
        }

        /// <summary>
        /// 加载Ab所有的资源信息
        /// </summary>
        private void LoadAbVer()
        {
            TextReader sr = new StringReader(Resources.Load<TextAsset>("ver").text);
            string infostr = sr.ReadLine();
            while (!string.IsNullOrEmpty(infostr))
            {
                // Each line needs at least three '|'-separated fields, and the first field is the
                // key that Load looks up.
                string[] strs = infostr.Split('|');
                string abName = strs[0];
                string assetName = abName + strs[1];
                string md5 = strs[2];
                _dicAbInfoIni.Add(abName, new AbInfo(abName, assetName, abName));
                infostr = sr.ReadLine();
            }
            sr.Close();
        }



        private void Update()
        {
            ///加载其中请求完成的资源
            for (var i = 0; i < _listLoading.Count; i++)
            {
                if (_listLoading[i].IsDone)
                {
                    LoadFinish(_listLoading[i]);
                    _listLoading.RemoveAt(i);
                    i--;
                }
            }
            ///开始加载Waiting列表中的资源，使正在加载的资源数目最大为_validProcessorCount
            while (_listLoading.Count < _validProcessorCount && _listWaiting.Count > 0)
            {
                // Requests start in the order they were queued.
                var request = _listWaiting[0];
                _listWaiting.RemoveAt(0);
                _listLoading.Add(request);
                request.DoLoad();
            }
        }

        /// <summary>
        /// 处理加载完成的请求
        /// </summary>
        private void LoadFinish(WWWOrResRequestBase req)
        {
            // Any request that is not a ResRequestInfo is treated as a WWWRequestInfo.
            if (req is ResRequestInfo)
            {
                LoadResFinish(req as ResRequestInfo);
            }
            else
            {
                LoadAbFinish(req as WWWRequestInfo);
            }
        }

        #region 资源加载相关


        //添加已经加载的资源
        public void AddLoadedAsset(string assetName, AssetPack asset)
        {
            // A later load of the same name replaces the earlier pack.
            if (_dicLoadedAssets.ContainsKey(assetName))
                _dicLoadedAssets[assetName] = asset;
            else
                _dicLoadedAssets.Add(assetName, asset);
        }
        ///是否已经记录该资源名字，判读是否存在与资源总表中
        public bool IsResFileHasAsset(string assetName)
        {
            // Checks only the Resources list, not the asset bundle list.
            return _dicResInfoIni != null && _dicResInfoIni.ContainsKey(assetName);
        }

        /// <summary>
        /// Resources文件加载 
        /// AssetsName是Assets下面的完整文件名
        /// </summary>
        private void LoadFromResource(string assetName, Action<Object> loadListener, Type assetType, bool isKeepInMemory, bool isAsync)
        {
            ///1.查看是否已经在加载或等待加载该资源，若是则追加监听
            for (int i = 0; i < _listLoading.Count; i++)
            {
                WWWOrResRequestBase req = _listLoading[i];
                // If the same name is already loading or waiting, the listener joins that request,
                // so one load serves every caller. The asset type and the keep-in-memory flag
                // passed by the later caller are not used.
                if (req.AssetName == assetName)
                {
                    req.AddLoadListener(loadListener, null);
                    return;
                }
            }

            for (int i = 0; i < _listWaiting.Count; i++)
            {
                WWWOrResRequestBase req = _listWaiting[i];
                if (req.AssetName == assetName)
                {
                    req.AddLoadListener(loadListener, null);
                    return;
                }
            }
            ///2.将该资源加入等待队列
            string assetFullName = _dicResInfoIni[assetName];
            // The indexer throws on an unknown name; Load only calls this after checking that the
            // name is in the list.
            _listWaiting.Add(new ResRequestInfo(assetName, assetFullName, loadListener, assetType, isKeepInMemory, isAsync));
        }

        private void LoadResFinish(ResRequestInfo req)
        {
            req.OnLoadResfinish();
        }

        /// <summary>
        /// 获取需要资源的AB包信息，如果AB包中还没有，则返回null
        /// </summary>
        public AbInfo GetAbInfo(string assetName)
        {
            if (_dicAbInfoIni.ContainsKey(assetName))
            {
                return _dicAbInfoIni[assetName];
            }
            return null;
        }

        /// <summary>
        /// AssetbundleFile文件加载
        /// </summary>
        private void LoadFromAB(string assetName, Action<Object> loadListener, bool isAsync, bool isKeepInMemory)
        {
            // An unknown name answers the listener with null at once, during the call itself.
            if (!_dicAbInfoIni.ContainsKey(assetName))
            {
                if (loadListener != null)
                    loadListener(null);
                UnityEngine.Debug.LogError("资源不存在Ab资源清单中：" + assetName);
                return;
            }
            ///1.查看是否已经在加载或等待加载该资源，若是则追加监听
            for (int i = 0; i < _listLoading.Count; i++)
            {
                WWWOrResRequestBase req = _listLoading[i];
                if (req.AssetName == assetName)
                {
                    req.AddLoadListener(loadListener, null);
                    return;
                }
            }
            for (int i = 0; i < _listWaiting.Count; i++)
            {
                WWWOrResRequestBase req = _listWaiting[i];
                if (req.AssetName == assetName)
                {
                    req.AddLoadListener(loadListener, null);
                    return;
                }
            }
            ///2.将该资源加入等待队列
            WWWRequestInfo request = new WWWRequestInfo(GetAbInfo(assetName).AbName, isKeepInMemory, isAsync);
            request.AddLoadListener(loadListener, assetName);
            _listWaiting.Add(request);
        }

        private void LoadAbFinish(WWWRequestInfo req)
        {
            req.OnLoadResfinish();
        }

        #endregion

        /// <summary>
        /// 获取预加载的资源
        /// </summary>
        public Object GetPreLoadAsset(string assetName)
        {
            // Only returns what is already cached and never queues a load. An entry holding null
            // is removed and reported the same way as a missing one.
            if (_dicLoadedAssets.ContainsKey(assetName))
            {
                var asset = _dicLoadedAssets[assetName];
                if (asset != null)
                {
                    return asset.Asset;
                }
                _dicLoadedAssets.Remove(assetName);
            }
            DebugUtil.Error("资源 " + assetName + " 没有预加载");
            return null;
        }
        /// <summary>
        /// AB包和Resources文件加载
        /// 加载流程：已加载使用已经加载的资源 => 记录资源读取路径 => 查看加载池是否存在，存在则修改返回值 => 加入加载等待池 => 资源加载 => 缓存资源读取路径 => 改变返回值 => 加入已经加载池
        /// </summary>
        public void Load(string assetName, Action<Object> loadListener = null, Type assetType = null, bool isKeepInMemory = false, bool isAsync = true)
        {
            ///1.查看是否已经缓存了该资源，若已加载则使用该资源，若未加载则向下执行
            if (_dicLoadedAssets.ContainsKey(assetName))
            {
                // A cache hit calls the listener right away, inside Load. Otherwise the listener
                // is called from a later Update.
                var asset = _dicLoadedAssets[assetName];
                if (asset != null)
                {
                    if (loadListener != null)
                    {
                        loadListener(asset.Asset);
                    }
                    return;
                }
                _dicLoadedAssets.Remove(assetName);
            }
            // The asset type defaults to GameObject and is passed only on the Resources path.
            assetType = assetType == null ? typeof(GameObject) : assetType;

            // The bundle list is checked first, so a name that appears in both lists is loaded
            // from a bundle.
            if (_dicAbInfoIni.ContainsKey(assetName))
            {
                LoadFromAB(assetName, loadListener, isAsync, isKeepInMemory);
                return;
            }
            if (_dicResInfoIni.ContainsKey(assetName))
            {
                LoadFromResource(assetName, loadListener, assetType, isKeepInMemory, isAsync);
                return;
            }

            // A name found in neither list answers the listener with null at once.
            if (loadListener != null)
            {
                loadListener(null);
            }
            DebugUtil.Error("资源都不存在于列表中，assetName:" + assetName);

        }

        /// <summary>
        /// Each finished Resources load calls this, so the name is recorded in the current top
        /// frame; if no frame exists yet, one is created.
        /// </summary>
        public void AddAssetToName(string assetName)
        {
            if (mAssetStack.Count == 0)
            {
                mAssetStack.Push(new List<string>());
            }
            mAssetStack.Peek().Add(assetName);
        }



        /// <summary>
        /// 加压栈函数，当前UI打开 压栈
        /// </summary>
        public void PushAssetStack()
        {
            // Every asset cached right now gets one more use and is listed in the new frame.
            // Assets loaded later go into this same frame through AddAssetToName without having
            // their count raised.
            List<string> listAsset = new List<string>();
            foreach (KeyValuePair<string, AssetPack> kv in _dicLoadedAssets)
            {
                kv.Value.StackCount++;
                listAsset.Add(kv.Key);
            }
            mAssetStack.Push(listAsset);
        }
        /// <summary>
        /// 中间函数，弹出之后要执行的函数  当前UI关闭 弹出
        /// </summary>
        public void PopAssetStack()
        {
            //没有压栈则默认返回
            if (mAssetStack.Count == 0)
            {
                return;
            }

            // The popped frame lowers each listed asset's count by one. An asset at 2 drops to 1
            // and stays cached; at the next pop it drops to 0 and is removed unless it is kept in
            // memory.
            List<string> listAsset = mAssetStack.Pop();
            // 从弹出的list中减引用计数
            List<string> listRemoveName = new List<string>();

            AssetPack assetPack = null;
            for (int i = 0; i < listAsset.Count; i++)
            {
                if (_dicLoadedAssets.TryGetValue(listAsset[i], out assetPack))
                {
                    assetPack.StackCount--;
                    if (assetPack.StackCount < 1 && !assetPack.IsKeepInMemory)
                    {
                        listRemoveName.Add(listAsset[i]);
                    }
                }
            }
            // Removal happens in a second pass, after all counts have been lowered. Names that are
            // no longer cached are skipped by ContainsKey.
            for (int i = 0; i < listRemoveName.Count; i++)
            {
                if (_dicLoadedAssets.ContainsKey(listRemoveName[i]))
                {
                    var pack = _dicLoadedAssets[listRemoveName[i]];
                    if (pack != null)
                    {
                        // Dropping the reference lets the following unload free the asset if
                        // nothing else holds it.
                        pack.Asset = null;
                        pack = null;
                    }
                    _dicLoadedAssets.Remove(listRemoveName[i]);
                }
            }
            // Every pop with a frame ends in a full unload and collection, even when nothing was
            // removed.
            GC();
        }

        /// <summary>
        /// 直接回收资源
        /// </summary>
        public void GC()
        {
            // Unloads assets that nothing refers to any more and then forces a full managed
            // collection, so this is costly to call often.
            Resources.UnloadUnusedAssets();
            System.GC.Collect();
        }

        /// <summary>
        /// 有的资源 我们不希望卸载它 所以不需要压栈和出栈
        /// </summary>
        /// <param name="assetName"></param>
        public void DeleteAsset(string assetName)
        {
            // Removes the asset whatever its count or keep-in-memory flag, and does not run GC. If
            // the name is still listed in a stack frame, it is skipped when that frame is popped.
            AssetPack assetPack = null;
            if (_dicLoadedAssets.TryGetValue(assetName, out assetPack))
            {
                if (assetPack != null)
                {
                    assetPack.Asset = null;
                    assetPack = null;
                }
                _dicLoadedAssets.Remove(assetName);
            }
        }

        /// <summary>
        /// 记录的压栈情况
        /// </summary>
        public Stack<List<string>> mAssetStack = new Stack<List<string>>();
    }
}
