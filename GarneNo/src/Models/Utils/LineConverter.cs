using System;
using System.Linq;
using System.Windows.Controls;
using GarneNo.Views.Controls;

namespace GarneNo.Models.Utils
{
    /// <summary>
    /// A converter class to determine whether an item is the last one in a tree level, by transforming every 
    /// single tree item to a boolean value.
    /// </summary>
    public class LineConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var item = value as TreeViewItem;
            if (null == item)
            {
                // Anything other than a TreeViewItem is treated as the last item.
                return true;
            }

            var itemData = item.Header as ITreeViewItem;
            var parent = itemData?.Parent;
            if (null != parent && null != parent.Items)
            {
                // Only visible siblings count. For visible [a, b, c], c sits at index 2 and 2 + 1
                // == 3, so c is last even if hidden items follow it.
                var visibleItems = parent.Items.Where(x => x.IsVisible).ToList();
                return visibleItems.IndexOf(itemData) + 1 == visibleItems.Count;
            }

            //some of directories have item.Parent == null. such directories are handled here.
            var itemsControl = ItemsControl.ItemsControlFromItemContainer(item);
            // The fallback counts every item in the owning ItemsControl, hidden or not.
            return itemsControl.ItemContainerGenerator.IndexFromContainer(item) + 1 == itemsControl.Items.Count;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // One-way converter: ConvertBack always yields false.
            return false;
        }
    }
}
