/*
 * Adapts WPF's visual tree to TreeHelper. The child count is read when Children is accessed, and
 * each child is fetched by index only during enumeration. Parent comes from
 * VisualTreeHelper.GetParent.
 */
using RalvaZo.Models.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace RalvaZo.WPF.Models.Data
{
    public class VisualTreeHelper1 : TreeHelper<DependencyObject>
    {
        public override IEnumerable<DependencyObject> Children
            => Enumerable.Range(0, VisualTreeHelper.GetChildrenCount(DependencyObject)).Select(childIndex => VisualTreeHelper.GetChild(DependencyObject, childIndex));

        public override DependencyObject Parent
            => VisualTreeHelper.GetParent(DependencyObject);

        public VisualTreeHelper1(DependencyObject d)
            : base(d)
        { }
    }
}
