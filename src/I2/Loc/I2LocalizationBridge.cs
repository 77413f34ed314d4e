/*
 * Connects components to the localization manager and to one another. AutoChangeCultureInfo turns
 * on culture switching when it starts. CoroutineManager keeps one hidden, lazily created object
 * that any code can use to run coroutines. CustomLocalizeCallback relays the manager's static
 * localize event to an inspector UnityEvent, but only between OnEnable and OnDisable.
 * EventCallback stores a target and a method name and calls that method by message.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace I2.Loc
{
    public class AutoChangeCultureInfo : MonoBehaviour
    {
        public void Start()
        {
            LocalizationManager.EnableChangingCultureInfo(true);
        }
    }
}

namespace I2.Loc
{

    public class CoroutineManager : MonoBehaviour
    {
        private static CoroutineManager mInstance;
        private static CoroutineManager pInstance
        {
            get
            {
                // Created on first access. HideAndDontSave keeps the helper out of the hierarchy
                // and out of saved scenes, and DontDestroyOnLoad is only applied in play mode so
                // that it survives scene loads.
                if (mInstance == null)
                {
                    GameObject go = new GameObject("_Coroutiner");
                    go.hideFlags = HideFlags.HideAndDontSave;
                    mInstance = go.AddComponent<CoroutineManager>();
                    if (Application.isPlaying)
                        DontDestroyOnLoad(go);
                }
                return mInstance;
            }
        }
        void Awake()
        {
            if (Application.isPlaying)
                DontDestroyOnLoad(this.gameObject);
        }

        /// <summary>
        /// Callers do not need to be MonoBehaviours. Each coroutine runs on the shared hidden
        /// object, so it stops if that object is destroyed.
        /// </summary>
        public static Coroutine Start(System.Collections.IEnumerator coroutine)
        {
            return pInstance.StartCoroutine(coroutine);
        }
    }
}

namespace I2.Loc
{
    [AddComponentMenu("I2/Localization/I2 Localize Callback")]
    public class CustomLocalizeCallback : MonoBehaviour
    {
        public UnityEvent _OnLocalize = new UnityEvent();

        /// <summary>
        /// Remove then add, so repeated calls never subscribe twice.
        /// </summary>
        public void OnEnable()
        {
            LocalizationManager.OnLocalizeEvent -= OnLocalize;
            LocalizationManager.OnLocalizeEvent += OnLocalize;
        }

        public void OnDisable()
        {
            // Unsubscribing here stops the static event from calling into a disabled or destroyed
            // component.
            LocalizationManager.OnLocalizeEvent -= OnLocalize;
        }

        public void OnLocalize()
        {
            _OnLocalize.Invoke();
        }
    }

    [Serializable]
    public class EventCallback
    {
        public MonoBehaviour Target;
        public string MethodName = string.Empty;

        /// <summary>
        /// Executes instance method by using SendMessage
        /// </summary>
        public void Execute(UnityEngine.Object Sender = null)
        {
            // Does nothing in edit mode or when no target or method is set. SendMessage reaches
            // every MonoBehaviour on Target's GameObject, not only Target. DontRequireReceiver
            // means a missing method is silently skipped.
            if (HasCallback() && Application.isPlaying)
                Target.gameObject.SendMessage(MethodName, Sender, SendMessageOptions.DontRequireReceiver);
        }

        /// <summary>
        /// Verifies whether target and method name are set
        /// </summary>
        /// <returns><c>true</c> if has callback; otherwise, <c>false</c>.</returns>
        public bool HasCallback()
        {
            return Target != null && !string.IsNullOrEmpty(MethodName);
        }
    }
}
