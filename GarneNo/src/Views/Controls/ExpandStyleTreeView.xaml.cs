/*
 * Code-behind for a tree view control; InvalidateColors reapplies its color resources through the
 * TryUpdateColorRescrFromDb helper.
 */
using System.Windows;

using GarneNo.Models.Utils;

namespace GarneNo.Views.Controls
{
    /// <summary>
    /// ExpandStyleTreeView.xaml 的交互逻辑
    /// </summary>
    public partial class ExpandStyleTreeView
    {
        public ExpandStyleTreeView()
        {
            InitializeComponent();
        }

        public void InvalidateColors()
        {
            this.TryUpdateColorRescrFromDb();
        }
    }
}
