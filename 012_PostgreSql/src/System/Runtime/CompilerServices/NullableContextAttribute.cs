/*
 * Declares an internal, embedded attribute that stores one byte flag. It is allowed once on
 * classes, structs, methods, interfaces and delegates, and is not inherited.
 */
using Microsoft.CodeAnalysis;
using System;

#pragma warning disable
namespace System.Runtime.CompilerServices
{

    [Embedded]
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Method | AttributeTargets.Interface | AttributeTargets.Delegate, AllowMultiple = false, Inherited = false)]
    internal sealed class NullableContextAttribute : Attribute
    {
        public readonly byte Flag;

        public NullableContextAttribute(byte b)
        {
            Flag = b;
        }
    }
}
