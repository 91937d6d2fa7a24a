/*
 * Holds one stored control record: its name, its own value and its property rows. Three specially
 * named rows carry the control's type, parent and z-order instead of ordinary properties.
 */
using System.Collections.Generic;
using System.Linq;

namespace RalvaZo.Models.Design.Ctrl
{
    public class ViewItem
    {
        public List<ViewPropItem> Properties { get; } = new List<ViewPropItem>();

        public string Name { get; }
        public string Value { get; }

        public IEnumerable<ViewPropItem> NoSpecProperties
        {
            get { return Properties.Where(x => { return !x.IsParent && !x.IsType && !x.IsZOrder; }); }
        }

        /// <summary>
        /// Each of these scans Properties on every access and returns the first matching row's
        /// value, or null when there is none.
        /// </summary>
        public string Type { get { return Properties.FirstOrDefault(x => { return x.IsType; })?.Value; } }
        public string Parent { get { return Properties.FirstOrDefault(x => { return x.IsParent; })?.Value; } }
        public string ZOrder { get { return Properties.FirstOrDefault(x => { return x.IsZOrder; })?.Value; } }

        public bool HasParent
        {
            get { return !string.IsNullOrEmpty(Parent); }
        }

        public bool IsRoot
        {
            get { return !HasParent; }
        }

        public bool IsDataTemplate
        {
            // Exact, case-sensitive match against the type row's value.
            get { return System.Object.Equals(Type, "DataTemplate"); }
        }

        public ViewItem(string name, string value)
        {
            Name = name;
            Value = value;
        }

        public ViewItem(string name, string value, IEnumerable<ViewPropItem> properties) : this(name, value)
        {
            Properties.AddRange(properties);
        }
    }
}
