/*
 * Defines uint-backed state values where each nonzero member holds its own bit, so PRESENT | INUSE
 * gives 0x120.
 */
using System.Diagnostics.CodeAnalysis;

namespace RalvaZo.Models.SmartCard
{
    public enum ScState : uint
    {
        /// <summary>
        /// Being zero, this cannot be tested with bitwise AND; compare for equality instead.
        /// </summary>
        UNAWARE = 0x00000000,
        IGNORE = 0x00000001,
        CHANGED = 0x00000002,
        UNKNOWN = 0x00000004,
        UNAVAILABLE = 0x00000008,
        EMPTY = 0x00000010,
        PRESENT = 0x00000020,
        ATRMATCH = 0x00000040,
        EXCLUSIVE = 0x00000080,
        INUSE = 0x00000100,
        MUTE = 0x00000200,
        UNPOWERED = 0x00000400
    }
}
