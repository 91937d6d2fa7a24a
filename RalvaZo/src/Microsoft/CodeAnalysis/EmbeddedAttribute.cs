/*
 * Declares an empty, sealed, internal attribute type that only serves as a marker.
 */
using System;

namespace Microsoft.CodeAnalysis
{
#pragma warning disable CA1812
    internal sealed class EmbeddedAttribute : Attribute
    {
    }
}
