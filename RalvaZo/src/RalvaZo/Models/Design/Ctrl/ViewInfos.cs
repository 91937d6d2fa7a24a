/*
 * Maps each ViewId enum value to the control Type that the injected IViewInfoFinder reports for
 * it, and answers lookups in both directions: id to type, type short name to id, and type to one
 * id or to every id whose type derives from it. Each lookup walks all ViewId values again through
 * getTypes, so nothing is cached and finder results are read at call time.
 */
using RalvaZo.Models.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RalvaZo.Models.Design.Ctrl
{
    public sealed class ViewInfos
    {
        private readonly IViewInfoFinder rFinder;

        public ViewInfos(IViewInfoFinder finder)
        {
            rFinder = finder;
        }

        public Type GetType(ViewId id)
        {
            return rFinder.GetType(id);
        }

        public IEnumerable<ViewId> GetIds()
        {
            return System.Enum.GetValues(typeof(ViewId)).Cast<ViewId>();
        }

        /// <summary>
        /// Lazily pairs each ViewId with its Type in the order Enum.GetValues returns them, so the
        /// first-match lookups below prefer ids that come earlier in that order.
        /// </summary>
        private IEnumerable<KeyValuePair<ViewId, Type>> getTypes()
        {
            return GetIds().Select(x => { return new KeyValuePair<ViewId, Type>(x, GetType(x)); });
        }

        public ViewId ParseId(string idName)
        {
            return idName.ToEnum<ViewId>();
        }

        public ViewId GetId(string typeName)
        {
            typeName.ThrowIfNullOrEmpty("The type name \"" + typeName + "\" of control");

            // Pairs are cast to nullable so FirstOrDefault yields null when no type's short Name
            // (without namespace) equals typeName; the next line turns that null into an
            // exception. The comparison is exact and case-sensitive.
            var item = getTypes().Cast<KeyValuePair<ViewId, Type>?>().FirstOrDefault(x => { return object.Equals(x.HasValue ? x.Value.Value?.Name : null, typeName); });
            item.ThrowIfNull("The control id of specified type name \"" + typeName + "\"");

            return item.Value.Key;
        }

        public ViewId? TryGetId(string typeName)
        {
            return Ex.Try(() => { return GetId(typeName.Trim()); });
        }

        public string TypeNameToIdName(string typeName)
        {
            return GetId(typeName).ToString();
        }

        public Type IdNameToType(string idName)
        {
            return GetType(ParseId(idName));
        }

        public string IdNameToTypeName(string idName)
        {
            return IdNameToType(idName).Name;
        }

        public IEnumerable<Type> GetTypes()
        {
            return getTypes().Select(x => { return x.Value; });
        }

        public ViewId? GetId(Type type)
        {
            // Matches the exact type only, by reference equality, unlike GetIds(Type), which also
            // takes derived types; returns null when no id maps to it.
            var item = getTypes().Cast<KeyValuePair<ViewId, Type>?>().FirstOrDefault(x => { return (x.HasValue ? x.Value.Value : null) == type; });
            return item?.Key;
        }

        public IEnumerable<ViewId> GetIds(Type type)
        {
            return getTypes().Where(x => { return type.IsAssignableFrom(x.Value); }).Select(x => { return x.Key; });
        }

        public IEnumerable<ViewPropId> GetPropIds(ViewId viewId, ViewPropInfos viewPropInfos)
        {
            return viewPropInfos.GetPropIds(GetType(viewId));
        }
    }
}
