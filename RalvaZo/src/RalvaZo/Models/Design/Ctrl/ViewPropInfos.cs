/*
 * Relates each ViewPropId enum value to the types that the injected IViewPropInfoFinder says
 * declare it, and from that lists the property ids a given view type supports.
 */
using RalvaZo.Models.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RalvaZo.Models.Design.Ctrl
{
    public sealed class ViewPropInfos
    {
        private readonly IViewPropInfoFinder rFinder;

        public ViewPropInfos(IViewPropInfoFinder finder)
        {
            rFinder = finder;
        }

        public IEnumerable<Type> GetDeclaringTypes(ViewPropId id)
        {
            return rFinder.GetDeclaringTypes(id);
        }

        public IEnumerable<ViewPropId> GetIds()
        {
            return System.Enum.GetValues(typeof(ViewPropId)).Cast<ViewPropId>();
        }

        public IEnumerable<IGrouping<ViewPropId, Type>> GetPropIds()
        {
            return GetIds().Select(x => { return new Grouping<ViewPropId, Type>(x, GetDeclaringTypes(x)); });
        }

        public IEnumerable<ViewPropId> GetPropIds(Type viewType)
        {
            // A property applies when any declaring type is assignable from viewType, so a
            // property declared on a base class or interface is listed for every view type derived
            // from it.
            return GetPropIds().Where(x => { return x.Any(y => { return y.IsAssignableFrom(viewType); }); }).Select(x => { return x.Key; });
        }

        public ViewPropId ParseId(string idName)
        {
            return idName.ToEnum<ViewPropId>();
        }
    }
}
