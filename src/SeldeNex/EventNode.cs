/*
 * Implements a tree of event nodes in which each node keeps child nodes and per-event listener
 * lists, both ordered by descending priority. SendEvent tries the children depth-first before the
 * node's own listeners. The first handler that returns true stops the whole dispatch. A node's own
 * listeners run only while it is enabled and active in the hierarchy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SeldeNex
{
    public class EventNode : MonoBehaviour
    {
        public virtual bool IsValide
        {
            get { return enabled && gameObject.activeSelf && gameObject.activeInHierarchy; }
        }
        public virtual int EventNodePriority
        {
            get { return 0; }
        }
        protected List<EventNode> ListNodes = new List<EventNode>();
        public bool AddEventNode(EventNode node)
        {
            bool succeed = false;
            if (null != node && false == ListNodes.Contains(node))
            {
                succeed = true;
                int i = 0;
                // Stops at the first slot with a lower priority, so higher priorities come first
                // and equal ones keep insertion order. Inserting 3 into [5,3,1] stops at index 2,
                // giving [5,3,3new,1].
                for (; i < ListNodes.Count && node.EventNodePriority <= ListNodes[i].EventNodePriority; i++)
                {
                }
                ListNodes.Insert(i, node);
            }
            else
            {
                // Rejects a null node or one already attached, logging an error and returning
                // false.
                DebugUtil.Error("消息节点为空或者已挂载", true);
            }
            return succeed;
        }
        public bool RemoveEventNode(EventNode node)
        {
            if (true == ListNodes.Contains(node))
            {
                ListNodes.Remove(node);
                return true;
            }
            return false;
        }
        protected Dictionary<EventDefine, List<IEventListener>> DicListeners = new Dictionary<EventDefine, List<IEventListener>>();
        //添加消息监听

        /// <summary>
        /// 添加监听消息的方法
        /// </summary>
        /// <param name="id"> 监听消息的标识 </param>
        /// <param name="listener"> 添加的监听者 </param>
        /// <returns></returns>
        public bool AddEventListener(EventDefine id, IEventListener listener)
        {
            if (null == listener)
            {
                return false;
            }
            // Unlike AddEventNode there is no duplicate check, so a listener added twice is called
            // twice for each event.
            if (false == DicListeners.ContainsKey(id))
            {
                DicListeners.Add(id, new List<IEventListener>()
                {
                    listener
                });
            }
            else
            {
                List<IEventListener> list = DicListeners[id];
                int i = 0;
                for (i = 0; i < list.Count && listener.EventPriority <= list[i].EventPriority; i++)
                {
                }
                list.Insert(i, listener);
            }
            return true;
        }
        //移除消息监听
        public bool RemoveEventListener(EventDefine id, IEventListener listener)
        {
            if (true == DicListeners.ContainsKey(id))
            {
                List<IEventListener> list = DicListeners[id];
                if (null != list)
                {
                    // Removes only the first occurrence of the listener.
                    if (list.Contains(listener))
                    {
                        list.Remove(listener);
                        return true;
                    }
                }
            }
            return false;
        }
        //消息传递
        public void SendEvent(EventDefine id, object param1 = null, object param2 = null)
        {
            DispatchEvent(id, param1, param2);
        }
        protected bool DispatchEvent(EventDefine key, object param1, object param2)
        {
            for (int i = 0; i < ListNodes.Count; i++)
            {
                // Children are tried before this node's listeners. A child's validity gates only
                // its own listeners, not the dispatch to its children.
                if (ListNodes[i].DispatchEvent(key, param1, param2))
                {
                    return true;
                }
            }
            return TriggerEvent(key, param1, param2);
        }
        private bool TriggerEvent(EventDefine id, object param1, object param2)
        {
            if (false == IsValide)
            {
                return false;
            }
            if (false == DicListeners.ContainsKey(id))
            {
                return false;
            }
            List<IEventListener> list = DicListeners[id];
            for (int i = 0; i < list.Count; i++)
            {
                // A true return consumes the event, so lower-priority listeners and the own
                // listeners of every node above are skipped.
                if (list[i].HandlerEvent(id, param1, param2))
                {
                    return true;
                }
            }
            return false;
        }
        public virtual void OnDestroy()
        {
            // Drops the references to listeners and child nodes; the child objects themselves are
            // left untouched.
            DicListeners.Clear();
            ListNodes.Clear();
        }
    }
}
