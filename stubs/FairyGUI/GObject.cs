// Stand-in for FairyGUI (a UI renderer): plain placeholders, nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

namespace FairyGUI
{
    public class GObject
    {
        public string name = string.Empty;
        public object data;
        EventListener _onClick;
        GObject _replacedBy;

        public GComponent parent { get; internal set; }
        public bool visible { get; set; } = true;
        public bool touchable { get; set; } = true;
        public bool grayed { get; set; }
        public float x { get; set; }
        public float y { get; set; }
        public float z { get; set; }
        public float width { get; set; }
        public float height { get; set; }
        public bool isDisposed { get; private set; }
        public virtual string text { get { return null; } set { } }

        public Vector3 position
        {
            get { return new Vector3(x, y, z); }
            set { x = value.x; y = value.y; z = value.z; }
        }

        public EventListener onClick { get { return _onClick ?? (_onClick = new EventListener(this, "onClick")); } }

        public bool onStage
        {
            get
            {
                for (GObject obj = this; obj != null; obj = obj.parent)
                    if (obj is GRoot) return true;
                return false;
            }
        }

        public GComponent asCom { get { return As<GComponent>(); } }
        public GButton asButton { get { return As<GButton>(); } }
        public GTextField asTextField { get { return As<GTextField>(); } }
        public GGraph asGraph { get { return As<GGraph>(); } }
        public GLoader asLoader { get { return As<GLoader>(); } }

        // A placeholder of another type is swapped for one of the asked type, in the same place
        // of its parent; the first one forwards later as-casts to it.
        T As<T>() where T : GObject, new()
        {
            if (_replacedBy != null) return _replacedBy.As<T>();
            T result = this as T;
            if (result != null) return result;
            // FairyGUI's asCom, asButton and the like are plain casts that give null for another
            // type. Here a new object takes this one's place in the parent, and the old one is
            // left with no parent, so any reference still held to it points outside the tree.
            result = new T();
            CopyTo(result);
            if (parent != null)
            {
                parent._children[parent._children.IndexOf(this)] = result;
                result.parent = parent;
                parent = null;
            }
            _replacedBy = result;
            return result;
        }

        protected virtual void CopyTo(GObject target)
        {
            target.name = name;
            target.data = data;
            target.visible = visible;
            target.touchable = touchable;
            target.grayed = grayed;
            target.position = position;
            target.width = width;
            target.height = height;
            if (!string.IsNullOrEmpty(text)) target.text = text;
            if (_onClick != null)
            {
                _onClick.owner = target;
                target._onClick = _onClick;
            }
        }

        public void RemoveFromParent()
        {
            if (parent != null) parent.RemoveChild(this);
        }

        public virtual void Dispose()
        {
            if (isDisposed) return;
            isDisposed = true;
            RemoveFromParent();
        }
    }

    public class GComponent : GObject
    {
        internal readonly List<GObject> _children = new List<GObject>();
        readonly List<Controller> _controllers = new List<Controller>();
        readonly List<Transition> _transitions = new List<Transition>();

        public int numChildren { get { return _children.Count; } }
        public List<Controller> Controllers { get { return _controllers; } }
        public List<Transition> Transitions { get { return _transitions; } }

        public GObject AddChild(GObject child) { return AddChildAt(child, _children.Count); }

        public GObject AddChildAt(GObject child, int index)
        {
            if (child.parent == this)
            {
                _children.Remove(child);
                _children.Insert(System.Math.Min(index, _children.Count), child);
                return child;
            }
            child.RemoveFromParent();
            child.parent = this;
            _children.Insert(index, child);
            Window window = child as Window;
            if (window != null && onStage) window.AddedToStage();
            return child;
        }

        public GObject RemoveChild(GObject child, bool dispose = false)
        {
            int index = _children.IndexOf(child);
            if (index >= 0) RemoveChildAt(index, dispose);
            return child;
        }

        public GObject RemoveChildAt(int index, bool dispose = false)
        {
            GObject child = _children[index];
            bool wasOnStage = onStage;
            _children.RemoveAt(index);
            child.parent = null;
            Window window = child as Window;
            if (window != null && wasOnStage) window.RemovedFromStage();
            if (dispose) child.Dispose();
            return child;
        }

        public void RemoveChildren()
        {
            while (_children.Count > 0) RemoveChildAt(_children.Count - 1);
        }

        public GObject GetChildAt(int index) { return _children[index]; }
        public int GetChildIndex(GObject child) { return _children.IndexOf(child); }

        // No package files: a missing child is made here as a blank GComponent; asButton,
        // asTextField … turn it into the type the caller asks for.
        public GObject GetChild(string name)
        {
            foreach (GObject child in _children)
                if (child.name == name) return child;
            return AddChild(new GComponent { name = name });
        }

        // Finds "a.b.c" among existing children only, as FairyGUI does; makes nothing.
        public GObject GetChildByPath(string path)
        {
            GObject obj = this;
            foreach (string part in path.Split('.'))
            {
                GComponent com = obj as GComponent;
                if (com == null) return null;
                obj = com._children.Find(c => c.name == part);
                if (obj == null) return null;
            }
            return obj;
        }

        public Controller GetController(string name)
        {
            Controller controller = _controllers.Find(c => c.name == name);
            // FairyGUI gives null for an unknown controller name. This stub adds a new empty
            // controller under that name and keeps it.
            if (controller == null) _controllers.Add(controller = new Controller { name = name });
            return controller;
        }

        public Transition GetTransition(string name)
        {
            Transition transition = _transitions.Find(t => t.name == name);
            // As with controllers, FairyGUI gives null for an unknown transition name. Here a new
            // transition is made and kept.
            if (transition == null) _transitions.Add(transition = new Transition { name = name });
            return transition;
        }

        protected override void CopyTo(GObject target)
        {
            base.CopyTo(target);
            GComponent com = target as GComponent;
            if (com == null) return;
            foreach (GObject child in _children)
            {
                child.parent = com;
                com._children.Add(child);
            }
            _children.Clear();
            com._controllers.AddRange(_controllers);
            com._transitions.AddRange(_transitions);
        }

        public override void Dispose()
        {
            if (isDisposed) return;
            base.Dispose();
            foreach (GObject child in _children.ToArray()) child.Dispose();
        }
    }

    public class GButton : GComponent
    {
        public string title { get; set; }
        /// <summary>
        /// Setting this only stores the flag. In FairyGUI, for check and radio buttons, setting
        /// selected also changes the button's page and any related controller.
        /// </summary>
        public bool selected { get; set; }
        public AudioClip sound { get; set; }
        public float soundVolumeScale { get; set; } = UIConfig.buttonSoundVolumeScale;
        public override string text { get { return title; } set { title = value; } }
    }

    public class GTextField : GObject
    {
        string _text = string.Empty;
        public override string text { get { return _text; } set { _text = value ?? string.Empty; } }
    }

    public class GLoader : GObject
    {
        public string url { get; set; }
        public override string text { get { return url; } set { url = value; } }
    }

    public class GGraph : GObject
    {
        public DisplayObject nativeObject { get; private set; }

        public void SetNativeObject(DisplayObject obj)
        {
            if (nativeObject != null && nativeObject != obj) nativeObject.Dispose();
            nativeObject = obj;
        }

        public override void Dispose()
        {
            if (isDisposed) return;
            base.Dispose();
            if (nativeObject != null) nativeObject.Dispose();
        }
    }

    public class DisplayObject
    {
        public virtual void Dispose() { }
    }

    // Holds a GameObject shown inside the UI: kept across scene loads like FairyGUI's stage, and
    // destroyed with the wrapper.
    public class GoWrapper : DisplayObject
    {
        public GameObject wrapTarget { get; private set; }

        public GoWrapper() { }
        public GoWrapper(GameObject go) { SetWrapTarget(go, false); }

        /// <summary>
        /// cloneMaterial is ignored here, and the target is detached to the scene root. FairyGUI
        /// instead puts the target under the wrapper's own display object and can clone its
        /// materials.
        /// </summary>
        public void SetWrapTarget(GameObject target, bool cloneMaterial)
        {
            wrapTarget = target;
            if (target == null) return;
            target.transform.SetParent(null, false);
            Object.DontDestroyOnLoad(target);
        }

        public override void Dispose()
        {
            if (wrapTarget != null) Object.Destroy(wrapTarget);
            wrapTarget = null;
        }
    }
}
