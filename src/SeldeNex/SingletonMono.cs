using UnityEngine;

namespace SeldeNex
{
    /// <summary>
    /// 单例MonoBehaiver
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public abstract class SingletonMono<T> : MonoBehaviour where T : SingletonMono<T>
    {
        // 静态实例
        private static T _instance;

        // 构造函数
        protected SingletonMono()
        {
            if (_instance == null)
            {
                // The instance is set in the constructor, before Awake. Any later duplicate only
                // logs an error and keeps running.
                _instance = this as T;
            }
            else
            {
                // 若已有实例
                Debug.LogError("singleton mono has exist:" + typeof(T));
            }

            // Init runs inside the constructor, where Unity APIs may not be available yet.
            Init();
        }

        public virtual void Init()
        {
        }

        //实例获取 public static只读少写
        public static T Instance
        {
            get { return _instance; }
        }

        #region 声明周期函数

        // Unity MonoBehaviour生命周期方法：Awake
        private void Awake()
        {
            OnAwake();
        }

        // Unity MonoBehaviour生命周期方法：Start
        private void Start()
        {
            OnStart();
        }

        // Unity MonoBehaviour生命周期方法：Update
        private void Update()
        {
            OnUpdate();
        }

        // Unity MonoBehaviour生命周期方法：OnDestroy
        private void OnDestroy()
        {
            OnClear();
            // Only the stored instance clears the static field; a destroyed duplicate leaves it.
            if (_instance == this)
                _instance = null;
        }

        // 一个c#方法：OnClear，用于清理资源
        // 因为子列对这个类集成后，需要增加OnClear方法中得到实现，
        // 用abstract基类可以规定子类重写某个方法
        // （public virtual 和 public override都是定义方法较好的形式）
        protected abstract void OnClear();

        protected virtual void OnAwake()
        {
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnUpdate()
        {
        }

        #endregion
    }
}
