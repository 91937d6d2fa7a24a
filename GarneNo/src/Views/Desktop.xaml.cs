/*
 * Hosts a WPF canvas of desktop items plus a grouped message popup. Items live in DesktopItems,
 * whose ids are kept equal to their indices so that Tags, CopyId and selection can index the
 * collection directly. A left press on empty space starts rubber-band selection. A press on an
 * item starts a drag: past a small threshold the selection is duplicated as copies that follow the
 * mouse, and on release their positions are written back to the originals and the copies are
 * removed. Raising the IsAutoArrange notification acts as a relayout trigger through OnArrange.
 * The style switches between a fixed standard look and the user's stored style as application
 * state changes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using RalvaZo.Models;
using RalvaZo.Models.Data;
using RalvaZo.Models.DbUsage;
using RalvaZo.Models.Items;
using RalvaZo.Models.Platform;
using GarneNo.Models.Data;
using GarneNo.Models.Items;
using GarneNo.Models.Platform;
using GarneNo.Models.Utils;
using GarneNo.Views.Windows;


namespace GarneNo.Views
{
    public partial class Desktop : Canvas, INotifyPropertyChanged
    {
        /// <summary>
        /// Position of the last right press, used by OnNewItem as the location of the item it
        /// creates.
        /// </summary>
        private Point                   LastMouseRt;
        public  ObservableCollection<MsgItem>     Messages { get; } = new ObservableCollection<MsgItem> ();
        /// <summary>
        /// UpdateMessages opens the popup automatically only on its first run, and only when
        /// messages exist by then.
        /// </summary>
        public  bool                    IsFirstUpdateMsg = true;
        public  ObservableCollection<DesktopItem> DesktopItems { get; } = new ObservableCollection<DesktopItem>();
        private bool isSelecting;

        /// <summary>
        /// Rubber-band rectangle exposed through the Selecting* properties; selectingBottom holds
        /// the height, not a bottom coordinate.
        /// </summary>
        private double selectingLeft;
        private double selectingTop;
        private double selectingWidth;
        private double selectingBottom;
        /// <summary>
        /// Fixed corner of the rubber band; the opposite corner follows the mouse.
        /// </summary>
        public  Point SelectingStart;
        /// <summary>
        /// Canvas point of the item press; OnItemMouseMove measures both the drag threshold and the
        /// copy offsets from it.
        /// </summary>
        private Point MovingItemStart;
        private bool itemMoved;
        private bool isMovingItems;
        private bool isAutoArrange;

        /// <summary>
        /// Index of the pressed item, reselected alone when the press ends without a drag.
        /// </summary>
        private int MovingId = -1;

        public Action FocusMenutreeHandler;
        public Action<string,bool> FocusSearchBoxHandler;

        /// <summary>
        /// Requested popup state; PopupMessage clears it after applying it, but leaves it set while
        /// the request is deferred.
        /// </summary>
        public bool IsMsgPopupOpen { get; private set; }


        /// <summary>
        /// Window that receives the message sent on every size change.
        /// </summary>
        public IntPtr Hwnd;

        private DesktopBg          DesktopBg;
        /// <summary>
        /// Order matters: InitData hooks CollectionChanged before any item exists, and
        /// InitializeComponent must run before bdDesktopBg and lvMsgPopup are used. Setting the
        /// static DesktopItem.DsktpInfo makes all items share the background's style object. The
        /// message view is grouped by Type, and within each group it is sorted newest first by
        /// Info.DateTime.
        /// </summary>
        public Desktop ()
        {
            this.DataContext = this;
            InitData ();
            InitializeComponent ();
            bdDesktopBg.Child = DesktopBg = new DesktopBg ();
            DesktopItem.DsktpInfo = DesktopBg.Vm.DsktpInfo;
            PropertyChanged += OnArrange;
            var cv = (CollectionView)CollectionViewSource.GetDefaultView ( lvMsgPopup.ItemsSource );
            var pgd = new PropertyGroupDescription ("Type");
            cv.GroupDescriptions.Add (pgd);
            cv.SortDescriptions.Add(new SortDescription("Info.DateTime",ListSortDirection.Descending));
        }

        /// <summary>
        /// Clearing and then reassigning ItemsSource forces the ItemsControl to regenerate every
        /// item container.
        /// </summary>
        public void InvalidateItemsSource ()
        {
            cvIC.ItemsSource = null;
            cvIC.ItemsSource = DesktopItems;
        }

        private void OnLoadedNewItem (object sender, RoutedEventArgs e)
        {
            var mi = sender as MenuItem;
            if (mi == null )
                return;

            mi.Icon = ImageData.GetImage(IntIndex.NewCol);
        }

        private void OnLoaded (object sender, RoutedEventArgs e)
        {
            // Every subscription here is removed in OnUnloaded, so the two lists must stay
            // matched; the direct calls apply the current state immediately.
            App.Current.CurrentUciIndex.Changed += OnUpdateStyle;
            App.Current.Data.Client.Changed += OnUpdateStyle;
            App.Current.IsUserOnline.Changed += OnIsUserOnlineChanged;
            MenutreeItem.EditingUserGroupChanged += OnUpdateStyle;
            OnUpdateStyle ();
            OnIsUserOnlineChanged ();
        }

        private void OnUnloaded (object sender, RoutedEventArgs e)
        {
            App.Current.CurrentUciIndex.Changed -= OnUpdateStyle;
            App.Current.Data.Client.Changed -= OnUpdateStyle;
            App.Current.IsUserOnline.Changed -= OnIsUserOnlineChanged;
            MenutreeItem.EditingUserGroupChanged -= OnUpdateStyle;
        }

        /// <summary>
        /// An index of -2, or editing a user group, selects the standard style, which also empties
        /// the desktop; otherwise the stored user style is loaded.
        /// </summary>
        private void OnUpdateStyle ()
        {
            if (App.Current.CurrentUciIndex.Value == -2
                || MenutreeItem.IsEditingUserGroup)
            {
                SetStandardStyle ();
            }
            else
            {
                SetUserStyle ();
            }
        }

        private void OnIsUserOnlineChanged ()
        {
            // The context menu is enabled only while the user is online.
            ContextMenuService.SetIsEnabled (this, App.Current.IsUserOnline.Value);
        }

        /// <summary>
        /// Does nothing offline. DPI is derived from the device transform, for example M11 = 1.5
        /// gives 96 × 1.5 = 144. It stays at 96 when the canvas is not attached to a presentation
        /// source.
        /// </summary>
        public void SaveDesktopAndScreenSizes (int dw, int dh, int sw, int sh)
        {
            if (!App.Current.IsUserOnline.Value)
                return;

            double dpiX = 96.0;
            double dpiY = 96.0;
            PresentationSource source = PresentationSource.FromVisual(this);
            if (source != null)
            {
                dpiX = 96.0 * source.CompositionTarget.TransformToDevice.M11;
                dpiY = 96.0 * source.CompositionTarget.TransformToDevice.M22;
            }

            App.Current.DbUsage.SaveDesktopAndScreenSizes(dw, dh, sw, sh, dpiX, dpiY);

        }


        private void OnSizeChanged (object sender, SizeChangedEventArgs e)
        {
            Mfc.SendMessage(Hwnd, 552, IntPtr.Zero, IntPtr.Zero);
        }

        /// <summary>
        /// Clears all items and applies a fixed six-value style with a black background.
        /// </summary>
        private void SetStandardStyle ()
        {
            DesktopItems.Clear ();
            DsktpInfo.Update ( new DesktopInfo( new string [] { "0", "16777215", "9", "Tahoma", "NORDAZA experience", "3", }));
            
            Background = new SolidColorBrush(Colors.Black);
            RefreshStyle ();
        }

        /// <summary>
        /// Same object that the constructor assigns to DesktopItem.DsktpInfo.
        /// </summary>
        public DesktopStyleInfo DsktpInfo => DesktopBg.Vm.DsktpInfo;

        public void RefreshStyle ()
        {
            DesktopBg.Vm.RefreshStyle ();
        }

        private void SetUserStyle ()
        {
            DsktpInfo.Update ( App.Current.DbUsage.FetchDesktopInfo ( DesktopInfo.DesktopStyleTarget.Desktop ) );
            RefreshStyle ();
        }

        /// <summary>
        /// Skipped when offline or without a user. After saving, item 0 is marked selected; the
        /// Selected setter ignores this when the desktop is empty.
        /// </summary>
        public void SaveDesktopInfo ()
        {
            if ( !App.Current.IsUserOnline || App.Current.DbUsage.DoesNotHaveUser ())
                return;

            SaveDesktopItems();
            Selected = 0;
        }

        /// <summary>
        /// Only non-folder entries become items, placed at the drop point. The IsAutoArrange
        /// notification relayouts them if auto-arrange is on.
        /// </summary>
        private void Canvas_PreviewDrop(object sender, DragEventArgs e)
        {
            MemoItem para = MenutreeItem.FromDataObject(e.Data);

            if (para == null )
                return;

            if (para.IsFolder )
                return;

            DesktopItem item = new DesktopItem (para);
            e.Effects = DragDropEffects.Copy;
            Point p = e.GetPosition(this);
            item.X = p.X;
            item.Y = p.Y;
            item.Id = DesktopItems.Count;
            DesktopItems.Add(item);
            NotifyPropertyChanged ( nameof (IsAutoArrange ) );
            e.Handled = true;
        }


        /// <summary>
        /// An already-selected item keeps the whole multi-selection so the context menu acts on all
        /// of it; any other item becomes the only selection.
        /// </summary>
        private void OnMouseRtDn(object sender, MouseButtonEventArgs e)
        {
            DesktopItem de = FindDesktopItem(e.OriginalSource as DependencyObject);

            if (de != null)
            {
                if (!de.IsSelected)
                    Select(de.Id);
            }
            LastMouseRt = e.GetPosition(this);
        }

        private void OnNameKeyDown(object sender, KeyEventArgs e)
        {
            if ((Keyboard.Modifiers & (ModifierKeys.Alt | ModifierKeys.Control | ModifierKeys.Windows)) != 0)
                return;
        }

        /// <summary>
        /// Capturing the mouse keeps move and up events on the canvas while the band is dragged
        /// outside it. Capture and notification happen only on a real change.
        /// </summary>
        public bool IsSelecting
        {
            get { return isSelecting; }
            set
            {
                if (isSelecting == value)
                    return;

                isSelecting = value;
                if (isSelecting)
                {
                    CaptureMouse();
                }
                else
                {
                    ReleaseMouseCapture();
                }
                NotifyPropertyChanged(nameof(IsSelecting));
            }
        }

        public double SelectingLeft
        {
            get { return selectingLeft; }
            private set
            {
                selectingLeft = value;
                NotifyPropertyChanged(nameof(SelectingLeft));
            }
        }

        public double SelectingTop
        {
            get { return selectingTop; }
            private set
            {
                selectingTop = value;
                NotifyPropertyChanged(nameof(SelectingTop));
            }
        }

        public double SelectingWidth
        {
            get { return selectingWidth; }
            private set
            {
                selectingWidth = value;
                NotifyPropertyChanged(nameof(SelectingWidth));
            }
        }

        public double SelectingHeight
        {
            get { return selectingBottom; }
            private set
            {
                selectingBottom = value;
                NotifyPropertyChanged(nameof(SelectingHeight));
            }
        }



        /// <summary>
        /// Starts a zero-size band at the press point and clears the selection. When an item press
        /// has already begun a drag, IsMovingItems is true and no band starts.
        /// </summary>
        private void OnMouseLbDn(object sender, MouseButtonEventArgs e)
        {
            if (!IsMovingItems)
            {
                IsSelecting = true;
                ClearAllSelection();
                SelectingStart = e.GetPosition(this);
                SelectingWidth = 0;
                SelectingLeft = SelectingStart.X;
                SelectingHeight = 0;
                SelectingTop = SelectingStart.Y;
            }
        }


        /// <summary>
        /// Rect(end, start) normalizes the corners: start (100,100) and end (40,60) give Left 40,
        /// Top 60, Width 60, Height 40. Selection is rebuilt from scratch on each move, so items
        /// leaving the band are deselected.
        /// </summary>
        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton != MouseButtonState.Pressed)
                return;

            if (!IsSelecting)
                return;

            var end = e.GetPosition(this);
            ClearAllSelection();

            var r = new Rect(end, SelectingStart);
            SelectingLeft = r.X;
            SelectingWidth = r.Width;
            SelectingTop = r.Y;
            SelectingHeight = r.Height;

            var itms = DesktopItems.Where (x => r.IntersectsWith( new Rect (x.X, x.Y, DesktopItem.Width, DesktopItem.Height) ));

            foreach ( var i in itms)
            {
                i.IsSelected = true;
            }
        }

        /// <summary>
        /// Clears the selection only when neither a band nor a drag is active. Setting IsSelecting
        /// false releases the capture.
        /// </summary>
        private void OnMouseLbUp(object sender, MouseButtonEventArgs e)
        {
            if (!IsSelecting && !IsMovingItems)
                ClearAllSelection();

            IsSelecting = false;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        /// <summary>
        /// Turning true appends copies of the selected items that act as drag ghosts; turning false
        /// removes all copies. Nothing happens when the value does not change.
        /// </summary>
        private bool ItemMoved
        {
            get { return itemMoved; }
            set
            {
                if (value == itemMoved)
                    return;

                itemMoved = value;
                if (itemMoved)
                {
                    CopyAllSelection();
                }
                else
                {
                    RemoveAllCopies();
                }

            }
        }

        /// <summary>
        /// Every assignment resets ItemMoved, so starting or ending a drag removes any leftover
        /// copies.
        /// </summary>
        private bool IsMovingItems
        {
            get { return isMovingItems; }
            set
            {
                isMovingItems = value;
                ItemMoved = false;
            }
        }

        /// <summary>
        /// The element's Tag carries the item id. A selected item keeps the current multi-selection
        /// so the group can be dragged. No drag starts during a band or under auto-arrange. The
        /// element captures the mouse so moves reach OnItemMouseMove.
        /// </summary>
        private void OnItemMouseLbDn(object sender, MouseButtonEventArgs e)
        {
            FrameworkElement fe = sender as FrameworkElement;
            int id = (int)fe.Tag;
            if (IsIdInvalid ( id) )
                return;

            if (!DesktopItems[id].IsSelected)
                Select(id);

            if (e.LeftButton != MouseButtonState.Pressed)
                return;

            if (IsSelecting)
                return;

            if (IsAutoArrange)
                return;

            MovingItemStart = e.GetPosition(this);
            MovingId = id;
            fe.CaptureMouse();
            IsMovingItems = true;
        }

        /// <summary>
        /// True only when the whole item box at p lies inside the canvas.
        /// </summary>
        private bool IsLocationValid ( Point p )
        {
            if ( p.X < 0)
                return false;
            if (p.Y < 0)
                return false;
            if (p.X + DesktopItem.Width > ActualWidth)
                return false;
            if (p.Y + DesktopItem.Height > ActualHeight)
                return false;

            return true;
        }
       

        /// <summary>
        /// Copies start moving only past 8 pixels: an offset of (3,4) is 5 and does not start a
        /// move, while (6,8) is 10 and does. Each copy moves from its OrgX/OrgY by the offset and
        /// is clamped inside the canvas; for example, width 800, item width 80 and X 750 give 720.
        /// </summary>
        private void OnItemMouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton != MouseButtonState.Pressed)
                return;

            if (!IsMovingItems)
                return;

            Point p = e.GetPosition(this);
            if (!ItemMoved)
            {
                Rect r = new Rect(p, MovingItemStart);
                if (Math.Sqrt(r.Width * r.Width + r.Height * r.Height) > 8)
                    ItemMoved = true;
            }

            if (ItemMoved)
            {
                double dx = p.X - MovingItemStart.X;
                double dy = p.Y - MovingItemStart.Y;

                foreach (var di in DesktopItems.Where(x => x.IsACopy ) )
                {
                    di.X = di.OrgX + dx;
                    di.Y = di.OrgY + dy;
                    if (di.X < 0)
                        di.X = 0;
                    if (di.Y < 0)
                        di.Y = 0;
                    if (di.X + DesktopItem.Width > ActualWidth)
                        di.X = ActualWidth - DesktopItem.Width;
                    if (di.Y + DesktopItem.Height > ActualHeight)
                        di.Y = ActualHeight - DesktopItem.Height;
                }

            }
        }


        /// <summary>
        /// Positions must be written back before IsMovingItems is reset, because that reset removes
        /// the copies. A press without movement narrows the selection to the pressed item.
        /// </summary>
        private void OnItemMouseLbUp(object sender, MouseButtonEventArgs e)
        {
            FrameworkElement fe = sender as FrameworkElement;

            if (IsMovingItems)
            {
                fe.ReleaseMouseCapture();
                if (ItemMoved)
                {
                    ApplyNewXYFromCopied();
                }
                else
                {
                    // If team mate is selected 
                    // this will deselect my team mates if my team mates were selected
                    Select(MovingId);
                }
            }
            IsMovingItems = false;

        }

        /// <summary>
        /// Notifies on every assignment, not only on change, so other methods raise this name to
        /// request a relayout.
        /// </summary>
        public bool IsAutoArrange
        {
            get { return isAutoArrange; }
            set
            {
                isAutoArrange = value;
                NotifyPropertyChanged ( nameof (IsAutoArrange ) );
            }
        }

        /// <summary>
        /// Fills column by column. h is the number of rows that fit: height 600 with item height
        /// 100 gives h = 6, so i = 7 lands in column 1, row 1.
        /// </summary>
        private  Point GetLocationAt(int i)
        {
            int w = (int)(this.ActualWidth / DesktopItem.Width );
            int h = (int) (this.ActualHeight / DesktopItem.Height);
            int ix = i / h;
            int iy = i % h;
            return new Point( ix * DesktopItem.Width, iy * DesktopItem.Height);
        }


        /// <summary>
        /// Places items in Name order into consecutive grid cells.
        /// </summary>
        private void Arrange ()
        {
            IOrderedEnumerable<DesktopItem> ies = DesktopItems.OrderBy(c => c.Name);
            int i = 0;
            foreach (DesktopItem ic in ies)
            {
                var p = GetLocationAt(i);
                ic.X = p.X;
                ic.Y = p.Y;
                ++i;
            }
        }
        /// <summary>
        /// Subscribed to this object's own PropertyChanged in the constructor.
        /// </summary>
        public void OnArrange(object sender, PropertyChangedEventArgs e)
        {
            if ( IsAutoArrange && nameof (IsAutoArrange) == e.PropertyName )
                Arrange ();
        }

        /// <summary>
        /// Breadth-first search from p over grid neighbours (down, right, up, left) inside the
        /// canvas for a cell not in phs. The outer call (toCheckList null) drives the queue; inner
        /// calls either report their point free or enqueue its unchecked valid neighbours. On
        /// false, p is left unchanged.
        /// </summary>
        private bool FindFreeLocation(ref Point p, HashSet<Point> phs, List<Point> toCheckList = null, HashSet<Point> checkedHs = null)
        {
            if (!phs.Contains(p))
                return true;

            if ( toCheckList == null)
            {
                toCheckList = new List<Point>();
                checkedHs = new HashSet<Point>();
                toCheckList.Add(p);

                while ( toCheckList.Count() > 0)
                {
                    Point i = toCheckList [0];
                    if (FindFreeLocation(ref i, phs, toCheckList, checkedHs ))
                    {
                        p = i;
                        return true;
                    }
                    checkedHs.Add(i);
                    toCheckList.RemoveAt(0);
                }
            }
            else
            {
                Point p0 = new Point(p.X, p.Y + DesktopItem.Height);
                Point p1 = new Point(p.X + DesktopItem.Width, p.Y);
                Point p2 = new Point(p.X, p.Y - DesktopItem.Height);
                Point p3 = new Point(p.X - DesktopItem.Width, p.Y);

                if ( IsLocationValid (p0) && !checkedHs.Contains(p0))
                    toCheckList.Add(p0);

                if (IsLocationValid(p1) && !checkedHs.Contains(p1))
                    toCheckList.Add(p1);

                if (IsLocationValid(p2) && !checkedHs.Contains(p2))
                    toCheckList.Add(p2);

                if (IsLocationValid(p3) && !checkedHs.Contains(p3))
                    toCheckList.Add(p3);
            }
            return false;
        }


        /// <summary>
        /// Snaps each item to the nearest cell; for example, item width 80 and X 130 give 1.625,
        /// rounded to 2, so X becomes 160. Items are processed in collection order, so earlier
        /// items keep their cells and later ones move to the nearest free cell. An item with no
        /// free cell keeps its snapped position.
        /// </summary>
        private void OnAlign(object sender, RoutedEventArgs e)
        {
            HashSet<Point> phs = new HashSet<Point>();
            Point p = new Point();
            foreach (DesktopItem di in DesktopItems)
            {
                p.X = di.X = (int)Math.Round(di.X / DesktopItem.Width) * DesktopItem.Width;
                p.Y = di.Y = (int)Math.Round(di.Y / DesktopItem.Height) * DesktopItem.Height;

                if (FindFreeLocation (ref p, phs ))
                {
                    phs.Add(p);
                    di.X = p.X;
                    di.Y = p.Y;
                }
            }
            NotifyPropertyChanged(nameof(IsAutoArrange));
        }

        /// <summary>
        /// The item is added before the dialog opens, at the last right-press position, and removed
        /// again if the dialog is cancelled.
        /// </summary>
        private void OnNewItem(object sender, RoutedEventArgs e)
        {
            DesktopItemOption d = new DesktopItemOption();
            DesktopItem di = new DesktopItem ( new DesktopBaseItem ( LastMouseRt.X, LastMouseRt.Y ));
            DesktopItems.Add(di);
            d.SetDesktopItem(di);
            d.NameMaxLength = DesktopItem.NameMaxLength;
            if (d.DoModal())
            {
                di.Update(d.Di, false);
                NotifyPropertyChanged(nameof(IsAutoArrange));
                return;
            }

            DesktopItems.Remove(di);
        }

        /// <summary>
        /// The item is found through the context menu's placement target Border and its
        /// DataContext.
        /// </summary>
        private void OnItemOption(object sender, RoutedEventArgs e)
        {
            ContextMenu cm = VisualTreeUtil.FindAncestorOfType<ContextMenu>(e.OriginalSource as DependencyObject);
            if (cm == null)
                return;

            Border brd = cm.PlacementTarget as Border;
            if (brd == null)
                return;

            DesktopItem di = brd.DataContext as DesktopItem;
            if (di == null)
                return;

            Select(di.Id);

            DesktopItemOption  d = new DesktopItemOption();
            d.SetDesktopItem(di);
            d.NameMaxLength = DesktopItem.NameMaxLength;
            if (d.DoModal())
            {
                di.Update(d.Di, false);
            }
        }

        private void OnDeleteItems(object sender, RoutedEventArgs e)
        {
            RemoveAllSelection();
            NotifyPropertyChanged(nameof(IsAutoArrange));
        }

        /// <summary>
        /// After an accepted dialog, reloads the user style and triggers a relayout.
        /// </summary>
        private void OnOption(object sender, RoutedEventArgs e)
        {
            Ex.Try(() =>
            {
                DesktopOption dp = new DesktopOption();
                if (dp.DoModal())
                {
                    SetUserStyle();
                    NotifyPropertyChanged(nameof(IsAutoArrange));
                }
            }, AApp.Current.MsgBox);
        }

        private void OnEnterItem(object sender, MouseEventArgs e)
        {
            FrameworkElement fe = sender as FrameworkElement;

            if ( fe != null )
            {
                int id = (int)fe.Tag;
                DesktopItems[id].IsMouseOver = true;
            }
        }

        /// <summary>
        /// The id is bounds-checked because the item may already be gone, for example after a
        /// delete.
        /// </summary>
        private void OnLeaveItem(object sender, MouseEventArgs e)
        {

            FrameworkElement fe = sender as FrameworkElement;
            if (fe != null)
            {
                int id = (int)fe.Tag;
                if ( id < DesktopItems.Count )
                    DesktopItems[id].IsMouseOver = false;
            }
        }

        /// <summary>
        /// Stores the item's Para through DbUsage.S before starting its memo via the application
        /// handler.
        /// </summary>
        private void StartMemo (DesktopItem di )
        {
            App.Current.DbUsage.S ("%WIN(\"PARA\")", di.Para);
            App.Current?.StartMemoHandler?.Invoke(di.Memo);
        }


        /// <summary>
        /// Alt, Ctrl and Windows chords are ignored; Shift passes through and is forwarded to the
        /// search box. Letter keys are sent as their key name, so Key.A becomes "A".
        /// </summary>
        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            if ((Keyboard.Modifiers & (ModifierKeys.Alt | ModifierKeys.Control | ModifierKeys.Windows)) != 0)
                return;

            if (e.Key == Key.Delete)
            {
                RemoveAllSelection();
                NotifyPropertyChanged(nameof(IsAutoArrange));
                return;
            }

            if (e.Key == Key.Tab)
            {
                FocusMenutreeHandler?.Invoke();
            }
            if (e.Key >= Key.A && e.Key <= Key.Z)
            {
                string text = e.Key == Key.Tab ? "" : e.Key.ToString();
                FocusSearchBoxHandler?.Invoke(text, Keyboard.Modifiers == ModifierKeys.Shift);
            }
            if ( e.Key == Key.Left || e.Key == Key.Right || e.Key == Key.Up || e.Key == Key.Down)
            {
                SelectNext(e.Key);
            }
        }

        private void SelectNext ( Key k )
        {

        }

        /// <summary>
        /// Returns an item only when exactly one ancestor border with the template name is found.
        /// </summary>
        private DesktopItem FindDesktopItem(DependencyObject depObj)
        {
            List<Border> lb = VisualTreeUtil.FindSelfAndAncestorsOfName<Border>(depObj, "bdDesktopItemTemplate");
            if (  lb.Count != 1 )
                return null;
            return lb[0].DataContext as DesktopItem;
        }

        private void OnMouseDbClick(object sender, MouseButtonEventArgs e)
        {
            DesktopItem di = FindDesktopItem(e.OriginalSource as DependencyObject);

            if ( di == null)
                return;

            StartMemo(di);
        }

        /// <summary>
        /// With null, the state toggles: if nothing is requested, it opens exactly when the popup
        /// is closed. An open request made while the main frame is inactive is deferred and stays
        /// set, so the next null call still opens the popup.
        /// </summary>
        public void PopupMessage ( bool? isOpen = null )
        {
            IsMsgPopupOpen = isOpen ?? (IsMsgPopupOpen || !gdPopupMessages.IsOpen);
            if ( IsMsgPopupOpen && !App.Current.MainFrame.IsActive)
            {
                return;
            }
            gdPopupMessages.IsOpen = IsMsgPopupOpen;
            IsMsgPopupOpen = false;
        }
        /// <summary>
        /// Each message table with a type other than NONE synchronizes its entries into Messages.
        /// </summary>
        public void UpdateMessages ()
        {
            App.Current.Data.MsgChecker.MessageTables
                .Where (x => x.Type != MsgType.NONE )
                .ToList().ForEach(x => x.SyncMessages(Messages));

            if (IsFirstUpdateMsg)
            {
                IsFirstUpdateMsg = false;
                if (Messages.Count > 0)
                    PopupMessage(true);
            }

        }

        private void OnHandleMouseEvent(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// Double clicks on buttons inside a message are ignored. StaysOpen is held true while the
        /// modal box is shown so the popup does not close when it loses focus.
        /// </summary>
        private void OnMessageDbClicked(object sender, MouseButtonEventArgs e)
        {
            var fe = e.OriginalSource as FrameworkElement;            
            MsgItem item = fe?.DataContext as MsgItem;
            if (item == null)
                return;

            var bt = VisualTreeUtil.FindSelfOrAncestorOfType<Button>(e.OriginalSource as DependencyObject);
            if (bt != null )
                return;

            if ( item.HasDialog )
            {
                App.Current?.StartMemoHandler?.Invoke(item.Dialog);
            }
            else
            {
                gdPopupMessages.StaysOpen = true;
                MsgBox d = new MsgBox();
                d.Show(item);
                gdPopupMessages.StaysOpen = false;
            }
        }

        /// <summary>
        /// Deletion goes through DbUsage.K with the message's table.
        /// </summary>
        private void OnDeleteMsg(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            var fe = e.OriginalSource as FrameworkElement;
            MsgItem item = fe?.DataContext as MsgItem;
            if (item == null)
                return;
            App.Current.DbUsage.K ( item.Table );

        }

        /// <summary>
        /// The group header's Name is cast to MsgType, and any failure leaves lt null so nothing
        /// happens. After confirmation, all tables of that type are passed to K comma-joined.
        /// StaysOpen is reset on both paths.
        /// </summary>
        private void OnDeleteMsgs(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            List<string> lt = null;
            try
            {
                var item = ((e.OriginalSource as FrameworkElement)?.DataContext) as System.Windows.Data.CollectionViewGroup;
                MsgType mt = (MsgType)item?.Name;
                lt = Messages.Where(x => x.Type == mt).Select(x => x.Table).ToList();
            }
            catch ( Exception ) { }
            if (lt == null || lt.Count < 1)
                return;

            gdPopupMessages.StaysOpen = true;
            if (new MsgBox().Show("Sind Sie sicher, dass Sie alle löschen möchten?", "Nachrichten löschen", MsgLevel.Warning | MsgLevel.Critical | MsgLevel.CancelEnabled))
            {
                gdPopupMessages.StaysOpen = false;
                App.Current.DbUsage.K(string.Join(",", lt));
                return;
            }
            gdPopupMessages.StaysOpen = false;



        }

        /// <summary>
        /// Write-only. It marks one item selected without clearing others, and ignores out-of-range
        /// values.
        /// </summary>
        public int Selected
        {
            set {
                if ( DesktopItems.Count > value )
                {
                    DesktopItems[value].IsSelected = true;
                }
            }
        }

        private void InitData ()
        {
            DesktopItems.CollectionChanged += OnItemsChanged;
        }

        public  void OnItemsChanged (object sender, NotifyCollectionChangedEventArgs e)
        {
            ResetItemIds ();
        }

        /// <summary>
        /// Keeps Id equal to the index after every change; Tag lookups, CopyId and Select depend on
        /// this.
        /// </summary>
        private void ResetItemIds ()
        {
            for (int i = 0; i < DesktopItems.Count; ++i )
            {
                DesktopItems [i].Id = i;
            }

        }
        /// <summary>
        /// The ids are reset explicitly after the replacement, then a relayout is triggered.
        /// </summary>
        public void TryFetchDesktopItems ()
        {
            Ex.Try ( ()=> { 
                DesktopItems.Reset ( App.Current.DbUsage.FetchDesktopItems().Select ( x => new DesktopItem ( x ) ));
                ResetItemIds ();
                NotifyPropertyChanged(nameof(IsAutoArrange));

            }, AApp.Current.MsgBox );
        }

        private void SaveDesktopItems ()
        {
            List<DesktopBaseItem> l = new List<DesktopBaseItem>();
            foreach ( DesktopItem di in DesktopItems )
            {
                l.Add ( di );
            }
            App.Current.DbUsage.SaveDesktopItems ( l );

        }

        /// <summary>
        /// Checks only the upper bound.
        /// </summary>
        private bool IsIdValid ( int id )
        {
            return id < DesktopItems.Count ;
        }
        private bool IsIdInvalid(int id)
        {
            return !IsIdValid (id) ;
        }


        /// <summary>
        /// Makes id the single selected item.
        /// </summary>
        private void Select(int id)
        {
            foreach (DesktopItem de in DesktopItems.Where(x => x.IsSelected && x.Id != id))
            {
                de.IsSelected = false;
            }

            if (!DesktopItems[id].IsSelected)
                DesktopItems[id].IsSelected = true;
        }

        private void ClearAllSelection ()
        {
            foreach (DesktopItem de in DesktopItems.Where(x => x.IsSelected ))
            {
                de.IsSelected = false;
            }
        }


        /// <summary>
        /// Ids are collected into an array first because adding to the collection while enumerating
        /// the query would fail. Copies go at the end, so original indices do not change.
        /// </summary>
        private void CopyAllSelection()
        {
            int[] ids = DesktopItems.Where(c => c.IsSelected ).Select(c => c.Id).ToArray();
            foreach (int i in ids)
            {
                DesktopItems.Add(DesktopItems[i].Copy());
            }

        }

        private void RemoveByIds ( int[] ids )
        {
            foreach (int i in ids)
            {
                DesktopItems.RemoveAt(i);
            }
        }

        /// <summary>
        /// Ids are removed in descending order so earlier indices do not shift: ids 5 and 3 remove
        /// index 5 first, then 3. ItemsSource is detached during the removal, since WPF allows
        /// Items.Clear only without a source, and then reattached.
        /// </summary>
        private void RemoveAllCopies()
        {
            int[] ids = DesktopItems.Where(c => c.IsACopy ).OrderByDescending(c => c.Id).Select(c => c.Id).ToArray();

            cvIC.ItemsSource = null;
            cvIC.Items.Clear();

            RemoveByIds(ids);
            cvIC.ItemsSource = DesktopItems;


        }

        private void RemoveAllSelection()
        {
            int[] ids = DesktopItems.Where(c => c.IsSelected ).OrderByDescending(c => c.Id).Select(c => c.Id).ToArray();
            cvIC.ItemsSource = null;
            cvIC.Items.Clear();

            RemoveByIds (ids);
            cvIC.ItemsSource = DesktopItems;
        }

        /// <summary>
        /// CopyId is the index of each copy's original.
        /// </summary>
        private void ApplyNewXYFromCopied()
        {
            foreach (DesktopItem ec in DesktopItems.Where(x => x.IsACopy))
            {
                DesktopItems [ec.CopyId].X = ec.X;
                DesktopItems[ec.CopyId].Y = ec.Y;
            }
        }

        /// <summary>
        /// Applies the same name to every selected item.
        /// </summary>
        private void ApplyRename(string name)
        {
            foreach (DesktopItem de in DesktopItems.Where(x => x.IsSelected))
            {
                de.Name = name;
            }
        }

        /// <summary>
        /// Empties the names of all selected items.
        /// </summary>
        private void CancelRename()
        {
            foreach (DesktopItem de in DesktopItems.Where(x => x.IsSelected ))
            {
                de.Name = string.Empty;
            }
        }

    }
}
