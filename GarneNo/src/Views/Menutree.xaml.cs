/*
 * Shows a searchable menu tree backed by database commands, with groups, drag-and-drop into the
 * group with Id 1, group editing and a UCI switcher. InitMenus builds the tree from recursive
 * GETMNU calls, flattens it into AllMenus, then loads groups and each item's group ids;
 * DeinitMenus clears all of it and sends ENDMNU. Searching, group selection and membership edits
 * change static state on MenutreeBaseItem or MenutreeItem, ask every item to re-notify, and rebind
 * the TreeView's ItemsSource. Dragging tracks a start point and the IsDragging flag across mouse
 * handlers and QueryContinue. Load and unload subscribe and unsubscribe the app's UCI and online
 * events.
 */
using RalvaZo.Models;
using RalvaZo.Models.Data;
using RalvaZo.Models.Items;
using RalvaZo.Models.Platform;
using GarneNo.Models.Items;
using GarneNo.Models.Platform;
using GarneNo.Models.Utils;
using GarneNo.Views.Controls;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using RalvaZo.Models.DbUsage;
using System.Windows.Threading;
using System.Threading;
using System.Collections.ObjectModel;
using Thread = System.Threading.Thread;
using Platform = GarneNo.Models.Platform;
using System.Windows.Shapes;

namespace GarneNo.Views
{
    public partial class Menutree : Grid, INotifyPropertyChanged
    {

        /// <summary>
        /// Distance in WPF device-independent units the pointer must exceed after a left press
        /// before a drag starts.
        /// </summary>
        public const int MinMovingDistance = 5;
		/// <summary>
		/// Called with the text to seed into the search box and whether Shift was the only modifier
		/// held.
		/// </summary>
		public Action<string, bool> FocusSearchBoxHandler;
		public Action EscKeyPressedHandler;
		/// <summary>
		/// Created in the constructor to run OnSearchingText with a 500 value, so typing does not
		/// rebind the tree on every keystroke.
		/// </summary>
		private readonly DelayTask SearchingTask;
		/// <summary>
		/// Flat list of every tree node, refilled in InitMenus and cleared in DeinitMenus;
		/// counting, searching and selection all scan it.
		/// </summary>
		private List<MenutreeItem> AllMenus;
		public IntPtr Hwnd;
		private bool hasKbKeyDown;

		private bool isDragging;
		/// <summary>
		/// Clearing the flag also takes the group with Id 1 out of editing state, so every path
		/// that ends a drag also hides its drop targets.
		/// </summary>
		private bool IsDragging
        {
			get { return isDragging; }
			set {
				isDragging = value;
				var fav = ClassificationFav;
				if (!value && fav != null)
                {
					fav.IsEditing = false;
                }
			}
		}
		private MenuGroupItem ClassificationFav => Groups.FirstOrDefault(x => x.Id == 1);
		/// <summary>
		/// Sentinel meaning no drag is pending; double.MinValue cannot be a real pointer position.
		/// </summary>
		public readonly static Point InvalidLocation = new Point(double.MinValue, double.MinValue);
		private Point DragStartLocation = InvalidLocation;
		private void OnItemMouseLbDown(object sender, MouseButtonEventArgs e)
        {
			IsDragging = false;
			// Records the start point only while the left button is down; otherwise the sentinel
			// stops OnItemMouseMove from starting a drag.
			DragStartLocation = e.LeftButton == MouseButtonState.Pressed ? e.GetPosition(this) : InvalidLocation;
		}
		private void OnItemMouseMove(object sender, MouseEventArgs e)
		{
			Ex.Try(() =>
			{
				// A drag starts only once per press, only outside user-group editing, and only
				// while the button is still held.
				if (DragStartLocation != InvalidLocation
					&& !IsEditingUserGroup
					&& !IsDragging
					&& e.LeftButton == MouseButtonState.Pressed)
				{
					var currentPoint = e.GetPosition(this);
					// A Rect built from two points has the absolute x and y differences as its
					// size, so geometry is their Euclidean distance: from (0,0) to (3,4) gives 5,
					// which is not above 5, while (4,4) gives about 5.66 and starts the drag.
					Rect diff = new Rect(currentPoint, DragStartLocation);
					var geometry = Math.Sqrt(diff.Width * diff.Width + diff.Height * diff.Height);
					if (geometry > MinMovingDistance)
					{
						if (tvMenu.SelectedValue is MenutreeItem mt)
						{
							IsDragging = true;
							if (ClassificationFav is MenuGroupItem fav)
							{
								fav.IsEditing = true;
								// Counts the visible items in the dragged subtree: with 10 visible
								// and 3 already in group 1, both adding and removing are offered;
								// with 10 of 10, only removing is.
								var all = GetAllMenus(mt).Where(x => x.IsVisible);
								var allCount = all.Count();
								var favCount = all.Where(x => x.GroupIds.Contains(1)).Count();
								fav.CanAdd = favCount < allCount; 
								fav.CanRm = favCount > 0; 
							}
							// The handler is added before DoDragDrop so QueryContinue sees the
							// drag's key states and can reset the drag state when the button is
							// released.
							DragDrop.AddQueryContinueDragHandler(this, QueryContinue);
							DragDrop.DoDragDrop(this, mt.ToDataObject(), DragDropEffects.Move);
						}
					}
				}
			},
			AApp.Current.MsgBox);
		}
		public void QueryContinue(object sender, QueryContinueDragEventArgs e)
		{
			// Any key state other than the left button alone, such as a release or an added
			// modifier, ends tracking. The handler is removed so it is not called again, and the
			// reset runs after a 400 ms pause on a pool thread.
			if (e.KeyStates != DragDropKeyStates.LeftMouseButton)
			{
				DragDrop.RemoveQueryContinueDragHandler(this, QueryContinue);
				Task.Run(() =>
				{
					Thread.Sleep(400);
					OnFinishDragDrop();
				});
			}
		}
		private void OnFinishDragDrop()
		{
			// The reset comes from a pool thread, so it is marshalled back to the UI thread that
			// owns these fields and the group item.
			Dispatcher.Invoke(() => {
				IsDragging = false;
				DragStartLocation = InvalidLocation;
			});
		}
		private void OnItemMouseLbUp(object sender, MouseButtonEventArgs e)
		{
			IsDragging = false;
			DragStartLocation = InvalidLocation;
		}
		private void OnMouseLbUp(object sender, MouseButtonEventArgs e)
		{
			IsDragging = false;
			DragStartLocation = InvalidLocation;
		}
		/// <summary>
		/// Applies the change to every visible item in the subtree and records only the AbsIndex
		/// values whose membership actually changed. Only that list is saved, and then counts and
		/// the group view are refreshed.
		/// </summary>
		private void EditClassification(int id, MenutreeItem mti, bool isAdd = true)
        {
            var values = GetAllMenus(mti).Where(x => x.IsVisible);
			var memos = new List<string>();
			foreach (var item in values)
			{
				if (isAdd == true)
				{
					if (item.GroupIds.Contains(id) == false)
					{
						memos.Add(item.AbsIndex);
						item.GroupIds.Add(id);
					}
				}
				else
				{
					if (item.GroupIds.Contains(id) == true)
					{
						memos.Add(item.AbsIndex);
						item.GroupIds.Remove(id);
					}
				}
			}
			Platform.App.Current.DbUsage.SaveClassificationFav(memos, isAdd);
			RefreshGroupsCount();
			RefreshClassification();
		}
		private void OnAddClassificationEnter(object sender, DragEventArgs e)
        {
			if (MenutreeItem.FromDataObject(e.Data) == null)
			{
				return;
			}
			e.Effects = DragDropEffects.Copy;
			e.Handled = true;
		}
		private void OnAddClassificationLeave(object sender, DragEventArgs e)
		{
			e.Effects = DragDropEffects.Move;
			e.Handled = true;
		}
		private void OnAddClassificationDrop(object sender, DragEventArgs e)
		{
			// Only the drop target whose Tag is 1 takes part; other targets and data that is not a
			// menu item are ignored.
			var id = (int?)(sender as FrameworkElement).Tag;
			if (id != 1)
			{
				return;
			}
			MenutreeItem mt = MenutreeItem.FromDataObject(e.Data);
			if (mt == null)
			{
				return;
			}
			EditClassification(id.Value, mt);
			e.Handled = true;
		}
		private void OnRmClassificationEnter(object sender, DragEventArgs e)
        {
			if (MenutreeItem.FromDataObject(e.Data) == null)
			{
				return;
			}
			e.Effects = DragDropEffects.Move;
			e.Handled = true;
		}
		private void OnRmClassificationLeave(object sender, DragEventArgs e)
		{
			e.Effects = DragDropEffects.Move;
			e.Handled = true;
		}
		private void OnRmClassificationDrop(object sender, DragEventArgs e)
        {
			var id = (int?)(sender as FrameworkElement).Tag;
			if (id != 1)
			{
				return;
			}
			MenutreeItem mt = MenutreeItem.FromDataObject(e.Data);
			if (mt == null)
			{
				return;
			}
			EditClassification(id.Value, mt, false);
			e.Handled = true;
		}
		private void StartMemo(string memo)
		{
			// Items are not opened while a user group is being edited.
			if (MenutreeItem.IsEditingUserGroup)
			{
				return;
			}
			Platform.App.Current?.StartMemoHandler?.Invoke(memo);
		}
		private void OnMenuItemDbClicked(object sender, MouseButtonEventArgs e)
		{
			// Double clicks outside a TreeViewItem, such as on the scroll bar, are ignored.
			if ((e.OriginalSource as DependencyObject).FindSelfOrAncestorOfType<TreeViewItem>() == null)
			{
				return;
			}
			if (tvMenu.SelectedValue is MenutreeItem mti)
			{
				if (mti.IsTable)
				{
					StartMemo(mti.Memo);
				}
			}
		}
		private void OnMenuItemKeyUp(object sender, KeyEventArgs e)
        {
			// Handles only plain presses or Shift presses, so shortcuts with Alt, Ctrl or Windows
			// fall through.
			if ((Keyboard.Modifiers & (ModifierKeys.Alt | ModifierKeys.Control | ModifierKeys.Windows)) != 0)
			{
				return; //none of keys above be pressed
			}
			switch (e.Key)
			{
				case Key.Return:
					//expand
					var tvi = e.OriginalSource as TreeViewItem;
					var mti = tvMenu.SelectedValue as MenutreeItem;
					// Enter opens a table item. For anything else it toggles expansion, using the
					// source container if there is one and the model item if not.
					if (mti != null && mti.IsTable)
					{
						StartMemo(mti.Memo);
					} 
					else if (tvi != null)
					{
						tvi.IsExpanded = !tvi.IsExpanded;
					} 
					else if (mti != null)
					{
						mti.IsExpanded = !mti.IsExpanded;
					}
					break;
			}

		}
		private void OnMenuItemPreviewKeyDown(object sender, KeyEventArgs e)
        {
			if ((Keyboard.Modifiers & (ModifierKeys.Alt | ModifierKeys.Control | ModifierKeys.Windows)) != 0)
			{
				return; //none of keys above be pressed
			}
			switch (e.Key)
			{
				case Key.Tab:
					// Tab moves focus to the search box with no text; a letter is passed as its
					// key name ("A" to "Z") so typing in the tree starts a search.
					FocusSearchBoxHandler?.Invoke("", Keyboard.Modifiers == ModifierKeys.Shift);
					break;
				case >= Key.A and <= Key.Z:
					FocusSearchBoxHandler?.Invoke(e.Key.ToString(), Keyboard.Modifiers == ModifierKeys.Shift);
					break;
			}
		}
		private void OnGroupChanged(object sender, SelectionChangedEventArgs e)
		{
			if (sender is not ListBox listBox || listBox.SelectedIndex < 0)
			{
				return;
			}
			// Indexes Groups by the list box position, so the list must show the groups in the
			// same order as Groups.
			MenutreeBaseItem.CurClassificationId = Groups[listBox.SelectedIndex].Id;
			RefreshClassification();
		}
		private void RefreshClassification()
		{
			// Each item is asked to re-raise its group-dependent state, and then the tree is
			// rebound so filtered items appear or vanish.
			foreach (var mt in AllMenus)
			{
				mt.NotifyCurGroupChanged();
			}
			InvalidateItemsSource();
		}
		private SearchBox? searchBox;
		public SearchBox? SearchBox
		{
			get => searchBox;
			// Moves the TextChanged subscription from the old box to the new one, so a replaced
			// box no longer drives searches and a reassigned one is not hooked twice.
			set
			{
				if (searchBox != null)
				{
					searchBox.TextChanged -= OnSearchBoxTextChanged;
				}
				if (value != null)
				{
					value.TextChanged += OnSearchBoxTextChanged;
				}
				searchBox = value;
			}
		}
		public void OnSearchBoxTextChanged(object sender, TextChangedEventArgs e)
		{
			// While TextSetting is set the search text is treated as empty. Group counts update at
			// once; the tree refresh goes through SearchingTask.
			MenutreeBaseItem.CurSearchingText = SearchBox.TextSetting ? string.Empty : SearchBox.Text;
			RefreshGroupsCount();
			SearchingTask.Run();
		}
		private void SearchingText()
		{
			foreach (var mt in AllMenus)
			{
				mt.NotifySearchingTextChanged();
			}
			InvalidateItemsSource();
		}
		private void OnSearchingText()
		{
			// Runs the refresh on the dispatcher at Background priority, so it happens on the UI
			// thread after input and rendering work.
			Dispatcher.BeginInvoke(new Action(() => SearchingText()), DispatcherPriority.Background);
		}
		public bool IsEditingUserGroup => MenutreeItem.IsEditingUserGroup;
		public void TryStartEditMode(string group)
        {
			if (string.IsNullOrEmpty(group))
			{
				return;
			}
			TryResetMenus(group);
		}
		public void StopEditMode(bool reShowMenu = true)
        {
			// The dialog defaults to No. Whatever the answer, the user group is cleared, and the
			// tree is rebuilt outside edit mode only when reShowMenu is true.
			if (MessageBoxResult.Yes == MessageBox.Show("Bearbeitetes Menü zurückspeichern?", Platform.App.Current.AppTitle, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No))
			{
				SaveCurUserGroup(); 
			}
			MenutreeItem.CurUserGroup = string.Empty;
			if (reShowMenu == true)
			{
				DeinitMenus();
				InitMenus();
            }
        }
        private void SaveCurUserGroup()
		{
			if (IsEditingUserGroup == false)
			{
				return;
			}
			// Builds one SETMNU command per non-root item whose check state changed, ordered by
			// AbsIndex, with 1 for checked and 0 for unchecked. A final SAV998 command with the
			// group name follows, and the whole batch is executed in one call.
			var values = AllMenus.Where(x => x.IsCheckingChanged == true && x.IsRoot == false)
				.OrderBy(x => x.AbsIndex)
				.Select(x => "D SETMNU^QCC(\"" + EscapeMString(x.AbsIndex) + "\"," + (x.IsCheckedValue ? "1" : "0") + ")").ToList();
			values.Add("D SAV998^QCC(\"" + EscapeMString(MenutreeItem.CurUserGroup) + "\")");
			Platform.App.Current.DbUsage.Execute(values, false);
		}
		private static string EscapeMString(string value)
		{
			// Doubles each double quote so the value can sit inside a double-quoted literal in the
			// command text; null stays null.
			return value?.Replace("\"", "\"\"");
		}
		public ObservableCollection<MenutreeItem> MenuRoot { get; private set; }
		public ObservableCollection<MenuGroupItem> Groups { get; private set; }
		public bool HasGroups => Groups != null && Groups.Count > 0;
		public ObservableCollection<UciItem> Ucis => Platform.App.Current.Ucis;
		public event PropertyChangedEventHandler? PropertyChanged;
		protected void NotifyPropertyChanged(string name)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
		}
		public Menutree()
		{
			// The collections are created before InitializeComponent so bindings to this
			// DataContext find them; the menus themselves are loaded later through InitMenus.
			InitData();
			SearchingTask = new DelayTask(OnSearchingText, 500);
			this.DataContext = this;
			InitializeComponent();
			Loaded += OnLoaded;
			Unloaded += OnUnloaded;
		}
		private void InitData()
		{
			MenuRoot = new ObservableCollection<MenutreeItem>();
			AllMenus = new List<MenutreeItem>();
			Groups = new ObservableCollection<MenuGroupItem>();
		}
        private void InitMenus()
		{
			// The order matters: the tree must exist before it is flattened; AllMenus must be
			// filled before group ids are fetched; ids and groups must be loaded before counts;
			// and the control is enabled only at the end.
			GetMenutreeItems().ToList().ForEach(MenuRoot.Add);
			AllMenus.Reset(GetAllMenus(MenuRoot));
			MenutreeItem.ParseFolderCheckedOrg(MenuRoot);
			Platform.App.Current.DbUsage.FetchMenuGroups().ForEach(Groups.Add);
			FetchMenuGroupIds();
			RefreshGroupsCount();
			NotifyPropertyChanged(nameof(HasGroups));
			lbGroup.SelectedIndex = 0;
			InvalidateItemsSource();
			IsEnabled = true;
		}
        public void InvalidateItemsSource()
        {
			// Setting ItemsSource to null and back makes the TreeView regenerate its containers
			// from MenuRoot, so filtering and group changes take effect.
			tvMenu.ItemsSource = null;
			tvMenu.ItemsSource = MenuRoot;
		}
		public void InvalidateColors()
        {
			tvMenu.InvalidateColors();
			this.TryUpdateColorRescrFromDb();
		}
		private void DeinitMenus()
		{
			// Disables the control and empties all three collections before sending ENDMNU.
			IsEnabled = false;
			MenuRoot.Clear();
			AllMenus.Clear();
			Groups.Clear();
            Platform.App.Current.DbUsage.Execute("D ENDMNU^QCC", false);
        }
		private void ResetMenus(string? group)
		{
			DeinitMenus();
			// A null group keeps the current user group; TryStartEditMode passes a non-empty name,
			// which puts the rebuilt tree in edit mode.
			if (group != null)
			{
				MenutreeItem.CurUserGroup = group;
			}
			InitMenus();
		}
		public void TryInitMenus() {
			// These wrappers hand AApp.Current.MsgBox to Ex.Try alongside the work.
			Ex.Try(() => InitMenus(), AApp.Current.MsgBox);
		}
		public void TryDeinitMenus() {
			Ex.Try(() => DeinitMenus(), AApp.Current.MsgBox);
		}
		public void TryResetMenus(string group) {
			Ex.Try(() => ResetMenus(group), AApp.Current.MsgBox);
		}
		public void SelectMenu(string memo)
		{
			if (string.IsNullOrEmpty(memo))
			{
				return;
			}
			// The database selection is posted at Render priority and runs apart from the tree
			// selection below.
			Dispatcher.BeginInvoke(DispatcherPriority.Render, new Action(() => Platform.App.Current.DbUsage.QccSelectMemo(memo)));
			// Of several items with the same memo, the one with the smallest AbsIndex is chosen;
			// folders and items without an index are not selected.
			var mti = AllMenus.Where(x => memo.Equals(x.Memo)).OrderBy(x => x.AbsIndex).FirstOrDefault();
			if (mti != null)
			{
				if (string.IsNullOrEmpty(mti.AbsIndex) || mti.IsFolder)
				{
					return;
				}
				List<MenutreeItem> parents = new List<MenutreeItem>();
				// Collects the ancestors top-down: for root, A, B, item the list is [root, A, B],
				// so each level is expanded before its children.
				for (MenutreeItem item = mti; !item.IsRoot; item = item.Parent)
				{
					parents.Insert(0, item.Parent);
				}
				foreach (var parent in parents)
				{
					parent.IsExpanded = true;
				}
				foreach (var c in AllMenus.Where(c => c.IsSelected))
				{
					c.IsSelected = false;
				}
				mti.IsSelected = true;
				// If the item has no container yet, bringing each ancestor into view at least
				// scrolls toward it.
				var tvi = tvMenu.ItemContainerGenerator.ContainerFromItem<TreeViewItem>(mti);
				if (tvi != null)
				{
					tvi.BringIntoView();
				}
				else
				{
					foreach (var parent in parents)
					{
						tvi = tvMenu.ItemContainerGenerator.ContainerFromItem<TreeViewItem>(parent);
						if (tvi != null)
						{
							tvi.BringIntoView();
						}
					}
				}
			}
		}
        private ObservableCollection<MenutreeItem>? GetMenutreeItems(MenutreeItem? mti = null)
		{
			string item;
			if (mti == null)
			{
				// Called without a node, this builds the whole tree. In edit mode INI998 runs
				// first with the group name. INIMNU's result becomes the third field of a new root
				// item, and the recursion fills it.
				if (MenutreeItem.IsEditingUserGroup == true)
				{
					Platform.App.Current.DbUsage.Execute("D INI998^QCC(\"" + EscapeMString(MenutreeItem.CurUserGroup) + "\")", false);
				}
				var menutrees = new ObservableCollection<MenutreeItem>();
				item = Platform.App.Current.DbUsage.Execute("W $$INIMNU^QCC()", false);
				var mt = new MenutreeItem(new[] { "", null, item, null });
				GetMenutreeItems(mt);
				menutrees.Add(mt);
				return menutrees;
			}
			// BGTEST is set to the group name in edit mode and killed otherwise. GETMNU gets the
			// node's AbsIndex followed by a comma, or nothing for the root. Children without an
			// AbsIndex are dropped, and each folder child is filled recursively.
			var testValue = MenutreeItem.IsEditingUserGroup ? "S BGTEST=\"" + EscapeMString(MenutreeItem.CurUserGroup) + "\"" : "K BGTEST";
			item = Platform.App.Current.DbUsage.Execute(string.Concat(testValue, " W $$GETMNU^QCC(\"", string.IsNullOrEmpty(mti.AbsIndex) ? string.Empty : EscapeMString(mti.AbsIndex) + ",", "\")"), false);
			mti.Items.AddRange(MenutreeItem.ToList(item, mti).Where(x => !string.IsNullOrEmpty(x.AbsIndex)));
			foreach (var mti1 in mti.Items.Where(x => x.IsFolder)) //subfolder
			{
				GetMenutreeItems(mti1);
			}
			return null;
		}
		private IEnumerable<MenutreeItem> GetAllMenus(ObservableCollection<MenutreeItem> mtio, List<MenutreeItem>? all = null)
		{
			// Only the outer call returns a result. It walks the whole subtree, including the
			// start nodes, into one list and orders it by AbsIndex length from longest to
			// shortest; the inner recursive calls just append.
			if (all == null)
			{
				all = new List<MenutreeItem>();
				GetAllMenus(mtio, all);
				return all.OrderByDescending(x => x.AbsIndex.Length);
			}
			foreach (var item in mtio)
			{
				all.Add(item);
				GetAllMenus(item.Items, all);
			}

			return null;
		}
		private IEnumerable<MenutreeItem> GetAllMenus(MenutreeItem mti)
		{
			var collection = new ObservableCollection<MenutreeItem>();
			collection.Add(mti);
			return GetAllMenus(collection);
		}
        private void RefreshGroupsCount()
		{
            foreach (var mgi in Groups)
            {
                // A group's count covers table items in that group and, while a search is active,
                // only those matching the search text.
                mgi.Count = AllMenus.Where(x => x.IsTable && x.IsInClassification(mgi.Id) 
				&& (!MenutreeBaseItem.IsSearchingText || x.CanFindSearchingText)).Count();
            }
        }
        private void FetchMenuGroupIds()
        {
			var allMemos = AllMenus.Where(x => string.IsNullOrEmpty(x.AbsIndex) == false);
			if (allMemos.IsNullOrEmpty())
            {
				return;
            }
			// Fetches the ids for all distinct indexes in one call and appends them to each item's
			// GroupIds, so it relies on a freshly built AllMenus.
			var dicIds = Platform.App.Current.DbUsage.FetchMenuGroupIds(allMemos.Select(x => x.AbsIndex).Distinct().ToArray());
			foreach (var am in allMemos)
			{
				if (dicIds.ContainsKey(am.AbsIndex))
				{
					dicIds[am.AbsIndex].ForEach(am.GroupIds.Add);
				}
			}
		}
		private ScrollViewer? GetScrollViewer()
		{
			// Returns null unless the TreeView template's first visual child is a Border holding a
			// ScrollViewer.
			var border = VisualTreeHelper.GetChild(tvMenu, 0) as Border;
			ScrollViewer? scrollViewer = null;
			if (border != null)
			{
				scrollViewer = border.Child as ScrollViewer;
			}
			return scrollViewer;
		}
		private void FocusCurSelectedItem()
		{
			var mti = tvMenu.SelectedValue as MenutreeItem;
			if (mti == null)
			{
				if (MenuRoot.Count < 1)
				{
					return;
				}
				// With nothing selected, focus goes to the first root item if one exists.
				mti = MenuRoot[0];
			}
			var tvi = tvMenu.ItemContainerGenerator.ContainerFromItem<TreeViewItem>(mti);
			if (tvi != null)
			{
				tvi.Focus();
			}
		}
		/// <summary>
		/// This hides the base Focus with new, so calls through a Grid or UIElement reference still
		/// reach the base method; here focus is deferred to Render priority and given to the tree.
		/// </summary>
		public new void Focus()
		{
			Dispatcher.BeginInvoke(DispatcherPriority.Render, new Action(() => tvMenu.Focus()));
		}
		private void OnKbKeyDown(object sender, KeyEventArgs e)
		{
			hasKbKeyDown = true;
		}
		private void OnKbKeyUp(object sender, KeyEventArgs e)
		{
			// A key up with no key down seen here is marked handled, for example when the key was
			// pressed before focus moved into this control.
			if (!hasKbKeyDown)
			{
				e.Handled = true;
			}
			hasKbKeyDown = false;
		}
		private void OnLoadedUciMenu(object sender, RoutedEventArgs e)
		{
			if (sender is not System.Windows.Controls.ContextMenu menu)
			{
				return;
			}
			foreach (var item in menu.Items)
			{
				var menuItem = menu.ItemContainerGenerator.ContainerFromItem<MenuItem>(item);
				if (menuItem != null)
				{
					// Removing before adding keeps one Click handler per item even if the menu is
					// loaded more than once.
					menuItem.Click -= OnSelectedUci;
					menuItem.Click += OnSelectedUci;
				}
			}
		}
		private void OnOpenedUciMenu(object sender, RoutedEventArgs e)
		{
			tbUciMenu.IsChecked = true;
			if (sender is not System.Windows.Controls.ContextMenu menu)
			{
				return;
			}
			foreach (var item in menu.Items)
			{
				var menuItem = menu.ItemContainerGenerator.ContainerFromItem<MenuItem>(item);
				var uci = item as UciItem;
				if (menuItem != null && uci != null)
				{
					// The item at the position of the current UCI index gets a 10 by 10 black dot
					// as a marker; all others lose their icon.
					if (Ucis.IndexOf(uci) == Platform.App.Current.CurrentUciIndex.Value)
					{
						menuItem.Icon = new Ellipse { Width = 10, Height = 10, Fill = new SolidColorBrush(Colors.Black) };
					}
					else
					{
						menuItem.Icon = null;
					}
				}
			}
		}
		private void OnClosedUciMenu(object sender, RoutedEventArgs e)
		{
			tbUciMenu.IsChecked = false;
		}
		private void OnSelectedUci(object sender, RoutedEventArgs e)
		{
			Ex.Try(() =>
			{
				if (sender is not MenuItem menuItem)
				{
					return;
				}
				if (menuItem.DataContext is not UciItem uci)
				{
					return;
				}
				// The menu is closed before ChangeUci runs.
				if (tbUciMenu.ContextMenu != null)
				{
					tbUciMenu.ContextMenu.IsOpen = false;
				}
				Platform.App.Current.ChangeUci(uci);
			},
			AApp.Current.MsgBox);
		}
		private void OnTrySelectUci(object sender, RoutedEventArgs e)
		{
			var element = sender as FrameworkElement;
			if (element.ContextMenu != null)
			{
				// Opens the element's context menu anchored to the element itself.
				element.ContextMenu.PlacementTarget = element;
				element.ContextMenu.IsOpen = true;
			}
		}
		private void SetCurrentUci(UciItem? uci = null)
		{
			if (uci == null)
			{
				uci = Platform.App.Current.CurrentUci;
			}
			// With no UCI, either passed or current, the token is hidden and the name cleared.
			if (uci == null)
			{
				tbToken.Visibility = Visibility.Collapsed;
				tbCurrentUci.Text = string.Empty;
				return;
			}
			tbToken.Visibility = Visibility.Visible;
			tbCurrentUci.Text = uci.Uci;
		}
		private void OnLoaded(object sender, RoutedEventArgs e)
		{
			// These subscriptions are undone in OnUnloaded. The two direct calls apply the current
			// UCI and online state at once, without waiting for a change event.
			Platform.App.Current.CurrentUciIndex.Changed += OnCurrentUciChanged;
			SetCurrentUci();
			Platform.App.Current.IsUserOnline.Changed += OnIsUserOnlineChanged;
			Platform.App.Current.Ucis.CollectionChanged += OnUcisChanged;
			OnIsUserOnlineChanged();
		}
		private void OnUnloaded(object sender, RoutedEventArgs e)
		{
			Platform.App.Current.CurrentUciIndex.Changed -= OnCurrentUciChanged;
			Platform.App.Current.IsUserOnline.Changed -= OnIsUserOnlineChanged;
			Platform.App.Current.Ucis.CollectionChanged -= OnUcisChanged;
		}
		private void OnCurrentUciChanged()
		{
			SetCurrentUci();
		}
		private void OnIsUserOnlineChanged()
		{
			SearchBox.Text = string.Empty;
			// Search and the UCI toggle are enabled only while the user is online and at least one
			// UCI exists; the search text is cleared on every change.
			SearchBox.IsEnabled = tbUciMenu.IsEnabled = Platform.App.Current.IsUserOnline.Value && Platform.App.Current.Ucis.Count > 0;
		}
		private void OnUcisChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			OnIsUserOnlineChanged();
		}
    }
}
