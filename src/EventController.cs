/*
 * Routes messages by EMessageType to one multicast delegate per type. Every AddListener and
 * RemoveListener overload funnels into Add or Remove, which combine or strip handlers.
 * TriggerEvent casts the stored delegate to the Action shape that matches its argument count. A
 * trigger whose generic arguments differ from the registered handler's type casts to null and does
 * nothing.
 */
using System;
using System.Collections.Generic;
using GameCore;

/// <summary>
/// 事件路由：每种消息一个多播委托
/// </summary>
public class EventController
{
    /// <summary>
    /// Public, so callers can read or change the table directly; Remove deletes a key once its last
    /// handler is gone.
    /// </summary>
    public Dictionary<EMessageType, Delegate> TheRouter = new Dictionary<EMessageType, Delegate>();

    public void ClearAllListener()
    {
        TheRouter.Clear();
    }

    public void AddListener(EMessageType eventType, Action handler) { Add(eventType, handler); }
    public void AddListener<T>(EMessageType eventType, Action<T> handler) { Add(eventType, handler); }
    public void AddListener<T, U>(EMessageType eventType, Action<T, U> handler) { Add(eventType, handler); }
    public void AddListener<T, U, V>(EMessageType eventType, Action<T, U, V> handler) { Add(eventType, handler); }
    public void AddListener<T, U, V, W>(EMessageType eventType, Action<T, U, V, W> handler) { Add(eventType, handler); }

    public void RemoveListener(EMessageType eventType, Action handler) { Remove(eventType, handler); }
    public void RemoveListener<T>(EMessageType eventType, Action<T> handler) { Remove(eventType, handler); }
    public void RemoveListener<T, U>(EMessageType eventType, Action<T, U> handler) { Remove(eventType, handler); }
    public void RemoveListener<T, U, V>(EMessageType eventType, Action<T, U, V> handler) { Remove(eventType, handler); }
    public void RemoveListener<T, U, V, W>(EMessageType eventType, Action<T, U, V, W> handler) { Remove(eventType, handler); }

    public void TriggerEvent(EMessageType eventType)
    {
        // The cast yields null both when no listener exists and when listeners were added with
        // other parameter types, e.g. AddListener<int> followed by TriggerEvent<string>.
        Action callback = Get(eventType) as Action;
        if (callback != null) callback();
    }

    public void TriggerEvent<T>(EMessageType eventType, T arg1)
    {
        Action<T> callback = Get(eventType) as Action<T>;
        if (callback != null) callback(arg1);
    }

    public void TriggerEvent<T, U>(EMessageType eventType, T arg1, U arg2)
    {
        Action<T, U> callback = Get(eventType) as Action<T, U>;
        if (callback != null) callback(arg1, arg2);
    }

    public void TriggerEvent<T, U, V>(EMessageType eventType, T arg1, U arg2, V arg3)
    {
        Action<T, U, V> callback = Get(eventType) as Action<T, U, V>;
        if (callback != null) callback(arg1, arg2, arg3);
    }

    public void TriggerEvent<T, U, V, W>(EMessageType eventType, T arg1, U arg2, V arg3, W arg4)
    {
        Action<T, U, V, W> callback = Get(eventType) as Action<T, U, V, W>;
        if (callback != null) callback(arg1, arg2, arg3, arg4);
    }

    private void Add(EMessageType eventType, Delegate handler)
    {
        Delegate d;
        TheRouter.TryGetValue(eventType, out d);
        // Combine with a null existing value returns the handler itself, and mixing delegate types
        // under one key throws ArgumentException. Adding the same handler twice makes it run
        // twice.
        TheRouter[eventType] = Delegate.Combine(d, handler);
    }

    private void Remove(EMessageType eventType, Delegate handler)
    {
        Delegate d;
        if (!TheRouter.TryGetValue(eventType, out d)) return;
        // Delegate.Remove strips only the last matching occurrence; a null result means nothing is
        // left, so the key is dropped.
        d = Delegate.Remove(d, handler);
        if (d == null)
            TheRouter.Remove(eventType);
        else
            TheRouter[eventType] = d;
    }

    private Delegate Get(EMessageType eventType)
    {
        Delegate d;
        TheRouter.TryGetValue(eventType, out d);
        return d;
    }
}
