/*
 * Sets the common shape of a load request. Subclasses start loading in DoLoad, queue callbacks
 * with AddLoadListener, and deliver results in OnLoadResfinish. IsDone and AssetLoaded return the
 * protected fields unless a subclass overrides them.
 */
using System;
using Object = UnityEngine.Object;

namespace SeldeNex
{
    /// <summary>
    /// 资源加载请求基类（AssetBundle 或 Resources）
    /// </summary>
    public abstract class WWWOrResRequestBase
    {
        public string AssetName { get; protected set; }
        public Type AssetType { get; protected set; }
        public bool IsKeepInMemory { get; protected set; }

        protected string _assetFullName;
        protected bool _isAsync;
        protected bool _isDone;
        protected Object _assetLoaded;

        public virtual bool IsDone
        {
            get { return _isDone; }
        }

        public virtual Object AssetLoaded
        {
            get { return _assetLoaded; }
        }

        public abstract void DoLoad();

        public abstract void AddLoadListener(Action<Object> listener, string assetName = null);

        public abstract void OnLoadResfinish();
    }
}
