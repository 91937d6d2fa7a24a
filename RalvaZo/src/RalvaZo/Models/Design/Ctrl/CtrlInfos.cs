/*
 * Maps between CtrlId enum values, their names and the control types that an ICtrlInfoFinder
 * returns for them. Lookups by type or type name walk the CtrlId values in enum order, ask the
 * finder for each type and take the first match. Nothing is cached, so every lookup calls the
 * finder again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RalvaZo.Models.Data;

namespace RalvaZo.Models.Design.Ctrl
{
    public sealed class CtrlInfos
    {
        private readonly ICtrlInfoFinder rFinder;
        public CtrlInfos(ICtrlInfoFinder finder) { this.rFinder = finder; }

        public Type GetType(CtrlId id) { return this.rFinder.GetType(id); }
        public IEnumerable<CtrlId> GetIds() { foreach (CtrlId id in Enum.GetValues(typeof(CtrlId))) yield return id; }

        private IEnumerable<KeyValuePair<CtrlId, Type>> getTypes()
        {
            foreach (CtrlId id in this.GetIds()) yield return new KeyValuePair<CtrlId, Type>(id, this.GetType(id));
        }


        public CtrlId ParseId(string idName) { return idName.ToEnum<CtrlId>(); }


        public CtrlId GetId(string typeName)
        {
            typeName.ThrowIfNullOrEmpty("The type name \"" + typeName + "\" of control");
            // The pairs are cast to a nullable type so that no match gives null rather than a
            // default pair with the first enum key. Types are matched on Name alone, so same-named
            // types from different namespaces resolve to the first id.
            var kvp = this.getTypes().Cast<KeyValuePair<CtrlId, Type>?>().FirstOrDefault(x => x?.Value?.Name == typeName);
            kvp.ThrowIfNull("The control id of specified type name \"" + typeName + "\"");
            return kvp.Value.Key;
        }

        public CtrlId? TryGetId(string typeName)
        {
            // The name is trimmed before GetId, and both steps run inside the Ex.Try lambda, so a
            // null name also fails there.
            return Ex.Try(() => { return this.GetId(typeName.Trim()); });
        }

        public string TypeNameToIdName(string typeName) { return this.GetId(typeName).ToString(); }
        public Type IdNameToType(string idName) { return this.GetType(this.ParseId(idName)); }

        public string IdNameToTypeName(string idName)
        {
            return this.IdNameToType(idName).Name;
        }

        #region from Type
        public IEnumerable<Type> GetTypes()
        {
            foreach (var kvp in this.getTypes()) yield return kvp.Value;
        }

        public CtrlId? GetId(Type type)
        {
            // Unlike GetIds(Type), this needs the exact type, and it returns null when no id maps
            // to it.
            var kvp = this.getTypes().Cast<KeyValuePair<CtrlId, Type>?>().FirstOrDefault(x => x?.Value == type);
            return kvp == null ? default(CtrlId?) : kvp.Value.Key;
        }

        public IEnumerable<CtrlId> GetIds(Type type)
        {
            // Every id whose type equals, derives from or implements type is returned; ids with no
            // type from the finder are skipped because IsAssignableFrom(null) is false.
            foreach (var kvp in this.getTypes()) if (type.IsAssignableFrom(kvp.Value)) yield return kvp.Key;
        }

        public IEnumerable<CtrlPropId> GetPropIds(CtrlId ctrlId, CtrlPropInfos ctrlPropInfos)
        {
            return ctrlPropInfos.GetPropIds(this.GetType(ctrlId));
        }
        #endregion
    }
}
