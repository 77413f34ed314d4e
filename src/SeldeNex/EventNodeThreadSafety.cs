/*
 * Provides the same prioritized listener dispatch as EventNode, but without child nodes, and lets
 * any thread add or remove listeners and send events. Those calls only enqueue packs under a lock.
 * Update on the main thread first applies the queued listener changes in order, then dispatches
 * the queued events, so handlers always run on Unity's main thread. Changes queued before an
 * Update take effect before the events dispatched in that same Update. While the component is
 * disabled Unity does not call Update, so the queues just wait.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
namespace SeldeNex
{
    public class EventNodeThreadSafety : MonoBehaviour
    {
        public virtual bool IsValide
        {
            get { return enabled && gameObject.activeSelf && gameObject.activeInHierarchy; }
        }
        public virtual int EventNodePriority
        {
            get { return 0; }
        }
        #region Update
        /// <summary>
        /// Holds pending listener changes, each a pack flagged for add or remove; the queue also
        /// serves as its own lock object.
        /// </summary>
        private Queue<ListenerPack> QueueListenerToUpdate = new Queue<ListenerPack>();
        /// <summary>
        /// Holds pending events. It stays locked for the whole drain, so SendEvent from another
        /// thread waits until dispatch finishes.
        /// </summary>
        private Queue<SendPack> QueueSend = new Queue<SendPack>();
        protected Dictionary<EventDefine, List<IEventListener>> DicListeners = new Dictionary<EventDefine, List<IEventListener>>();
        private void Update()
        {
            // Subclass hook that runs before the queues are drained.
            OnUpdate();
            //处理异步监听的回调
            lock (QueueListenerToUpdate)
            {
                while (QueueListenerToUpdate.Count > 0)
                {
                    ListenerPack pack = QueueListenerToUpdate.Dequeue();
                    if (null != pack)
                    {
                        if (pack.AddOrRemove)
                        {
                            // Adds and removes are replayed in enqueue order, so adding and then
                            // removing the same listener leaves it absent.
                            AddEventListenerNow(pack.Id, pack.Listener);
                        }
                        else
                        {
                            RemoveEventListenerNow(pack.Id, pack.Listener);
                        }
                    }
                }
            }
            //将接收到异步消息处理并进行分发
            lock (QueueSend)
            {
                while (QueueSend.Count > 0)
                {
                    SendPack pack = QueueSend.Dequeue();
                    if (null != pack)
                    {
                        // A handler that calls SendEvent on this thread re-enters the lock and
                        // enqueues, and this loop dispatches that event in the same Update.
                        // Listener changes made by handlers wait for the next Update.
                        DispatchEvent(pack.Id, pack.Param1, pack.Param2);
                    }
                }
            }
        }
        protected virtual void OnUpdate()
        {
        }
        #endregion
        #region AddListener
        //添加消息监听
        public void AddEventListener(EventDefine id, IEventListener listener)
        {
            lock (QueueListenerToUpdate)
            {
                // Returns nothing because the add happens later in Update; a null listener is
                // dropped there without notice.
                QueueListenerToUpdate.Enqueue(new ListenerPack(id, listener, true));
            }
        }
        protected bool AddEventListenerNow(EventDefine id, IEventListener listener)
        {
            if (null == listener)
            {
                return false;
            }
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
                // Uses the same ordering as EventNode: descending priority, equal priorities in
                // insertion order, with no duplicate check.
                for (i = 0; i < list.Count && listener.EventPriority <= list[i].EventPriority; i++)
                {
                }
                list.Insert(i, listener);
            }
            return true;
        }
        #endregion
        #region RemoveListner
        //移除消息监听
        public void RemoveEventListener(EventDefine id, IEventListener listener)
        {
            lock (QueueListenerToUpdate)
            {
                QueueListenerToUpdate.Enqueue(new ListenerPack(id, listener, false));
            }
        }
        private bool RemoveEventListenerNow(EventDefine id, IEventListener listener)
        {
            if (true == DicListeners.ContainsKey(id))
            {
                List<IEventListener> list = DicListeners[id];
                if (null != list)
                {
                    if (list.Contains(listener))
                    {
                        list.Remove(listener);
                        return true;
                    }
                }
            }
            return false;
        }
        #endregion
        #region MsgSend
        //消息传递
        public void SendEvent(EventDefine id, object param1 = null, object param2 = null)
        {
            lock (QueueSend)
            {
                QueueSend.Enqueue(new SendPack(id, param1, param2));
            }
        }
        protected bool DispatchEvent(EventDefine key, object param1, object param2)
        {
            // Dispatches only to this object's own listeners; there are no child nodes to visit.
            return TriggerEvent(key, param1, param2);
        }
        private bool TriggerEvent(EventDefine id, object param1, object param2)
        {
            // If a handler disables or deactivates this object during a drain, the remaining
            // events of that drain are dequeued and discarded.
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
                if (list[i].HandlerEvent(id, param1, param2))
                {
                    return true;
                }
            }
            return false;
        }
        #endregion
        public virtual void OnApplicationQuit()
        {
            DicListeners.Clear();
            // Pending changes and events that were never drained are dropped on quit.
            QueueListenerToUpdate.Clear();
            QueueSend.Clear();
        }
        #region Pack
        private class ListenerPack
        {
            public IEventListener Listener;
            /// <summary>
            /// True for add, false for remove.
            /// </summary>
            public bool AddOrRemove;
            public EventDefine Id;
            public ListenerPack(EventDefine id, IEventListener listener, bool addOrRemove)
            {
                Id = id;
                Listener = listener;
                AddOrRemove = addOrRemove;
            }
        }
        private class SendPack
        {
            public EventDefine Id;
            public object Param1;
            public object Param2;
            public SendPack(EventDefine id, object param1, object param2)
            {
                Id = id;
                Param1 = param1;
                Param2 = param2;
            }
        }
        #endregion
    }
}
