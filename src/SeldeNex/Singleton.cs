/*
 * Creates the single instance lazily on the first read of Instance. A second construction throws,
 * and OnApplicationQuit resets the state and clears the instance so that the next read builds a
 * new one.
 */
using System;
using UnityEngine;
namespace SeldeNex
{
    public class Singleton<T> where T : class, new()
    {
        protected static T _instance;

        /// <summary>
        /// 获取单例实例
        /// </summary>
        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new T();
                }
                return _instance;
            }
        }
        protected Singleton()
        {
            // _instance is set only after the constructor returns. Init therefore runs while
            // _instance is still null.
            if (_instance != null)
                throw new Exception(string.Format("单例已被实例化过:{0}", typeof(T)));
            Init();
        }

        //给单例模式 外部初始化用的
        public virtual void Init()
        {

        }

        //在中介者销毁时销毁该对象
        public void OnApplicationQuit()
        {
            ResetVal();
            _instance = null;
        }

        /// <summary>
        /// 重置以前的记录
        /// </summary>
        public virtual void ResetVal()
        {

        }
    }
}
