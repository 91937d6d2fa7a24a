/*
 * Maps a control id to the .NET type that implements it.
 */
using System;

namespace RalvaZo.Models.Design.Ctrl
{
    public interface ICtrlInfoFinder
    {
        Type GetType(CtrlId id);
    }
}
