/*
 * Marks methods for native callbacks; the constructor ignores its type argument.
 */
using System;

/// An attribute for native methods that makes it possible to callback to C#
public sealed class MonoPInvokeCallbackAttribute : Attribute
{
    public MonoPInvokeCallbackAttribute(Type type)
    {
        // NOP
    }
}
