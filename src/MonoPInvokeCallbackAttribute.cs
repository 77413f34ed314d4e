/*
 * Marks methods that native iOS code calls back; the type is ignored.
 */
using System;


/// <summary>
/// iOS用，创建桥梁和回调函数
/// </summary>
public sealed class MonoPInvokeCallbackAttribute : System.Attribute
{
    public MonoPInvokeCallbackAttribute(Type type) { }
}
