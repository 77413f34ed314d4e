using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Object = UnityEngine.Object;

namespace SeldeNex
{
    /// <summary>
    /// AssetBundle文件资源加载：外部目录有该包时从外部读取，否则读包内
    /// </summary>
    public class WWWRequestInfo : WWWOrResRequestBase
    {
        private WWW _www;
        private AssetBundle _assetBundle;
        private List<KeyValuePair<string, Action<Object>>> _listLoadListener = new List<KeyValuePair<string, Action<Object>>>();

        public WWWRequestInfo(string abName, bool isKeepInMemory, bool isAsync)
        {
            AssetName = abName;
            _assetFullName = abName;
            AssetType = typeof(AssetBundle);
            IsKeepInMemory = isKeepInMemory;
            _isAsync = isAsync;
        }

        public override bool IsDone
        {
            // Stays false until DoLoad has created the request.
            get { return _www != null && _www.isDone; }
        }

        public override Object AssetLoaded
        {
            get { return _assetBundle; }
        }

        public override void DoLoad()
        {
            string externalPath = Application.persistentDataPath + "/" + _assetFullName;
            string url = File.Exists(externalPath) ? AppMgr.Instance.ExternalResPathUrl : AppMgr.Instance.InnerResPathUrl;
            _www = new WWW(url + "/" + _assetFullName);
        }

        public override void AddLoadListener(Action<Object> listener, string assetName = null)
        {
            _listLoadListener.Add(new KeyValuePair<string, Action<Object>>(assetName, listener));
        }

        public override void OnLoadResfinish()
        {
            // A download error makes the bundle count as missing, so every listener still runs but
            // receives null.
            _assetBundle = string.IsNullOrEmpty(_www.error) ? _www.assetBundle : null;
            if (_assetBundle == null)
            {
                DebugUtil.Error("AssetBundle 加载失败：" + _assetFullName + " " + _www.error);
            }
            for (int i = 0; i < _listLoadListener.Count; i++)
            {
                Object asset = _assetBundle != null ? _assetBundle.LoadAsset(_listLoadListener[i].Key) : null;
                if (asset != null)
                {
                    ResMgr.Instance.AddLoadedAsset(_listLoadListener[i].Key, new AssetPack(asset, IsKeepInMemory));
                    ResMgr.Instance.AddAssetToName(_listLoadListener[i].Key);
                }
                if (_listLoadListener[i].Value != null)
                {
                    _listLoadListener[i].Value(asset);
                }
            }
            if (_assetBundle != null)
            {
                // Unload(false) releases the bundle itself while keeping the assets already loaded
                // from it, which ResMgr now holds.
                _assetBundle.Unload(false);
            }
            _www.Dispose();
        }
    }
}
