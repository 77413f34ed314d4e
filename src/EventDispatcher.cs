/*
 * Static entry point that forwards every listener add, remove and trigger call, for handlers
 * taking zero to four arguments, to one shared EventController keyed by GameCore.EMessageType.
 * Because the controller is held in a static field, all callers in the program work on one
 * registry until Cleanup clears it. The overload chosen at each call fixes the Action type that is
 * passed on.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EventDispatcher
{
    /// <summary>
    /// Created once when the type is initialized and never replaced, so Cleanup empties this same
    /// instance rather than making a new one.
    /// </summary>
    private static EventController _eventController = new EventController();

    /// <summary>
    /// Returns the controller's dictionary object itself, so code that reads or edits it sees the
    /// same entries the add, remove and trigger calls use.
    /// </summary>
    public static Dictionary<GameCore.EMessageType, Delegate> TheRouter => _eventController.TheRouter;

    /// <summary>
    /// Clears listeners for all message types at once through the shared controller.
    /// </summary>
    public static void Cleanup()
    {
        _eventController.ClearAllListener();
    }

    /**添加事件监听*/
    public static void AddListener(GameCore.EMessageType eventType, Action handler)
    {
        _eventController.AddListener(eventType, handler);
    }
    public static void AddListener<T>(GameCore.EMessageType eventType, Action<T> handler)
    {
        _eventController.AddListener<T>(eventType, handler);
    }

    public static void AddListener<T,U>(GameCore.EMessageType eventType, Action<T,U> handler)
    {
        _eventController.AddListener<T,U>(eventType, handler);
    }

    public static void AddListener<T, U, V>(GameCore.EMessageType eventType, Action<T, U, V> handler)
    {
        _eventController.AddListener<T, U, V>(eventType, handler);
    }

    public static void AddListener<T, U, V, W>(GameCore.EMessageType eventType, Action<T, U, V, W> handler)
    {
        _eventController.AddListener<T, U, V, W>(eventType, handler);
    }

    /**移除事件监听*/
    public static void RemoveListener(GameCore.EMessageType eventType, Action handler)
    {
        _eventController.RemoveListener(eventType, handler);
    }

    public static void RemoveListener<T>(GameCore.EMessageType eventType, Action<T> handler)
    {
        _eventController.RemoveListener<T>(eventType, handler);
    }

    public static void RemoveListener<T, U>(GameCore.EMessageType eventType, Action<T, U> handler)
    {
        _eventController.RemoveListener<T, U>(eventType, handler);
    }

    public static void RemoveListener<T,U,V>(GameCore.EMessageType eventType, Action<T,U,V> handler)
    {
        _eventController.RemoveListener<T, U, V>(eventType, handler);
    }

    public static void RemoveListener<T,U,V,W>(GameCore.EMessageType eventType, Action<T,U,V,W> handler)
    {
        _eventController.RemoveListener<T, U, V, W>(eventType, handler);
    }
    /**触发一个已注册的事件*/
    public static void TriggerEvent(GameCore.EMessageType eventType)
    {
        _eventController.TriggerEvent(eventType);
    }

    /// <summary>
    /// Type arguments come from the call site, so TriggerEvent&lt;string&gt;(type, s) and
    /// TriggerEvent&lt;object&gt;(type, s) reach different generic methods of the controller.
    /// </summary>
    public static void TriggerEvent<T>(GameCore.EMessageType eventType, T arg1)
    {
        _eventController.TriggerEvent<T>(eventType, arg1);
    }

    public static void TriggerEvent<T, U>(GameCore.EMessageType eventType, T arg1,U arg2)
    {
        _eventController.TriggerEvent<T,U>(eventType, arg1, arg2);
    }

    public static void TriggerEvent<T, U, V>(GameCore.EMessageType eventType, T arg1, U arg2, V arg3)
    {
        _eventController.TriggerEvent<T, U, V>(eventType, arg1, arg2, arg3);
    }

    public static void TriggerEvent<T, U, V, W>(GameCore.EMessageType eventType, T arg1, U arg2, V arg3, W arg4)
    {
        _eventController.TriggerEvent<T, U, V, W>(eventType, arg1, arg2, arg3, arg4);
    }

}
