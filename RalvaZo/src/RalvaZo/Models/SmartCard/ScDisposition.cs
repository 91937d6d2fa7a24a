/*
 * Defines four disposition values, Leave through Eject, numbered consecutively from 0 to 3.
 */
using System.Diagnostics.CodeAnalysis;

namespace RalvaZo.Models.SmartCard
{
    public enum ScDisposition
    {
        Leave = 0,
        Reset = 1,
        Unpower = 2,
        Eject = 3
    }
}
