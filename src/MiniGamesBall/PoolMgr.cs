/*
 * Named object pools. Each pool is a queue of inactive GameObjects, plus a PoolInfo with the
 * prefab and parent used to make more. CreatePool pre-instantiates the initial objects. Get hands
 * out a queued object, or a new clone when the queue is empty. ReturnItem deactivates an object
 * and queues it again under the name given. ClearPool destroys the queued objects and forgets the
 * pool.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MiniGamesBall
{
    /// <summary>
    /// Holds what Get needs to grow a pool beyond its queued objects: the prefab to clone and the
    /// parent to place clones under.
    /// </summary>
    public class PoolInfo
    {
        public GameObject   GoPrefab;
        public Transform    ParentRoot;
    }

    public class PoolMgr : MonoBehaviour
    {

        /// <summary>
        /// key:poolName
        /// value:pool
        /// </summary>
        private Dictionary<string,Queue<GameObject>>   _dicPools        = new Dictionary<string, Queue<GameObject>>();

        /// <summary>
        /// key:poolName
        /// value:poolInfo 对象信息
        /// </summary>
        private Dictionary<string, PoolInfo>           _dicPoolsInfo    = new Dictionary<string, PoolInfo>();

        /// <summary>
        /// 创建池
        /// </summary>
        public void CreatePool(string poolName,int initCnt,int maxCnt,GameObject goPrefab,Transform parentRoot)
        {
            // A duplicate name is reported and ignored, so the existing pool and its settings
            // stay.
            if ( _dicPools.ContainsKey(poolName))
            {
                DebugUtil.Error( "Has Exist pool: " + poolName);
                return;
            }
            // maxCnt only sets the queue's starting capacity; Get can make more objects than that.
            var pool    = new Queue<GameObject>(maxCnt);
            for (int i = 0; i<initCnt; i++)
            {
                GameObject goItem   = Instantiate(goPrefab);
                // Passing false keeps the prefab's local transform under the root.
                goItem.transform.SetParent(parentRoot,false);
                goItem.SetActive(false);
                pool.Enqueue(goItem);
            }
            _dicPools.Add(poolName, pool);

            //存储对象池 父物体根节点 信息
            var poolInfo        = new PoolInfo();
            poolInfo.GoPrefab   = goPrefab;
            poolInfo.ParentRoot = parentRoot;
            _dicPoolsInfo.Add(poolName,poolInfo);
        }

        /// <summary>
        /// 清空池
        /// </summary>
        /// <param name="poolName"></param>
        public void ClearPool(string poolName)
        {
            Queue<GameObject>   pool        = null;
            bool bFind                      = _dicPools.TryGetValue(poolName,out pool);
            if (bFind)
            {
                // Only queued objects are destroyed; objects handed out and not yet returned are
                // left alone. A name with no pool does nothing.
                while(pool.Count>0)
                {
                    var item          = pool.Dequeue();
                    if(item!=null)
                    {
                        GameObject.Destroy(item);
                    }
                }
                _dicPools.Remove(poolName);
            }

            PoolInfo  poolInfo      = null;
            bool      bFindInfo     = _dicPoolsInfo.TryGetValue(poolName,out poolInfo);
            if (bFindInfo)
            {
                poolInfo            = null;
                _dicPoolsInfo.Remove(poolName);
            }
        }

        /// <summary>
        /// 获取对象
        /// </summary>
        /// <param name="poolName"></param>
        public GameObject Get(string poolName)
        {
            Queue<GameObject>   pool        = null;
            bool bFind                      = _dicPools.TryGetValue(poolName, out pool);
            if (!bFind)
            {
                DebugUtil.Error( "pool is not existed: " + poolName);
                return null;
            }
            GameObject goItem               = null;
            // Queue order means the object returned longest ago is reused first.
            if (pool.Count > 0)
            {
                goItem                      = pool.Dequeue();
            }
            else
            {
                PoolInfo poolInfo           = null;
                bool bFindInfo              = _dicPoolsInfo.TryGetValue(poolName, out poolInfo);
                if(!bFindInfo)
                {
                    DebugUtil.Error("pool info is not existed: " + poolName);
                    return null;
                }
                // An empty queue does not fail Get: a fresh clone is made, so pool size follows
                // peak demand.
                goItem                      = GameObject.Instantiate(poolInfo.GoPrefab);
                goItem.transform.SetParent(poolInfo.ParentRoot, false);
            }

            // Activation here runs the object's OnEnable on each hand-out; Ball resets its colour
            // there.
            goItem.SetActive(true);
            return goItem;
        }

        /// <summary>
        /// 释放对象
        /// </summary>
        /// <param name="poolName"></param>
        public void ReturnItem(string poolName,GameObject goItem)
        {
            Queue<GameObject>   pool                = null;
            bool bFind                              = _dicPools.TryGetValue(poolName, out pool);
            if(!bFind)
            {
                DebugUtil.Error("pool is not existed: "+poolName);
            }

            PoolInfo  poolInfo                      = null;
            if (_dicPoolsInfo.TryGetValue(poolName, out poolInfo))
            {
                // Moves the object back under the pool root, undoing parenting such as the one in
                // SpawnPoint.Spwan; world position is kept.
                goItem.transform.SetParent(poolInfo.ParentRoot);
            }

            pool.Enqueue(goItem);
            goItem.SetActive(false);
        }

        private void OnDestroy()
        {
            _dicPools.Clear();
            _dicPoolsInfo.Clear();
        }
    }
}
