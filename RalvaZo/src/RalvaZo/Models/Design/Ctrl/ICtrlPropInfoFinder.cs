/*
 * Looks up, for a property id, the types declaring it and its name.
 */
using System;
using System.Collections.Generic;

namespace RalvaZo.Models.Design.Ctrl
{
    public interface ICtrlPropInfoFinder
    {
        IEnumerable<Type> GetDeclaringTypes(CtrlPropId id);
        string GetName(CtrlPropId id);
    }
}
