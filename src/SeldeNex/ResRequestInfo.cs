/*
 * Carries one Resources load through the queue in ResMgr. DoLoad starts an async load with
 * Resources.LoadAsync or loads at once with Resources.Load, and IsDone and AssetLoaded read either
 * the ResourceRequest or the stored fields, depending on the mode. When ResMgr sees the request
 * done, OnLoadResfinish caches a non-null asset and calls each listener with the result.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace SeldeNex
{
    /// <summary>
    /// Resources文件资源加载
    /// </summary>
    public class ResRequestInfo : WWWOrResRequestBase
    {
        private ResourceRequest _request;

        private List<Action<Object>> _listLoadListener = new List<Action<Object>>();

        public override bool IsDone
        {
            get
            {
                // In async mode the request stays not done until DoLoad has created _request.
                return _isAsync ? _request != null && _request.isDone : _isDone;
            }
        }

        public override Object AssetLoaded
        {
            get
            {
                return _isAsync ? _request != null ? _request.asset : null : _assetLoaded;
            }
        }

        public ResRequestInfo(string assetName, string assetFullName, Action<Object> loadListener, Type assetType, bool isKeepInMemory, bool isAsync)
        {
            this.AssetName = assetName;
            _assetFullName = assetFullName;

            // A delegate that is already registered is added only once. A null listener is stored
            // but skipped when listeners are called.
            AddLoadListener(loadListener);
            this.AssetType = assetType;
            this.IsKeepInMemory = isKeepInMemory;
            this._isAsync = isAsync;
        }

        public override void DoLoad()
        {

            if (_isAsync)
            {
                // The path comes from the "res" list and is relative to a Resources folder.
                _request = Resources.LoadAsync(_assetFullName, AssetType);
            }
            else
            {
                // The done flag is set before the synchronous load. ResMgr still handles the
                // completion on its next Update.
                _isDone = true;
                _assetLoaded = Resources.Load(_assetFullName, AssetType);
            }
        }

        public override void AddLoadListener(Action<Object> listener, string assetName = null)
        {
            if (_listLoadListener != null)
            {
                if (!_listLoadListener.Contains(listener))
                {
                    _listLoadListener.Add(listener);
                }
            }
        }

        /// <summary>
        /// 加载完成之后的后续处理
        /// </summary>
        public override void OnLoadResfinish()
        {
            // A missing path or a mismatched type gives null: nothing is cached, and each listener
            // still receives the null.
            if (AssetLoaded != null)
            {
                AssetPack assetPack = new AssetPack(AssetLoaded, IsKeepInMemory);
                ResMgr.Instance.AddLoadedAsset(AssetName, assetPack);

                //添加资源ResMrg的记录
                ResMgr.Instance.AddAssetToName(AssetName);
            }
            // Listeners run in the order they were added, and each one receives the same asset.
            for (int i = 0; i < _listLoadListener.Count; i++)
            {
                if (_listLoadListener[i] != null)
                {
                    _listLoadListener[i](AssetLoaded);
                }
            }
        }


    }
}
