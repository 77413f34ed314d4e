// Stand-in for Unity's UI (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems): state only, nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    /// Runtime listeners plus persistent calls (target, method name, argument) as the inspector wires them;
    /// Instantiate points persistent targets at the copies.
    [Serializable]
    public abstract partial class UnityEventBase : ICloneWithMap
    {
        internal List<(Object target, string method, object arg)> persistent = new List<(Object, string, object)>();
        public void AddPersistentListener(Object target, string method, object arg = null) => persistent.Add((target, method, arg));
        public int GetPersistentEventCount() => persistent.Count;
        protected void InvokePersistent(object[] eventArgs)
        {
            foreach (var (target, method, arg) in persistent.ToList())
            {
                if (target == null) continue;
                var m = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .First(x => x.Name == method && x.GetParameters().Length == (arg != null ? 1 : Math.Min(eventArgs.Length, x.GetParameters().Length)));
                object[] args = m.GetParameters().Length == 0 ? null : arg != null ? new[] { arg } : eventArgs;
                m.Invoke(target, args);
            }
        }
        object ICloneWithMap.CloneWithMap(Dictionary<Object, Object> map)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType());
            copy.persistent = persistent.Select(p => (p.target != null && map.TryGetValue(p.target, out var t) ? t : p.target, p.method, p.arg)).ToList();
            return copy;
        }
    }

    [Serializable]
    public partial class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveListener(UnityAction call) => listeners.Remove(call);
        public void RemoveAllListeners() => listeners.Clear();
        public void Invoke()
        {
            InvokePersistent(new object[0]);
            foreach (var l in listeners.ToList()) l();
        }
    }

    [Serializable]
    public partial class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void RemoveListener(UnityAction<T0> call) => listeners.Remove(call);
        public void RemoveAllListeners() => listeners.Clear();
        public void Invoke(T0 arg0)
        {
            InvokePersistent(new object[] { arg0 });
            foreach (var l in listeners.ToList()) l(arg0);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public partial class UIBehaviour : MonoBehaviour { }
    public partial class BaseEventData { }
    public partial class PointerEventData : BaseEventData
    {
        public Vector2 position, delta, pressPosition;
        public GameObject pointerPress, pointerEnter, pointerDrag;
        public int clickCount = 1;
        public InputButton button;
        public enum InputButton { Left, Right, Middle }
        public PointerEventData(EventSystem eventSystem) { }
    }
    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    /// The host delivers clicks and drags to UI objects through here; IsPointerOverGameObject is true meanwhile.
    public partial class EventSystem : UIBehaviour
    {
        static EventSystem fallback;
        internal static int delivering;
        public static EventSystem current
        {
            get
            {
                // Unity returns the active EventSystem, or null when none exists. This stub
                // returns any EventSystem it finds and otherwise creates one kept across scene
                // loads, so current is never null here.
                var found = FindObjectOfType<EventSystem>();
                if (found != null) return found;
                if (fallback == null) { var go = new GameObject("EventSystem"); DontDestroyOnLoad(go); fallback = go.AddComponent<EventSystem>(); }
                return fallback;
            }
        }
        public GameObject currentSelectedGameObject { get; private set; }
        /// <summary>
        /// True only while Click or Drag is delivering, wherever the pointer is and for any
        /// pointerId. Unity instead reports whether the pointer is over a UI object.
        /// </summary>
        public bool IsPointerOverGameObject() => delivering > 0;
        public bool IsPointerOverGameObject(int pointerId) => delivering > 0;
        public void SetSelectedGameObject(GameObject go) => currentSelectedGameObject = go;

        public static bool Click(GameObject go)
        {
            delivering++;
            try
            {
                bool handled = false;
                var data = new PointerEventData(null) { pointerPress = go, position = Input.mousePosition };
                foreach (var c in go.GetComponents<MonoBehaviour>().ToList())
                {
                    if (c is IPointerDownHandler d) { d.OnPointerDown(data); handled = true; }
                    if (c is IPointerUpHandler u) { u.OnPointerUp(data); handled = true; }
                    if (c is IPointerClickHandler h) { h.OnPointerClick(data); handled = true; }
                }
                return handled;
            }
            finally { delivering--; }
        }

        public static bool Drag(GameObject go, Vector2 delta)
        {
            delivering++;
            try
            {
                bool handled = false;
                var data = new PointerEventData(null) { pointerDrag = go, position = Input.mousePosition, delta = delta };
                foreach (var c in go.GetComponents<MonoBehaviour>().ToList())
                {
                    if (c is IBeginDragHandler b) { b.OnBeginDrag(data); handled = true; }
                    if (c is IDragHandler d) { d.OnDrag(data); handled = true; }
                    if (c is IEndDragHandler e) { e.OnEndDrag(data); handled = true; }
                }
                return handled;
            }
            finally { delivering--; }
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;
    using UnityEngine.EventSystems;

    public partial class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
        public Material material;
        public RectTransform rectTransform => transform as RectTransform;
        /// <summary>
        /// Empty in this stub. Unity resizes the rect to the native size of the graphic's sprite or
        /// texture.
        /// </summary>
        public virtual void SetNativeSize() { }
        /// <summary>
        /// Sets color's alpha at once and ignores duration and ignoreTimeScale. Unity fades the
        /// CanvasRenderer's alpha over the duration and leaves color unchanged.
        /// </summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) => color = new Color(color.r, color.g, color.b, alpha);
    }
    public partial class MaskableGraphic : Graphic { public bool maskable = true; }

    public partial class Text : MaskableGraphic
    {
        [SerializeField] string m_Text = "";
        public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
        public Font font;
        public int fontSize = 14;
        public FontStyle fontStyle;
        public TextAnchor alignment;
        public bool supportRichText = true;
        public float preferredWidth => m_Text.Length * fontSize * 0.6f;
        public float preferredHeight => fontSize * 1.2f;
    }

    public partial class Image : MaskableGraphic
    {
        public Sprite sprite;
        public Sprite overrideSprite;
        public Type type;
        public float fillAmount = 1f;
        public bool preserveAspect;
        public FillMethod fillMethod;
        public enum Type { Simple, Sliced, Tiled, Filled }
        public enum FillMethod { Horizontal, Vertical, Radial90, Radial180, Radial360 }
    }

    public partial class Selectable : UIBehaviour
    {
        [SerializeField] bool m_Interactable = true;
        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
        public Graphic targetGraphic;
        public Image image { get => targetGraphic as Image ?? GetComponent<Image>(); set => targetGraphic = value; }
        public bool IsInteractable() => m_Interactable;
    }

    public partial class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }
        public void OnPointerClick(PointerEventData eventData)
        {
            // Unity ignores clicks whose button is not Left. This stub invokes onClick for any
            // button.
            if (IsActive() && interactable) m_OnClick.Invoke();
        }
        bool IsActive() => isActiveAndEnabled;
    }

    public partial class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        [SerializeField] bool m_IsOn;
        public ToggleEvent onValueChanged = new ToggleEvent();
        public ToggleGroup group;
        public Graphic graphic;
        public bool isOn
        {
            get => m_IsOn;
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                // Unity fades the graphic's alpha and notifies the toggle group. This stub
                // switches the graphic's GameObject on or off and never uses group.
                if (graphic != null) graphic.gameObject.SetActive(value);
                onValueChanged.Invoke(value);
            }
        }
        public void OnPointerClick(PointerEventData eventData)
        {
            if (isActiveAndEnabled && interactable) isOn = !isOn;
        }
    }
    public partial class ToggleGroup : UIBehaviour { public bool allowSwitchOff; }

    public partial class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        public float minValue, maxValue = 1f;
        float m_Value;
        /// <summary>
        /// Invokes onValueChanged on every set, even when the clamped value is unchanged. Unity
        /// notifies only when the value changes.
        /// </summary>
        public float value { get => m_Value; set { m_Value = Mathf.Clamp(value, minValue, maxValue); onValueChanged.Invoke(m_Value); } }
    }

    public partial class ScrollRect : UIBehaviour
    {
        public RectTransform content;
        public bool horizontal = true, vertical = true;
        public Vector2 normalizedPosition;
        public float horizontalNormalizedPosition, verticalNormalizedPosition = 1f;
    }


    public partial class CanvasScaler : UIBehaviour { }
}

namespace UnityEngine
{
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }
    public partial class Canvas : Behaviour { public int sortingOrder; public RenderMode renderMode; public Camera worldCamera; public bool overrideSorting; }
    public partial class CanvasGroup : Behaviour { public float alpha = 1f; public bool interactable = true; public bool blocksRaycasts = true; }
}
