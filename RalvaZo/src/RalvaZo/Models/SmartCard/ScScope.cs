/*
 * Defines four scope values, User through Global, numbered consecutively from 0 to 3.
 */
using System.Diagnostics.CodeAnalysis;

namespace RalvaZo.Models.SmartCard
{
    public enum ScScope
    {
        User = 0,
        Terminal = 1,
        System = 2,
        Global = 3
    }
}
