/*
 * Thin wrappers that send error and info messages to the Unity console.
 */
using UnityEngine;

/// <summary>
/// 日志输出
/// </summary>
public static class DebugUtil
{
    public static void Error(string msg, bool force = false)
    {
        Debug.LogError(msg);
    }

    public static void Info(string msg, bool force)
    {
        Debug.Log(msg);
    }
}
