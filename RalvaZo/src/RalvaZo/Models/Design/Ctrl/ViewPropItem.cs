/*
 * Parses one property row of the form name, flag, value separated by a splitter character;
 * ElementAtOrDefault turns any missing part into null.
 */
using System.Collections.Generic;
using System.Linq;

namespace RalvaZo.Models.Design.Ctrl
{
    public class ViewPropItem
    {
        public const string cPropertyType = "TYPE";
        public const string cPropertyParent = "PARENT";
        public const string cPropertyZOrder = "ZOrder";

        public List<ViewItem> Children { get; } = new List<ViewItem>();

        public string Name { get; }
        public bool HasValue { get; }
        public bool HasChildren { get; }
        public bool IsCollection { get { return !HasValue && HasChildren; } }
        public string Value { get; }
        public bool IsParent { get { return cPropertyParent.Equals(Name); } }
        public bool IsType { get { return cPropertyType.Equals(Name); } }
        public bool IsZOrder { get { return cPropertyZOrder.Equals(Name); } }

        public ViewPropItem(string s, char splitter)
        {
            var items = s.Split(splitter);
            Name = items.ElementAtOrDefault(0);
            var hasValue = items.ElementAtOrDefault(1);
            // The flag holds an M $DATA result as written by PageDu.Fetch: 1 means the node has a
            // value, 10 descendants only, 11 both, and anything else, including 0 or null, sets
            // neither. Example: flag "10" gives HasValue false and HasChildren true, so
            // IsCollection is true.
            HasValue = "11".Equals(hasValue) || "1".Equals(hasValue);
            HasChildren = "11".Equals(hasValue) || "10".Equals(hasValue);
            Value = items.ElementAtOrDefault(2);
        }
    }
}
