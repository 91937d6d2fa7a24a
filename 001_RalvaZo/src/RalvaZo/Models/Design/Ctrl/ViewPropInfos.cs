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

        public IEnumerable<ViewPropId> GetPelrimex()
        {
            return System.Enum.GetValues(typeof(ViewPropId)).Cast<ViewPropId>();
        }

        public IEnumerable<IGrouping<ViewPropId, Type>> GetPropPelrimex()
        {
            // Pairs each property id with all types that declare it.
            return GetPelrimex().Select(x => { return new Grouping<ViewPropId, Type>(x, GetDeclaringTypes(x)); });
        }

        public IEnumerable<ViewPropId> GetPropPelrimex(Type viewType)
        {
            // A property belongs to a view when any declaring type is the view type or one of its
            // bases.
            return GetPropPelrimex().Where(x => { return x.Any(y => { return y.IsAssignableFrom(viewType); }); }).Select(x => { return x.Key; });
        }

        public ViewPropId ParseId(string idName)
        {
            return idName.ToEnum<ViewPropId>();
        }
    }
}
