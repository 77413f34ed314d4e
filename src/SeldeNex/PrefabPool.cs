/*
 * Keeps a list of idle, deactivated clones of one prefab component under a parent transform and
 * hands them out and takes them back. Init, run as a coroutine, fills the list one clone at a time
 * and then fires the finish callback. Get takes the oldest idle clone, Return appends a clone at
 * the end, and Delete drops an idle clone from the list. Each clone is given the owning SimplePool
 * and this pool through OnCreate, and OnDestroy destroys the parent's GameObject together with
 * every clone under it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SeldeNex
{
    

    /// <summary>
    /// 具体预设的预设池 泛型的，预设池的工厂
    /// </summary>
    public class PrefabPool
    {
        /// <summary>
        /// 该预备的父物体
        /// </summary>
        private Transform _transParent;
        /// <summary>
        /// 默认小于该数量则创建
        /// </summary>
        private int _minCount;
        /// <summary>
        /// 预设
        /// </summary>
        private IPool _prefab;
        /// <summary>
        /// 创建时间间隔
        /// </summary>
        private float _createInterval;

        /// <summary>
        /// 事件 创建结束时
        /// </summary>
        private Action _createFinish;
        /// <summary>
        /// 池子的引用
        /// </summary>
        private SimplePool _poolMgr;
        /// <summary>
        /// The SimplePool is passed on to each clone's OnCreate, and CreateGo refuses to create
        /// clones while the parent is null.
        /// </summary>
        public PrefabPool(SimplePool simplePool, Transform parent)
        {
            _poolMgr = simplePool;
            _transParent = parent;
        }

        /// <summary>
        /// 要去往使用的对象
        /// </summary>
        private List<IPool> _stackPrefabPools = new List<IPool>();

        /// <summary>
        /// 给当前类初始化用
        /// </summary>
        /// <param name="pre">给哪个预备初始化</param>
        /// <param name="defaultCreateNum">默认创建数量</param>
        /// <param name="minCount">控制最小可使用数量</param>
        /// <param name="createInterval">创建预备的时间间隔</param>
        public IEnumerator Init<T>(T pre, Action createFinish, int defaultCreateNum = 10, int minCount = 1, float createInterval = 0.05f) where T : Component, IPool
        {
            // Init is the only place _prefab is set, so CreateGo fails until this coroutine has
            // run its first step.
            _createFinish = createFinish;
            _minCount = minCount;
            _createInterval = createInterval;
            _prefab = pre.GetComponent<IPool>();
            //创建预备
            for (int i = 0; i < defaultCreateNum; i++)
            {
                CreateGo();
                // Each clone is followed by one wait: with the defaults of 10 clones and 0.05 s,
                // clones appear at 0, 0.05 … 0.45 s and the finish callback runs at about 0.5 s.
                yield return new WaitForSeconds(_createInterval);
            }
            if (_createFinish != null)
                _createFinish();
        }

        /// <summary>
        /// 创建对象的方法
        /// </summary>
        private IPool CreateGo()
        {
            if (_transParent == null)
            {
                DebugUtil.Error("创建对象失败,父对象为空不能创建");
                return null;
            }
            if (_prefab == null)
            {
                DebugUtil.Error("创建对象失败,原对象是空");
                return null;
            }

            // Instantiate copies the prefab's whole GameObject and returns the clone's component
            // of the same concrete type, so the cast to IPool below holds.
            Component clone = GameObject.Instantiate(_prefab as Component);
            // The clone is switched off before it is reparented and told about its pool, so an
            // idle clone neither renders nor runs its updates.
            clone.gameObject.SetActive(false);
            clone.transform.SetParent(_transParent);
            IPool pre = clone as IPool;
            pre.OnCreate(_poolMgr, this);
            // New clones go to the end of the list, the same place Return puts them, so Get hands
            // out the oldest idle clone first.
            _stackPrefabPools.Add(pre);
            return pre;
        }




        /// <summary>
        /// 归还对象
        /// </summary>
        public void Return<T>(T pre) where T : Component, IPool
        {
            // The object is notified, switched off and moved back under the pool's parent before
            // it becomes available again.
            pre.OnDelete();
            pre.gameObject.SetActive(false);
            pre.transform.SetParent(_transParent);
            _stackPrefabPools.Add(pre);
        }

        /// <summary>
        /// 获取需要的物体
        /// </summary>
        public IPool Get()
        {
            IPool item = null;
            // A clone is taken only while strictly more than _minCount are idle. With minCount 1
            // and one idle clone, a new clone is appended and index 0 (the older clone) is handed
            // out, so one idle clone stays behind.
            if (_stackPrefabPools.Count > _minCount)
            {
                item = _stackPrefabPools[0];
                _stackPrefabPools.RemoveAt(0);
            }
            if (item == null)
            {
                CreateGo();
                item = _stackPrefabPools[0];
                _stackPrefabPools.RemoveAt(0);
            }
            if (item != null)//使用这个对象了
            {
                // OnUse is called only on objects leaving through Get, not on clones created by
                // Init.
                item.OnUse();
            }
            return item;
        }

        /// <summary>
        /// Only objects that are currently idle in this list are found; an object that is in use is
        /// left untouched. The GameObject itself is not destroyed here.
        /// </summary>
        public void Delete(IPool pre)
        {
            //如果池子里已经删除过 就直接返回
            for (int i = 0; i < _stackPrefabPools.Count; i++)
            {
                if (_stackPrefabPools[i] == pre)
                {
                    _stackPrefabPools[i].OnDelete();
                    _stackPrefabPools.RemoveAt(i);
                    return;
                }
            }

        }
        /// <summary>
        /// Destroying the parent GameObject also destroys every clone still parented under it. A
        /// forced unload and garbage collection follow once the list is cleared.
        /// </summary>
        public void OnDestroy()
        {
            if (_transParent != null)
                GameObject.Destroy(_transParent.gameObject);
            if (_prefab != null)
            {
                _prefab = null;
            }
            if (_stackPrefabPools != null)
            {
                _stackPrefabPools.Clear();
                _stackPrefabPools = null;
                Resources.UnloadUnusedAssets();
                System.GC.Collect();
            }
            _poolMgr = null;
        }
    }
}
