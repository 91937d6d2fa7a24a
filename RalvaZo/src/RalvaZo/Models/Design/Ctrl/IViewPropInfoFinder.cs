/*
 * Returns the types that declare a given view property, which may be several.
 */
using System;
using System.Collections.Generic;

namespace RalvaZo.Models.Design.Ctrl;

public interface IViewPropInfoFinder
{
    IEnumerable<Type> GetDeclaringTypes(ViewPropId id);
}
