/*
 * Defines three share modes numbered from 1, so a default zero value matches no member.
 */
using System.Diagnostics.CodeAnalysis;

namespace RalvaZo.Models.SmartCard
{
    public enum ScShareMode
    {
        Exclusive = 0x00000001,
        Shared = 0x00000002,
        Direct = 0x00000003
    }
}
