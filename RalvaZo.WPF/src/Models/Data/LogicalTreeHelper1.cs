/*
 * Adapts WPF's logical tree to TreeHelper. Children drops any logical child that is not a
 * DependencyObject, such as plain strings, and Parent comes from LogicalTreeHelper.GetParent.
 */
using RalvaZo.Models.Data;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace RalvaZo.WPF.Models.Data
{
    public class LogicalTreeHelper1 : TreeHelper<DependencyObject>
    {
        public override IEnumerable<DependencyObject> Children
            => LogicalTreeHelper.GetChildren(DependencyObject).Cast<object>().Where(x => x is DependencyObject).Cast<DependencyObject>();

        public override DependencyObject Parent
            => LogicalTreeHelper.GetParent(DependencyObject);

        public LogicalTreeHelper1(DependencyObject d)
            : base(d)
        { }
    }
}
