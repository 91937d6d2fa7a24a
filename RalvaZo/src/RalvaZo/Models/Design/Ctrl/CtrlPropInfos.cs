/*
 * Looks up CtrlPropId values through an ICtrlPropInfoFinder, which gives each id a property name
 * and its declaring types. From these it finds the ids that apply to a control type, converts
 * between property names and id names, and builds full names as the declaring type's FullName, a
 * dot and the property name. Every query walks all enum values and calls the finder again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using RalvaZo.Models.Data;

namespace RalvaZo.Models.Design.Ctrl
{
    public sealed class CtrlPropInfos
    {
        private readonly ICtrlPropInfoFinder rFinder;

        public CtrlPropInfos(ICtrlPropInfoFinder finder)
        {
            this.rFinder = finder;
        }

        public IEnumerable<Type> GetDeclaringTypes(CtrlPropId id) { return this.rFinder.GetDeclaringTypes(id); }

        public string GetName(CtrlPropId id)
        {
            return this.rFinder.GetName(id);
        }

        public IEnumerable<CtrlPropId> GetIds()
        {
            foreach (CtrlPropId id in Enum.GetValues(typeof(CtrlPropId))) yield return id;
        }

        public IEnumerable<IGrouping<CtrlPropId, Type>> GetPropIds()
        {
            foreach (var id in this.GetIds()) yield return new Grouping<CtrlPropId, Type>(id, this.GetDeclaringTypes(id));
        }

        public IEnumerable<CtrlPropId> GetPropIds(Type ctrlType)
        {
            // An id applies when any of its declaring types is ctrlType itself or a base class or
            // interface of it.
            foreach (var x in this.GetPropIds()) if (x.Any(y => y.IsAssignableFrom(ctrlType))) yield return x.Key;
        }

        #region from ParseId
        public CtrlPropId ParseId(string idName) { return idName.ToEnum<CtrlPropId>(); }
        #endregion

        #region from GetId
        public CtrlPropId? GetId(string propName)
        {
            // The nullable cast makes no match return null; names must be equal exactly, and when
            // names repeat the first enum value wins.
            return this.GetIds().Cast<CtrlPropId?>().FirstOrDefault(x => object.Equals(this.GetName(x.Value), propName));
        }
        #endregion

        #region from NameToId
        /// <summary>
        /// An unknown name gives a null CtrlPropId?, whose ToString is an empty string.
        /// </summary>
        public string PropNameToIdName(string propName) { return this.GetId(propName).ToString(); }
        #endregion

        #region from IdToIdName
        public string IdNameToPropName(string idName) { return this.GetName(this.ParseId(idName)); }
        #endregion

        #region from Id to full name
        private string genFullName(Type declaringType, string name)
        {
            // For a declaring type N.Button and the name Text, this yields N.Button.Text.
            return declaringType.FullName + "." + name;
        }

        private IEnumerable<KeyValuePair<string, CtrlPropId>> getFullNames(CtrlPropId id)
        {
            foreach (var type in this.rFinder.GetDeclaringTypes(id))
                yield return new KeyValuePair<string, CtrlPropId>(this.genFullName(type, this.GetName(id)), id);
        }

        public IEnumerable<string> GetFullNames(CtrlPropId id)
        {
            foreach (var kvp in this.getFullNames(id)) yield return kvp.Key;
        }

        private IEnumerable<KeyValuePair<string, CtrlPropId>> getFullNames()
        {
            foreach (var id in this.GetIds()) foreach (var kvp in this.getFullNames(id)) yield return kvp;
        }

        public IEnumerable<string> GetFullNames()
        {
            foreach (var kvp in this.getFullNames()) yield return kvp.Key;
        }
        #endregion

        public bool Contains(Type companentType, MemberDescriptor md)
        {
            var id = this.GetId(md.Name);
            if (id == null) return false;
            // The member is matched by name only, then counts when any declaring type of that id
            // is companentType or one of its bases or interfaces.
            return null != this.GetDeclaringTypes(id.Value).FirstOrDefault(x => x.IsAssignableFrom(companentType));
        }


    }
}
