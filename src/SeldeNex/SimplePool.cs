/*
 * Keeps one PrefabPool per component type, keyed by typeof(T). CreatePool runs the pool's Init
 * coroutine on the MonoBehaviour that hosts this manager, and GetGo, ReturnGo and Delete pass the
 * object on to the pool registered for T. Every PrefabPool shares the one parent transform, and
 * PrefabPool.OnDestroy destroys that parent's GameObject.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SeldeNex
{
    /// <summary>
    /// 预设池子管理
    /// </summary>
    public class SimplePool
    {
        /// <summary>
        /// 依附的对象
        /// </summary>
        public MonoBehaviour  Mgr;
        /// <summary>
        /// 衍生物的父物体
        /// </summary>
        protected Transform _parent;
        /// <summary>
        /// 所有的预加载池
        /// </summary>
        protected Dictionary<Type, PrefabPool> _dicPrefab = new Dictionary<Type, PrefabPool>();

        /// <summary>
        /// Mgr runs the fill coroutines of all pools, and the parent is shared by every pool this
        /// manager creates.
        /// </summary>
        public SimplePool(MonoBehaviour mgr, Transform parent)
        {
            Mgr = mgr;
            _parent = parent;
        }


        /// <summary>
        /// 创建预备池
        /// </summary>
        /// <param name="pre">该对象的预备生成</param>
        public virtual void CreatePool<T>(T pre,Action createFinish=null, int defaultCreateNum = 10, int minCount = 1, float createInterval = 0.05f) where T : Component, IPool
        {
            // The key is the type argument the caller uses, so the same prefab registered under a
            // base type and under its concrete type gets two separate pools.
            if (_dicPrefab.ContainsKey(typeof(T)))
            {
                DebugUtil.Error("当前已经有一个对象池：" + typeof(T));
                return;
            }
            PrefabPool prefabPool = new PrefabPool(this, _parent);
			
            // The coroutine starts before the pool is registered, but Get cannot reach the pool
            // until the next line has run.
            Mgr.StartCoroutine(prefabPool.Init<T>(pre,createFinish, defaultCreateNum, minCount, createInterval));
            _dicPrefab.Add(typeof(T), prefabPool);
        }
        public virtual void DestroyPool<T>()
        {
            if (_dicPrefab.ContainsKey(typeof(T)))
            {
                var pool = _dicPrefab[typeof(T)];
                // The entry is removed before the pool is torn down, so GetGo for this type
                // returns null from then on.
                _dicPrefab.Remove(typeof(T));
                pool.OnDestroy();
            }
        }

        /// <summary>
        /// 从对象池中获取对象
        /// </summary>
        public virtual T GetGo<T>() where T : Component, IPool
        {
            PrefabPool pool = null;
            _dicPrefab.TryGetValue(typeof(T), out pool);
            // Returns null when no pool exists for T; the as T cast turns a clone of another type
            // into null as well.
            if (pool != null)
                return pool.Get() as T;
            return null;
        }
        /// <summary>
        /// 归还对象
        /// </summary>
        public virtual void ReturnGo<T>(T pre) where T : Component, IPool
        {
            // Null objects and types without a pool are ignored without any message.
            if (pre == null)
                return;
            PrefabPool pool = null;
            _dicPrefab.TryGetValue(typeof(T), out pool);
            if (pool != null)
            {
                pool.Return<T>(pre);
                return;
            }
        }
        public virtual void Delete<T>(T pre) where T : Component, IPool
        {
            if (pre == null)
                return;
            PrefabPool pool = null;
            // The lookup uses the compile-time T, so an object passed as a base type searches a
            // different key.
            _dicPrefab.TryGetValue(typeof(T), out pool);
            if (pool != null)
            {
                pool.Delete(pre);
                return;
            }
        }
        /// <summary>
        /// 清空所有的预备池
        /// </summary>
        public void  OnDestroy()
        {
            foreach (var item in _dicPrefab.Values)
            {
                // StopAllCoroutines stops every coroutine on Mgr, including ones unrelated to the
                // pools, and it runs once for each pool.
                if (Mgr != null)
                    Mgr.StopAllCoroutines();
                item.OnDestroy();
            }
            _dicPrefab.Clear();
        }
    }
}
