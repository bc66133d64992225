/*
 * Marks methods as Mono native callbacks, and the constructor ignores its type.
 */
using System;

public sealed class MonoPInvokeCallbackAttribute : Attribute
{
    public MonoPInvokeCallbackAttribute(Type type)
    {
    }
}
