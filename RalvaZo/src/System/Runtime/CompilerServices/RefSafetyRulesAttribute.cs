/*
 * Declares an internal module-level attribute that stores one int Version; only one may be applied
 * per module, and nullable annotations are disabled here.
 */
using System;

#nullable disable

namespace System.Runtime.CompilerServices
{
#pragma warning disable IDE1006 // Naming Styles
    [AttributeUsage(
        AttributeTargets.Module,
        AllowMultiple = false,
        Inherited = false)]
    internal sealed partial class RefSafetyRulesAttribute : Attribute
    {
        public readonly int Version;

        public RefSafetyRulesAttribute(Int32 a)
        {
            this.Version = a;
        }
    }
}
