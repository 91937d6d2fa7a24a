/*
 * A node of a checkable menu tree built from '§'-separated records, with four fields per item.
 * Checking a node pushes the value to all descendants, recomputes folders from their children as
 * true, false or null, and then walks up through the parents; changed nodes are drawn in orange.
 * Visibility, expansion and the image index depend on the static CurUserGroup, which all nodes
 * share, and on the current classification and search text. Nodes can be dragged as a DataObject
 * under DataObjectName.
 */
using RalvaZo.Models.Data;
using RalvaZo.Models.Items;
using GarneNo.Views.Controls;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace GarneNo.Models.Items
{
  public class MenutreeItem : MenutreeBaseItem, ITreeViewItem
  {
    public MenutreeItem Parent { get; set; }
    public static event Action EditingUserGroupChanged;
    static string curUserGroup;
    public static string CurUserGroup { get => curUserGroup; set { curUserGroup = value; EditingUserGroupChanged?.Invoke(); } }
    public static bool IsEditingUserGroup => !string.IsNullOrEmpty(CurUserGroup);
    private void NotifyVisibleChanged() { NotifyPropertyChanged(nameof(IsVisible)); NotifyPropertyChanged(nameof(VisibleItemsCount)); }
    public void NotifyCurGroupChanged() => NotifyVisibleChanged();
    public void NotifySearchingTextChanged() {
      NotifyVisibleChanged();
      NotifyPropertyChanged(nameof(IsExpanded));
    }
    /// <summary>
    /// The node's own image number applies only when it is set and no user group is being edited.
    /// Otherwise tables use 6, open folders 5 and closed folders 4.
    /// </summary>
    public IntIndex Ii => (IntIndex)(IimageNumber >= 0 && !IsEditingUserGroup ? (int)IimageNumber : IsTable ? 6 : IsExpanded ? 5 : 4);
    public bool IsCheckedValue => isChecked.Value != false;
    /// <summary>
    /// Recurses into the children before setting the folder, so a parent's state is derived from
    /// subfolders that are already derived.
    /// </summary>
    public static void ParseFolderCheckedOrg(ObservableCollection<MenutreeItem> mil) {
      foreach(var item in mil) {
        ParseFolderCheckedOrg(item.Items);
        if (item.IsFolder) {
          item.isChecked.Apply(item.IsFolderChecked);  // 子項目のチェック状態から親フォルダのチェック状態を推定
        }
      }
    }
    bool? IsFolderChecked {
      // フォルダのチェック状態を子項目のチェック状態から求める
      get {
        if (IsTable) {
          return null;
        }
        // All returns true on an empty list, so a folder without children counts as checked.
        if (Items.All(x => x.IsChecked == true)) {
          return true;
        }
        if (Items.All(x => x.IsChecked == false)) {
          return false;
        }
        return null;  // 不確定
      }
    }
    void checkingFolder() {
      if (IsTable) {
        return;
      }
      isChecked.Value = IsFolderChecked;
      IsCheckingChanged = true;
    }
    void checkingParent() {
      if (Parent == null) {
        return;
      }
      Parent.checkingFolder();
      Parent.checkingParent();
    }
    bool? checkChildren {
      set {
        if (Items.Count < 1) {
          return;
        }
        foreach (var item in Items) {
          item.isChecked.Value = value;
          item.IsCheckingChanged = true;
          item.checkChildren = value;
        }
      }
    }
    public bool? IsChecked {
      get => isChecked.Value;
      set {
        // Null is treated as false. Children are set and flagged first, so that a folder's derived
        // state and its changed flag see the new child values; ancestors are updated last.
        var checkedV = value ?? false;
        checkChildren = checkedV;  // 配下全て
        isChecked.Value = IsFolder ? IsFolderChecked : checkedV;
        IsCheckingChanged = true;
        checkingParent();
      }
    }
    private readonly MutableValue<bool?> isChecked;
    private readonly SharedEventValue<bool> isCheckedChanged = new SharedEventValue<bool>(false);
    public bool IsCheckingChanged {
      get => isCheckedChanged.Value;
      // The assigned value is ignored and the flag is recomputed. Outside user group editing, it
      // is cleared first. Tables and nodes with a determined state use isChecked.IsValueChanged;
      // an undetermined folder is flagged when any of its children is.
      private set {
        if (!IsEditingUserGroup) {  // アイテム選択で解除された時の色
          isCheckedChanged.Value = false;
        }
        if (IsTable || isChecked.Value.HasValue) {
          isCheckedChanged.Value = isChecked.IsValueChanged;
          return;
        }
        isCheckedChanged.Value = Items.Any(x => x.IsCheckingChanged);
      }
    }
    static readonly SolidColorBrush FgBrushChanged = new SolidColorBrush(Colors.Orange);
    static readonly SolidColorBrush FgBrushNormal = new SolidColorBrush(Colors.Black);
    public SolidColorBrush Fg => IsCheckingChanged ? FgBrushChanged : FgBrushNormal;
    public FontWeight Fw => IsRoot || IsEditingUserGroup && IsCheckedValue ? FontWeights.Bold : FontWeights.Normal;  // ユーザグループ編集時は太字にして判りやすく
    public int VisibleItemsCount => Items.Where(x => x.IsVisible).Count();  // フォルダの分類カウント用の件数取得
    public bool IsVisible {
      get {
        if (IsTable) {
          // Tables are filtered by classification and search text. Folders are visible only when
          // at least one child is visible, checked recursively down the tree.
          return IsInClassification(CurClassificationId) && (!IsSearchingText || CanFindSearchingText);
        }
        return VisibleItemsCount > 0;
      }
    }
    bool? isSelected;
    public bool IsSelected {
      get {
        if (!isSelected.HasValue) {
          return IsRoot;  // 未設定時はルートのみ選択状態にする
        }
        return isSelected.Value;
      }
      set {
        if (isSelected != value) {
          isSelected = value;
          NotifyPropertyChanged();
        }
      }
    }
    bool? isExpanded;
    public bool IsExpanded {
      get {
        if (isExpanded.HasValue) {
          return isExpanded.Value;
        }
        // Until set explicitly, a node is open while a user group is being edited, while searching
        // for more than one character, or when it is the root.
        return IsEditingUserGroup || (IsSearchingText && CurSearchingText.Length > 1) || IsRoot;  // ユーザグループ編集時は全て開く
      }
      set {
        isExpanded = value;
        NotifyPropertyChanged();
        if (IsFolder) {
          // Folder images differ between open and closed, so Ii is refreshed as well.
          NotifyPropertyChanged(nameof(Ii));
        }
      }
    }
    public const string DataObjectName = "MemoItem";
    public ObservableCollection<MenutreeItem> Items { get; private set; }
    IEnumerable<ITreeViewItem> ITreeViewItem.Items => Items.Select(x => x);  // プロパティ名だけ共有で型は別 ITreeViewItemの点に注意
    ITreeViewItem ITreeViewItem.Parent => Parent;  // プロパティ名だけ共有で型は別 ITreeViewItemの点に注意

    public MenutreeItem(string[] sa, MenutreeItem parent = null) : base(sa, parent?.AbsIndex, parent == null) {
      Items = new ObservableCollection<MenutreeItem>();
      Parent = parent;
      isChecked = new MutableValue<bool?>(IsCheckedOrg);
      isChecked.PropertyChanged += (sender, e) => { NotifyPropertyChanged(nameof(IsChecked)); NotifyPropertyChanged(nameof(Fw)); };
      isCheckedChanged.Changed += () => { NotifyPropertyChanged(nameof(Fg)); };
    }

    public static List<MenutreeItem> ToList(string s, MenutreeItem parent) {
      var mi = new List<MenutreeItem>();
      var sa = s.Split('§');
      // Leftover fields that do not make a full group of four are ignored, so 9 fields make 2
      // items.
      for (int i = 0, length = sa.Length / 4; i < length; i++) {
        mi.Add(new MenutreeItem(sa.ToList().GetRange(i * 4, 4).ToArray(), parent));
      }
      return mi;
    }
    public IDataObject ToDataObject() {
      return new DataObject(DataObjectName, this);
    }
    public static MenutreeItem FromDataObject(IDataObject data) {
      // Returns null when the data carries no item under DataObjectName.
      if (data.GetDataPresent(DataObjectName)) {
        return data.GetData(DataObjectName) as MenutreeItem;
      }
      return null;
    }
  }
}
