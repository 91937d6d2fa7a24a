/*
 * Declares an internal attribute holding a byte array of nullability flags, built from either a
 * single byte or a whole array.
 */
using System;

namespace System.Runtime.CompilerServices
{
#pragma warning disable IDE1006 // Naming Styles
    [AttributeUsage(
        AttributeTargets.Class |
        AttributeTargets.Event |
        AttributeTargets.Field |
        AttributeTargets.GenericParameter |
        AttributeTargets.Parameter |
        AttributeTargets.Property |
        AttributeTargets.ReturnValue,
        AllowMultiple = false,
        Inherited = false)
    ]
    internal sealed partial class NullableAttribute : Attribute
    {
        public readonly byte[] NullableFlags;

        public NullableAttribute(Byte a)
        {
            // The single byte is wrapped in a one-element array, so this overload never leaves
            // NullableFlags empty.
            NullableFlags = new byte[] { a };
        }

        public NullableAttribute(Byte[] a)
        {
            // The array is stored by reference without copying and without a null check.
            NullableFlags = a;
        }

    }
}
