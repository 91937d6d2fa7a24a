/*
 * Declares an internal attribute holding one byte flag for classes, delegates, interfaces, methods
 * and structs; it allows one instance per target and is not inherited.
 */
using System;

namespace System.Runtime.CompilerServices
{
#pragma warning disable IDE1006 // Naming Styles
    [AttributeUsage(
        AttributeTargets.Class |
        AttributeTargets.Delegate|
        AttributeTargets.Interface |
        AttributeTargets.Method |
        AttributeTargets.Struct,
        AllowMultiple = false,
        Inherited = false)
    ]
    internal sealed partial class NullableContextAttribute : Attribute
    {
        public readonly byte Flag;

        public NullableContextAttribute(Byte a)
        {
            Flag = a;
        }
    }
}
