/*
 * Tree-view node for a data explorer. It wraps a base item built either from a table name or from
 * a split record, and keeps selection and expansion flags that notify bindings. It picks an icon
 * number from the node's folder or file kind and its expansion state, and holds child nodes in the
 * observable Items collection.
 */
using RalvaZo.Models.Data;
using RalvaZo.Models.Items;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using GarneNo.Views.Controls;

namespace GarneNo.Models.Items
{
    public class DataExplorerItem : DataExplorerBaseItem, ITreeViewItem
    {
        public bool IsSelected
        {
            get => isSelected;
            set
            {
                isSelected = value;
                NotifyPropertyChanged(nameof(IsSelected));
            }
        }
        private bool isSelected;

        /// <summary>
        /// Setting IsExpanded raises a change for Ii, so a binding on Ii re-reads the icon, which
        /// depends on expansion.
        /// </summary>
        public bool IsExpanded
        {
            get => isExpanded;
            set
            {
                isExpanded = value;
                NotifyPropertyChanged(nameof(Ii));
            }
        }
        private bool isExpanded;

        public bool IsFolder => HasChildren;
        public bool IsFile => !IsFolder;

        /// <summary>
        /// Any base value other than -2 is returned as is; otherwise a collapsed folder gives 4, an
        /// expanded folder 5 and a file 6.
        /// </summary>
        public int ImageId
        {
            get
            {
                if (-2 != base.ImageId) return base.ImageId;
                if (!IsFile)
                    if (!IsExpanded) return 4; else if (IsFolder) return 5;
                return 6;
            }
        }

        public IntIndex Ii => ImageId;

        public ObservableCollection<DataExplorerItem> Items { get; } = new ObservableCollection<DataExplorerItem>();
        public List<DataExplorerBaseItem> DetailItems { get; } = new List<DataExplorerBaseItem>();

        public DataExplorerItem(string table) : base(table)
        {
        }

        /// <summary>
        /// 1,Folder,25534,IconId,0		root
        /// 1,Folder,25534,IconId,0,null	sub folder
        /// </summary>
        /// <param name="parent">null is permitted</param>
        /// <param name="sa"></param>
        public DataExplorerItem(DataExplorerItem parent, string[] sa) : base(parent, sa)
        {
        }

        public bool IsVisible => !string.IsNullOrEmpty(HeaderInfo);

        /// <summary>
        /// Seen through ITreeViewItem, the node reports no parent and no children.
        /// </summary>
        ITreeViewItem ITreeViewItem.Parent => null;

        System.Collections.Generic.IEnumerable<ITreeViewItem> ITreeViewItem.Items => null;
    }
}
