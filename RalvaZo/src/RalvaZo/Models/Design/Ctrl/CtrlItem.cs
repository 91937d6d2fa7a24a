/*
 * A named control entry whose Type and Parent come from the first TYPE and PARENT entries in its
 * property list, read again on each access; an item without a non-empty PARENT value is a root.
 */
using System.Collections.Generic;
using System.Linq;

namespace RalvaZo.Models.Design.Ctrl
{
    public class CtrlItem
    {
        public string Name { get; }
        public string Type { get { return this.Properties.FirstOrDefault(x => x.IsType)?.Value; } }
        public string Parent { get { return this.Properties.FirstOrDefault(x => x.IsParent)?.Value; } }
        public bool HasParent { get { return !string.IsNullOrEmpty(this.Parent); } }
        public bool IsRoot { get { return !this.HasParent; } }

        public List<CtrlPropItem> Properties { get; } = new List<CtrlPropItem>();

        public CtrlItem(string name) { this.Name = name; }
        public CtrlItem(string name, IEnumerable<CtrlPropItem> properties) : this(name) { this.Properties.AddRange(properties); }
    }
}
