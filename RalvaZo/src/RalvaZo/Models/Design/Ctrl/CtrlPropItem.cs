/*
 * One property line that the NordazaItem base builds from s with three fields and splitter: name,
 * a flag and value. Flag "11" means a value and children, "1" a value only and "10" children only;
 * any other flag means neither, and a collection is the "10" case.
 */
using System.Collections.Generic;
using RalvaZo.Models.Items;

namespace RalvaZo.Models.Design.Ctrl
{
    public class CtrlPropItem : NordazaItem
    {
        public const string cPropertyType = "TYPE", cPropertyParent = "PARENT";
        public string Name { get { return this[0]; } }
        public bool HasValue { get { return "11".Equals(this[1]) || "1".Equals(this[1]); } }
        public bool HasChildren { get { return "11".Equals(this[1]) || "10".Equals(this[1]); } }
        public bool IsCollection { get { return !this.HasValue && this.HasChildren; } }
        public string Value { get { return this[2]; } }
        public bool IsParent { get { return CtrlPropItem.cPropertyParent.Equals(this.Name); } }
        public bool IsType { get { return CtrlPropItem.cPropertyType.Equals(this.Name); } }

        public List<CtrlItem> Children { get; } = new List<CtrlItem>();

        public CtrlPropItem(string s, char splitter) : base(s, 3, splitter)
        {

        }
    }
}
