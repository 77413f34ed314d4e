// Stand-in for FairyGUI (a UI renderer): event callbacks and listeners, fired by the host's clicks.
using System;
using System.Collections.Generic;

namespace FairyGUI
{
    public delegate void EventCallback0();
    public delegate void EventCallback1(EventContext context);

    /// <summary>
    /// This context carries only sender, type and data. FairyGUI's EventContext also has
    /// PreventDefault, StopPropagation and the input event, and none of these exist here.
    /// </summary>
    public class EventContext
    {
        public object sender;
        public string type;
        public object data;
    }

    public class EventListener
    {
        internal GObject owner;
        readonly List<Delegate> _callbacks = new List<Delegate>();

        public EventListener(GObject owner, string type)
        {
            this.owner = owner;
            this.type = type;
        }

        public string type { get; private set; }
        public bool isEmpty { get { return _callbacks.Count == 0; } }

        public void Add(EventCallback0 callback) { AddDelegate(callback); }
        public void Add(EventCallback1 callback) { AddDelegate(callback); }
        public void Remove(EventCallback0 callback) { _callbacks.Remove(callback); }
        public void Remove(EventCallback1 callback) { _callbacks.Remove(callback); }
        public void Set(EventCallback0 callback) { Clear(); AddDelegate(callback); }
        public void Set(EventCallback1 callback) { Clear(); AddDelegate(callback); }
        public void Clear() { _callbacks.Clear(); }

        void AddDelegate(Delegate callback)
        {
            if (callback != null && !_callbacks.Contains(callback))
                _callbacks.Add(callback);
        }

        public bool Call() { return Call(null); }

        public bool Call(object data)
        {
            // Sound: onClick.Call() stands for the player's tap, so a GButton "plays" its sound (or
            // UIConfig.buttonSound) through GRoot.inst.PlayOneShotSound, which only records it.
            GButton button = owner as GButton;
            if (button != null && type == "onClick")
                GRoot.inst.PlayOneShotSound(button.sound ?? UIConfig.buttonSound, button.soundVolumeScale);
            EventContext context = new EventContext { sender = owner, type = type, data = data };
            foreach (Delegate callback in _callbacks.ToArray())
            {
                EventCallback0 callback0 = callback as EventCallback0;
                if (callback0 != null)
                    callback0();
                else
                    ((EventCallback1)callback)(context);
            }
            // This stub always returns false. FairyGUI's Call returns whether a callback prevented
            // the event's default action.
            return false;
        }
    }
}
