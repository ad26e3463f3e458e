/*
 * Declares an internal, embedded attribute that holds a byte array of flags. It allows one use per
 * target and is not inherited.
 */
using Microsoft.CodeAnalysis;
using System;

#pragma warning disable
namespace System.Runtime.CompilerServices
{
    [Embedded]
    [AttributeUsage(
    AttributeTargets.Class |
    AttributeTargets.Property |
    AttributeTargets.Field |
    AttributeTargets.Event |
    AttributeTargets.Parameter |
    AttributeTargets.ReturnValue |
    AttributeTargets.GenericParameter,
    AllowMultiple = false,
    Inherited = false)]
    internal sealed class NullableAttribute : Attribute
    {
        public readonly byte[] NullableFlags;

        public NullableAttribute(byte value)
        {
            // The single-byte constructor wraps its value in a one-element array, so NullableFlags
            // is always an array.
            NullableFlags = new byte[] { value };
        }

        public NullableAttribute(byte[] value)
        {
            // Stores the given array reference as is, without copying it.
            NullableFlags = value;
        }
    }
}
