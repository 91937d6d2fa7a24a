/*
 * A WPF panel that shows a hierarchical tree of database entries next to a detail grid, with all
 * data fetched by running MUMPS command strings through App.Current.DbUsage. SetMenuTreeContent is
 * the entry point: it rebuilds the whole tree recursively with FetchItems, reads the table's FKEY
 * value and selects the first root item. Changing the tree selection rebuilds the grid's columns
 * and rows and then runs SelectItem. Selecting a grid row also runs SelectItem. SelectItem stores
 * the selection in %FELD, runs any pending load routine and posts a message to the grandparent of
 * Hwnd.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Dynamic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Data;
using System.Windows.Media;

using RalvaZo.Models.Data;
using RalvaZo.Models.Database;
using RalvaZo.Models.DbUsage;
using RalvaZo.Models.Items;
using RalvaZo.Models.Utils;
using GarneNo.Models.Items;
using GarneNo.Models.Platform;
using GarneNo.Models.Utils;
using GarneNo.Views.Controls;
using Mfc = GarneNo.Models.Platform.Mfc;

namespace GarneNo.Views
{
    //
    // Interaction logic for DataExplorer.xaml.
    //
    public partial class DataExplorer : Grid, INotifyPropertyChanged
    {
        protected void NotifyPropertyChanged(String name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        public IntPtr Hwnd { get; set; }
        public String Table { get; private set; }
        public ObservableCollection<DataExplorerItem> MenuItems { get; } = new ObservableCollection<DataExplorerItem>();
        /// <summary>
        /// Window message parameter posted on double-click. IntPtr.Zero means no FKEY was found,
        /// and both double-click handlers then do nothing.
        /// </summary>
        private IntPtr FKey = IntPtr.Zero;

        public event PropertyChangedEventHandler PropertyChanged;

        public DataExplorer()
        {
            // DataContext is set before InitializeComponent so the XAML bindings, such as the one
            // to MenuItems, resolve against this control from the start.
            DataContext = this;

            InitializeComponent();

            ColorExt.TryUpdateColorRescrFromDb(this);
        }

        /// <summary>
        /// Builds a fresh root item for Table and fills its whole subtree. The collection is then
        /// replaced in one step with the root's children, so the root itself is never shown.
        /// </summary>
        private void UpdateMenuItems(Boolean isUpdate)
        {
            var item = new DataExplorerItem(Table);

            FetchItems(item);

            MenuItems.Reset(item.Items);
        }

        public void SetMenuTreeContent(String table, Boolean isUpdate = true)
        {
            // A null or empty name leaves Table, MenuItems and FKey as they were.
            if (String.IsNullOrEmpty(table))
            {
                return;
            }

            Table = table;

            UpdateMenuItems(isUpdate);

            var fKey = NumberUtil.ParseNumber(FetchFKey(Table));

            // For example, an FKEY of "7" gives 32800 + (7 - 5) = 32802. If the value is missing
            // or does not parse, FKey is reset to zero.
            FKey = fKey.HasValue ? new IntPtr(32800 + ((Int32)fKey - 5)) : IntPtr.Zero;

            SelectFirstMenuItemIfNoSelection();
        }

        /// <summary>
        /// If the rebuilt tree has no selected item, the first root item is selected. When that
        /// raises the tree's selection event, the grid fills.
        /// </summary>
        private void SelectFirstMenuItemIfNoSelection()
        {
            if (!MenuItems.Any(x => x.IsSelected))
            {
                var firstItem = MenuItems.FirstOrDefault();

                if (firstItem != default(DataExplorerItem))
                {
                    firstItem.IsSelected = true;
                }
            }
        }

        private void SelectFirstDetailItemIfNoSelection()
        {
            if (dgDetails.SelectedItem == null && dgDetails.Items.Count > 0)
            {
                dgDetails.SelectedItem = dgDetails.Items[0];
            }
        }

        public DataExplorerItem SelectedMenuItem => tvMenu.SelectedItem as DataExplorerItem;

        public ExpandoObject SelectedDetailItem => dgDetails.SelectedItem as ExpandoObject;

        /// <summary>
        /// SetSelection must run first, because the load routine run by LoadSelection may read
        /// %FELD.
        /// </summary>
        private void SelectItem(DataExplorerItem item)
        {
            SetSelection(item);
            LoadSelection(item);

            Mfc.PostMessage(Mfc.GetParent(Mfc.GetParent(Hwnd)), 0x417, IntPtr.Zero, IntPtr.Zero);
        }

        private void OnTvSelectedItemChanged(Object sender, RoutedPropertyChangedEventArgs<Object> e)
        {
            UpdateSelectedMenuItemDetails();

            SelectItem(SelectedMenuItem);
        }

        /// <summary>
        /// Rebuilds the grid for the current tree item. Column i binds to property "C" + i on each
        /// row object, and only the first column also shows the icon bound to "Ii". Clearing
        /// happens before the null check, so a missing selection or an item with no headers leaves
        /// an empty grid.
        /// </summary>
        private void UpdateSelectedMenuItemDetails()
        {
            var dg = dgDetails;

            dg.Columns.Clear();
            dg.Items.Clear();

            var item = SelectedMenuItem;

            if (item == null || item.Headers.Length < 1)
            {
                return;
            }

            FetchAlign(item);

            for (var i = 0; i < item.Headers.Length; i++)
            {
                // TextBlock

                var textBlock = new FrameworkElementFactory(typeof(TextBlock));

                textBlock.SetValue(TextBlock.VerticalAlignmentProperty, VerticalAlignment.Center);
                textBlock.SetBinding(TextBlock.TextProperty, new Binding("C" + i) { Mode = BindingMode.OneWay, FallbackValue = String.Empty });

                // Image + TextBlock

                FrameworkElementFactory stackPanelOrTextBlock = default(FrameworkElementFactory);

                if (i == 0)
                {
                    var stackPanel = new FrameworkElementFactory(typeof(StackPanel));

                    stackPanel.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
                    stackPanel.SetValue(BackgroundProperty, Brushes.Transparent);

                    var image = new FrameworkElementFactory(typeof(Image));

                    image.SetValue(WidthProperty, 22D);
                    image.SetValue(HeightProperty, 22D);
                    image.SetBinding(Image.SourceProperty, new Binding("Ii") { Mode = BindingMode.OneWay, Converter = Models.Data.IconConverter.Instance, FallbackValue = null });

                    stackPanel.AppendChild(image);
                    stackPanel.AppendChild(textBlock);

                    stackPanelOrTextBlock = stackPanel;
                }
                else
                {
                    stackPanelOrTextBlock = textBlock;
                }

                // Alignment code "1" means right and "2" means center. Any other value, including
                // an empty string, means left.
                stackPanelOrTextBlock.SetValue(HorizontalAlignmentProperty,
                    "1".Equals(item.Aligns[i]) ? HorizontalAlignment.Right :
                    "2".Equals(item.Aligns[i]) ? HorizontalAlignment.Center :
                    HorizontalAlignment.Left);

                // TemplateColumn

                var templateColumn = new DataGridTemplateColumn
                {
                    CellTemplate = new DataTemplate { VisualTree = stackPanelOrTextBlock },
                    CanUserSort = true,
                };

                // The cell template has no sortable value of its own, so sorting uses the same "C"
                // + i property the text is bound to.
                templateColumn.SetValue(DataGridColumn.SortMemberPathProperty, "C" + i);
                templateColumn.Header = item.Headers[i];

                dg.Columns.Add(templateColumn);
            }

            // Child items and detail items both become rows, but only those whose IsImageIdValid
            // is true. Each row object keeps its source item under "Item" so that OnDgSelected can
            // recover it.
            foreach (DataExplorerItem x in item.Items.Concat<DataExplorerBaseItem>(item.DetailItems))
            {
                if (x.IsImageIdValid)
                {
                    var o = new ExpandoObject();

                    ClassUtil.AddProperty(o, "Item", x);

                    for (var i = 0; i < item.Headers.Length; i++)
                    {
                        if (i == 0)
                        {
                            ClassUtil.AddProperty(o, "Ii", x.Ii);
                        }

                        // An item with fewer names than there are headers gets empty strings for
                        // the remaining columns.
                        ClassUtil.AddProperty(o, "C" + i, x.Names.ElementAtOrDefault(i) ?? String.Empty);
                    }

                    ClassUtil.AddProperty(o, "AbsIndex", x.AbsIndex);

                    dg.Items.Add(o);
                }
            }
        }

        /// <summary>
        /// The tree item under the cursor is selected on right button down, so the selection is
        /// already in place when the right-click is handled.
        /// </summary>
        private void OnTvMouseRbDown(Object sender, MouseButtonEventArgs e)
        {
            var item = (e.OriginalSource as DependencyObject).FindAncestorOfType<TreeViewItem>();

            if (item == null)
            {
                return;
            }

            // select earlier than right button click event did

            item.IsSelected = true;
        }

        private void OnTvMouseDbClick(Object sender, MouseButtonEventArgs e)
        {
            if (this.FKey == IntPtr.Zero)
            {
                return;
            }

            var item = (e.OriginalSource as DependencyObject).FindAncestorOfType<TreeViewItem>();

            if (item == null)
            {
                return;
            }

            e.Handled = true;

            // Posts FKey to the grandparent of Hwnd. The click is marked handled so the tree item
            // does not also react to the double-click.
            Mfc.PostMessage(Mfc.GetParent(Mfc.GetParent(Hwnd)), 0x111, this.FKey, IntPtr.Zero);
        }

        private void OnDgMouseDbClick(Object sender, MouseButtonEventArgs e)
        {
            // Marked handled even when FKey is zero, so a grid double-click never bubbles up,
            // whether or not a command is sent.
            e.Handled = true;

            if (this.FKey == IntPtr.Zero)
            {
                return;
            }

            var row = (e.OriginalSource as DependencyObject).FindAncestorOfType<DataGridRow>();

            if (row == null)
            {
                return;
            }

            row.IsSelected = true; // select earlier than mouse double click event did

            Mfc.PostMessage(Mfc.GetParent(Mfc.GetParent(Hwnd)), 0x111, this.FKey, IntPtr.Zero);
        }

        private void OnDgSelected(Object sender, SelectedCellsChangedEventArgs e)
        {
            var item = SelectedDetailItem;

            if (item == null)
            {
                return;
            }

            // Reads the "Item" property added in UpdateSelectedMenuItemDetails. The tree selection
            // is left unchanged.
            DataExplorerItem selected = ((dynamic)item).Item;

            if (selected == null)
            {
                return;
            }

            SelectItem(selected);
        }

        private void OnDgMouseDown(Object sender, MouseButtonEventArgs e)
        {
            var row = (e.OriginalSource as DependencyObject).FindAncestorOfType<DataGridRow>();

            if (row != null)
            {
                row.IsSelected = true; // select earlier than row selection as well as right button click event did

                return;
            }

            // A click outside any row selects the first row, but only when no row is selected yet.
            SelectFirstDetailItemIfNoSelection();
        }

        /// <summary>
        /// Falls back from the selected item to the first root item, and then to the tree itself.
        /// The last step is needed when there are no items, or when the item's container has not
        /// been generated.
        /// </summary>
        public void FocusMenutree()
        {
            var item = SelectedMenuItem;

            if (item == null)
            {
                item = MenuItems.FirstOrDefault();

                if (item == null)
                {
                    tvMenu.Focus();

                    return;
                }
            }

            var container = VisualTreeUtil.ContainerFromItem<TreeViewItem>(tvMenu.ItemContainerGenerator, item);

            if (container == null)
            {
                tvMenu.Focus();

                return;
            }

            container.IsSelected = true;

            container.Focus();
        }

        public void FocusDetails()
        {
            var item = SelectedDetailItem;

            if (item == null)
            {
                if (dgDetails.Items.Count < 1)
                {
                    dgDetails.Focus();

                    return;
                }

                item = dgDetails.Items[0] as ExpandoObject;

                if (item == null)
                {
                    dgDetails.Focus();

                    return;
                }
            }

            var row = dgDetails.ItemContainerGenerator.ContainerFromItem(item) as DataGridRow;

            if (row == null)
            {
                dgDetails.Focus();

                return;
            }

            row.IsSelected = true;

            row.Focus();
        }

        /// <summary>
        /// Switches focus between grid and tree. If focus is on neither a grid cell nor a tree
        /// item, nothing happens.
        /// </summary>
        public void FocusSwitch()
        {
            var element = FocusManager.GetFocusedElement(this);

            if (element is DataGridCell)
            {
                FocusMenutree();

                return;
            }

            if (element is TreeViewItem)
            {
                FocusDetails();
            }
        }

        private String Execute(String cmd)
        {
            return App.Current.DbUsage.Execute(cmd, false);
        }

        private String G(String cmd)
        {
            return App.Current.DbUsage.G(cmd);
        }

        /// <summary>
        /// Recursively fills item and its descendants. The MUMPS loop walks the subscripts Q of
        /// item's node with $O. For each subscript it writes Q, the HEADER value H, the node value,
        /// FLAG and the first subscript below zero. Records are split on ESC and fields on '\x7f'.
        /// </summary>
        private void FetchItems(DataExplorerItem item)
        {
            var qNext = "$O(" + item.Variable + "Q))";
            var qHeader = "$G(" + item.Variable + "Q,0,\"HEADER\"))";
            var qI = "$G(" + item.Variable + "Q))";
            var qFlag = "$G(" + item.Variable + "Q,0,\"FLAG\"))";
            var qIi = "$O(" + item.Variable + "Q,0))";

            // Selection and load routine run before the query, so that data the load routine
            // prepares is in place when the query reads it.
            SetSelection(item);
            LoadSelection(item);

            var l = String.Join(Mumps.cCommaSplitterString, "Q", "H", qI, qFlag, qIi);
            var f = "S Q=0 F  S Q=" + qNext + " Q:Q=\"\"  S H=" + qHeader + " W " + l + "," + Mumps.cQuotSplitterStringArray;

            foreach (var i in Execute(f).TrimSplit('\u001B').Select(x => new DataExplorerItem(item, x.Split('\x7f'))).GroupBy(x => String.IsNullOrEmpty(x.HeaderInfo)))
            {
                // Records with an empty HeaderInfo are detail items and are kept only below the
                // root. Records with a header are kept only if item is the root or HasChildren is
                // true.
                if (i.Key)
                {
                    if (item.Parent != null)
                    {
                        item.DetailItems.AddRange(i);
                    }
                }
                else if (item.HasChildren || item.Parent == null)
                {
                    item.Items.AddRange(i);
                }
            }

            foreach (DataExplorerItem x in item.Items.Concat<DataExplorerBaseItem>(item.DetailItems))
            {
                // Each child's alignments are fetched eagerly, before recursing into it.
                // FetchAlign therefore finds them already set for these items.
                x.Aligns = x.Headers.Length > 0 ? Execute(String.Format("F i=1:1:{0} W $G({1}0,\"HEADER\",i)),{2}", x.Headers.Length, x.Variable, Mumps.cQuotSplitterString)).TrimSplit('\x7f') : StringUtil.EmptyStringArray;

                FetchItems(x);
            }
        }

        /// <summary>
        /// Returns true when a LOADRTN name was stored. The node is killed before the routine runs
        /// through indirection, so each stored routine runs at most once.
        /// </summary>
        private Boolean LoadSelection(DataExplorerItem item)
        {
            if (String.IsNullOrEmpty(item?.AbsIndex))
            {
                return false;
            }

            var k = item.Variable + "0,\"LOADRTN\")";
            var l = "S Q=$G(" + k + ") K " + k + "  W Q D:Q'=\"\" @Q";

            return !String.IsNullOrEmpty(Execute(l));
        }

        private void SetSelection(DataExplorerItem item)
        {
            if (String.IsNullOrEmpty(item?.AbsIndex))
            {
                return;
            }

            var k = item.Variable + "0,\"FELD\")";
            var id = G(k);

            // Stores table, AbsIndex and the FELD value joined by %DL in %FELD. Each value is
            // wrapped in a MUMPS string literal.
            Execute("S %FELD=\"" + EscapeLiteral(item.Table) + "\"_%DL_\"" + EscapeLiteral(item.AbsIndex) + "\"_%DL_\"" + EscapeLiteral(id) + "\"");
        }

        private static String EscapeLiteral(String value)
        {
            // Doubling quotes keeps a value such as a"b inside the literal as "a""b". A null value
            // stays null and concatenates as empty text.
            return value?.Replace("\"", "\"\"");
        }

        private String FetchFKey(String table)
        {
            return G(table + "0,\"FKEY\")");
        }

        /// <summary>
        /// Computes alignments only when they are not yet set, so tree items already filled by
        /// FetchItems are not queried again. The loop writes HEADER subscripts 1 through the header
        /// count.
        /// </summary>
        private void FetchAlign(DataExplorerItem item)
        {
            if (item.Aligns != null)
            {
                return;
            }

            if (item.Headers.Length < 1)
            {
                item.Aligns = StringUtil.EmptyStringArray;

                return;
            }

            item.Aligns = Execute(String.Format("F Q=1:1:{0} W $G({1}0,\"HEADER\",Q)),{2}", item.Headers.Length, item.Variable, Mumps.cQuotSplitterString)).TrimSplit('\x7f');
        }
    }
}
