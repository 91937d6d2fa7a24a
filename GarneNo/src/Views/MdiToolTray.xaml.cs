/*
 * Hosts the tool menu and tool bar for MDI windows identified by Dn strings, fetching each Dn's
 * key list from DbUsage once and caching it in AllFKeys. Only the first Dn ever added builds the
 * visible tray content. Clicks from the menu, tool bar and context menu all go through OnCmd,
 * which posts the item's Tag as a WM_COMMAND to the parent of Hwnd. The context menu is rebuilt on
 * each OpenCm from a Dn's keys plus fixed submenus chosen by bit flags, and enabled or checked
 * states are refreshed right before it opens. MatchWidth and MatchHeight defer native resizing of
 * Hwnd to application idle time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using RalvaZo.Models;
using RalvaZo.Models.Data;
using GarneNo.Models.Data;
using GarneNo.Models.Items;
using GarneNo.Models.Platform;
using GarneNo.Models.Utils;

namespace GarneNo.Views {
using FormColors = ColorUtil;
public partial class MdiToolTray {
    /// <summary>
    /// Decides the enabled state of the fixed context-menu keys and receives the Data pointer
    /// together with the key.
    /// </summary>
    public delegate bool CheckFKeyHandler(IntPtr data, MdiFKeyItem fKey);
    public readonly MdiToolMenu ToolMenu;
    public readonly MdiToolBar ToolBar;
    public string CurrentDn {
        get { return currentDn; }
        // Setting this also registers the Dn, so its keys are fetched the first time it is seen.
        set { AddDn(currentDn = value); }
    }
    string currentDn;
    bool isMatchingHeight;
    readonly Dictionary<string, List<MdiFKeyItem>> AllFKeys = new Dictionary<string, List<MdiFKeyItem>>();
    public List<MdiFKeyItem> CurrentFKeys {
        get {
            // Returns null for a Dn that has not been added yet.
            if (!AllFKeys.ContainsKey(CurrentDn)) return null;
            return AllFKeys[CurrentDn];
        }
    }
    /// <summary>
    /// While this is zero, MatchWidth and MatchHeight do nothing.
    /// </summary>
    public IntPtr Hwnd = IntPtr.Zero;
    public MutableValue<Brush> ToolTrayBg { get; } = new MutableValue<Brush>(Brushes.Transparent);
    /// <summary>
    /// Nonzero while a width-match callback is queued; later calls only replace the target.
    /// </summary>
    IntPtr HwndMatchWidth = IntPtr.Zero;
    public MdiToolTray() {
        DataContext = this;
        ToolMenu = new MdiToolMenu(OnCmd);
        ToolBar = new MdiToolBar(OnCmd);
        InitializeComponent();
        var colors = new FormColors();
        ColorExt.TryUpdateColorRescrFromDb(this);
        // The tray background is derived from the theme brush with factor 0.96 and stays
        // Transparent if that resource is not a SolidColorBrush.
        if (Resources["colorToolBarTrayBg"] is SolidColorBrush br)
            ToolTrayBg.Value = colors.BrushGear(br, 0.96);
        SizeChanged += OnSizeChanged;
    }

    void OnSizeChanged(object sender, RoutedEventArgs e) { MatchHeight(); }

    public int MinWidthPix => ScreenUtil.ToPix(new Point(0, MinWidth)).Y;
    public int HeightPix => ScreenUtil.ToPix(new Point(0, Height)).Y;

    /// <summary>
    /// Several calls before idle time are merged: only the last hWnd passed is measured, and the
    /// target is cleared before resizing so that the next call queues a new callback. SWP_NOMOVE
    /// and SWP_NOZORDER make only the size change.
    /// </summary>
    public void MatchWidth(IntPtr hWnd) {
        if (IntPtr.Zero.Equals(hWnd) || IntPtr.Zero.Equals(Hwnd)) return;
        if (!HwndMatchWidth.Equals(IntPtr.Zero)) {
            HwndMatchWidth = hWnd; return;
        }
        HwndMatchWidth = hWnd;
        Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new Action(() => {
            var i = Mfc.GetWindowRect(HwndMatchWidth).Width; HwndMatchWidth = IntPtr.Zero;
            var r = Mfc.GetWindowRect(Hwnd);
            if (i == r.Width) return;
            Mfc.SetWindowPos(Hwnd, IntPtr.Zero, 0, 0, i, r.Height, Mfc.SWP_NOZORDER | Mfc.SWP_NOMOVE);
        }));
    }

    /// <summary>
    /// The flag merges bursts of size changes into one idle callback, and it is reset at the start
    /// of the callback so a later change can queue again.
    /// </summary>
    public void MatchHeight() {
        if (isMatchingHeight) return;
        isMatchingHeight = true;
        Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new Action(() => {
            isMatchingHeight = false;
            if (IntPtr.Zero.Equals(Hwnd)) return;
            var r = Mfc.GetWindowRect(Hwnd);
            var h = HeightPix;
            if (h == r.Height) return;
            Mfc.SetWindowPos(Hwnd, IntPtr.Zero, 0, 0, r.Width, h, Mfc.SWP_NOZORDER | Mfc.SWP_NOMOVE);
        }));
    }
    
    /// <summary>
    /// Stacks the menu, a 1-pixel gray separator (only if both the menu and the tool bar are shown)
    /// and the tool bar, and sets Height to their sum. Example: a 20-high menu and a 26-high bar
    /// give 20 + 1 + 26 = 47. MinWidth is changed only when the three buttons are visible.
    /// </summary>
    void InitMainFKeys(KeyValuePair<string, List<MdiFKeyItem>> fKeys) {
        var are3ButtonsInvisible = App.Current.DbUsage.Are3ButtonsInvisible(fKeys.Key);
        ToolMenu.ParseMenus(fKeys.Value);
        ToolBar.ParseBarItems(fKeys.Value, are3ButtonsInvisible);
        var y = 0.0;
        if (ToolMenu.FKeyMenus.Count > 0) {
            Children.Add(ToolMenu);
            y += ToolMenu.Height;
        }
        if (ToolMenu.FKeyMenus.Count > 0 && ToolBar.HasItems) {
            Children.Add(new Separator {
                Margin = new Thickness(0, 0, 0, 0),
                Height = 1,
                Background = new SolidColorBrush(Colors.Gray)
            });
            y += 1;
        }
        if (ToolBar.HasItems) {
            Children.Add(ToolBar);
            y += ToolBar.Height;
            if (ToolBar.Are3ButtonsVisible.Value) {
                MinWidth = 271;
                if (ToolBar.MdiFKeys.Count > 0) MinWidth = 271 + 16;
            }
        }
        Height = y;
    }

    /// <summary>
    /// Duplicate Dns are ignored, and later Dns are only cached for context menus and state checks.
    /// </summary>
    public void AddDn(string dn) {
        if (AllFKeys.ContainsKey(dn)) return;
        var fKeys = App.Current.DbUsage.FetchMdiFKeys(dn).Select(x => new MdiFKeyItem(x)).ToList();
        AllFKeys.Add(dn, fKeys);
        if (AllFKeys.Count == 1) InitMainFKeys(AllFKeys.First());
    }
    
    public List<MdiFKeyItem> GetFKeys(string dn) {
        // An unknown dn throws KeyNotFoundException from the dictionary indexer.
        return AllFKeys[dn];
    }

    void OnCmd(object sender, RoutedEventArgs e) {
        Ex.Try(() => {
            if (!(sender is FrameworkElement fe)) return;
            // Group headers carry Tag -2 and send no command; any other tag becomes the wParam of
            // the posted message.
            var tag = Convert.ToInt32(fe.Tag);
            if (tag == -2) return;
            Mfc.PostMessage(Mfc.GetParent(Hwnd), Mfc.WM_COMMAND, new IntPtr(tag), IntPtr.Zero);
        });
    }

    /// <summary>
    /// Fetches drop-down infos for the distinct group ids except -2 for the current user and drops
    /// those with ImageId -2. It keeps keys that have a name desc and either an Id below 40 or a
    /// group with a drop-down.
    /// </summary>
    List<FrameworkElement> ParseCmMenuItems(List<MdiFKeyItem> fKeys) {
        var dropDownInfos = App.Current.DbUsage.FetchMdiGroupDropDownBtInfos(fKeys.Select(x => x.GroupId).Distinct().Where(x => x != -2).ToArray(), App.Current.CurrentUci.Key).Where(x => x.ImageId != -2);
        var matchedFKeys = fKeys.Where(x => x.HasNameDesc && (x.Id < 40 || dropDownInfos.FirstOrDefault(y => y.GroupId == x.GroupId) != null)).ToList();
        var menus = new Dictionary<int, MenuItem>();
        var mFEs = new List<FrameworkElement>();
        var c = matchedFKeys.Where(x => x.Id >= 8 && x.Id <= 40).ToList();
        var idxs = c?.Count > 0 ? c[0].Id : -1;
        for (var i = 0; i < matchedFKeys.Count; i++) {
            MenuItem dropDownMI;
            var dropDownInfo = dropDownInfos.FirstOrDefault(x => x.GroupId == matchedFKeys[i].GroupId);
            if (dropDownInfo != null) {
                // Each group with a drop-down gets one shared MenuItem, which is placed in the
                // top-level list where the group first appears.
                if (menus.Keys.Contains(matchedFKeys[i].GroupId)) dropDownMI = menus[matchedFKeys[i].GroupId];
                else {
                    dropDownMI = new MenuItem {
                        Header = dropDownInfo.Name,
                        Icon = dropDownInfo.ImageId == -2 ? null : ImageData.GetImage(dropDownInfo.ImageId - 1)
                    };
                    menus.Add(matchedFKeys[i].GroupId, dropDownMI);
                    mFEs.Add(dropDownMI);
                }
            } else dropDownMI = null;
            if (i > 0) {
                var f = matchedFKeys[i];
                // Uses the same separator rule as MdiToolMenuItem.ParseMenuItems, but compares Ids
                // instead of OrderIds and skips empty keys.
                if (f.Id == idxs || fKeys.FirstOrDefault(x => x.Id > matchedFKeys[i - 1].Id && x.Id <= matchedFKeys[i].Id 
                    && !x.IsEmpty && (!x.HasNameDesc || x.NeedSeparator)) != null) {
                    // An empty drop-down puts the separator in the top-level list instead, so a
                    // submenu never starts with a separator.
                    if (dropDownMI == null || dropDownMI.Items.Count < 1) mFEs.Add(new Separator());
                    else dropDownMI.Items.Add(new Separator());
                }
            }
            if (dropDownMI == null) mFEs.Add(new MdiToolMenuItem(matchedFKeys[i], OnCmd));
            else {
                var mi = new MdiToolMenuItem(matchedFKeys[i], OnCmd);
                dropDownMI.Items.Add(mi);
            }
        }
        return mFEs;
    }

    /// <summary>
    /// Built once and cached; its keys are added to CmSpecialFKeys only on that first build, so
    /// CheckCmSpecialFKeys can update them.
    /// </summary>
    public MdiFKeyItem NewFKeyScroll() {
        if (fKeyScroll != null) return fKeyScroll;
        var c = MdiFKeyItem.NewFKeyEmpty("_Tabelle");
        var fKey = new MdiFKeyItem("Spaltenbreiten zurückholen", String.Empty, 0x8101, -2);
        c.MenuItems.Add(new MdiToolMenuItem(fKey, OnCmd));
        CmSpecialFKeys.Add(fKey);
        fKey = new MdiFKeyItem("Automatisch anpassen", String.Empty, 0x8103, -2);
        c.MenuItems.Add(new MdiToolMenuItem(fKey, OnCmd));
        CmSpecialFKeys.Add(fKey);
        c.MenuItems.Add(new Separator());
        fKey = new MdiFKeyItem("Als Grafik kopieren", "Kopiert die aktuellen Tabellendaten in die Zwischenablage.\nTabellendaten kopieren", 0x800B, -2);
        c.MenuItems.Add(new MdiToolMenuItem(fKey, OnCmd));
        CmSpecialFKeys.Add(fKey);
        c.MenuItems.Add(new Separator());
        fKey = new MdiFKeyItem("Drucken", "Druckt die aktuellen Dialogdaten.\nDialogdaten drucken", 0x800A, -2);
        c.MenuItems.Add(new MdiToolMenuItem(fKey, OnCmd));
        CmSpecialFKeys.Add(fKey);
        return fKeyScroll = c;
    }

    /// <summary>
    /// Cached like NewFKeyScroll, and its keys are likewise registered once in CmSpecialFKeys.
    /// </summary>
    public MdiFKeyItem NewFKeyDiagramm() {
        if (fKeyDiagramm != null) return fKeyDiagramm;
        var c = MdiFKeyItem.NewFKeyEmpty("Diagramm");
        var fKey = new MdiFKeyItem("Als Grafik kopieren", "Kopiert die Markierung und überträgt sie in die Zwischenablage.\nKopieren", 0xE122, 0);
        c.MenuItems.Add(new MdiToolMenuItem(fKey, OnCmd));
        CmSpecialFKeys.Add(fKey);
        c.MenuItems.Add(new Separator());
        fKey = new MdiFKeyItem("Drucken", "Druckt die aktuellen Dialogdaten.\nDialogdaten drucken", 0x800A, 0);
        c.MenuItems.Add(new MdiToolMenuItem(fKey, OnCmd));
        CmSpecialFKeys.Add(fKey);
        return fKeyDiagramm = c;
    }

    /// <summary>
    /// Cached like NewFKeyScroll, with a gesture text on each entry.
    /// </summary>
    public MdiFKeyItem NewFKeyEdit() {
        if (fKeyEdit != null) return fKeyEdit;
        var c = MdiFKeyItem.NewFKeyEmpty("Textfeld");
        var fKey = new MdiFKeyItem("_Rückgängig", "Macht die letzte Aktion rückgängig.\nRückgängig", 0xE12B, 0, "Strg+Z");
        c.MenuItems.Add(new MdiToolMenuItem(fKey, OnCmd));
        CmSpecialFKeys.Add(fKey);
        c.MenuItems.Add(new Separator());
        fKey = new MdiFKeyItem("_Ausschneiden", "Entfernt die Markierung und überträgt sie in die Zwischenablage.\nAusschneiden", 0xE123, 0, "Strg+X");
        c.MenuItems.Add(new MdiToolMenuItem(fKey, OnCmd));
        CmSpecialFKeys.Add(fKey);
        fKey = new MdiFKeyItem("_Kopieren", "Kopiert die Markierung und überträgt sie in die Zwischenablage.\nKopieren", 0xE122, 0, "Strg+C");
        c.MenuItems.Add(new MdiToolMenuItem(fKey, OnCmd));
        CmSpecialFKeys.Add(fKey);
        fKey = new MdiFKeyItem("E_infügen", "Fügt den Inhalt der Zwischenablage ein.\nEinfügen", 0xE125, 0, "Strg+V");
        c.MenuItems.Add(new MdiToolMenuItem(fKey, OnCmd));
        CmSpecialFKeys.Add(fKey);
        fKey = new MdiFKeyItem("Löschen", "Löscht die Markierung.\nLöschen", 0xE120, 0, "Entf");
        c.MenuItems.Add(new MdiToolMenuItem(fKey, OnCmd));
        CmSpecialFKeys.Add(fKey);
        c.MenuItems.Add(new Separator());
        fKey = new MdiFKeyItem("Alles markieren", "Markiert den gesamten Text.\nAlles markieren", 0xE12A, 0, "Strg+A");
        c.MenuItems.Add(new MdiToolMenuItem(fKey, OnCmd));
        CmSpecialFKeys.Add(fKey);
        return fKeyEdit = c;
    }

    /// <summary>
    /// ctxts is a combination of the cMdiContextMenuHas flags; for example, 5 adds the table and
    /// text-field submenus. With no flags and no Dn items, the menu is closed instead of opened.
    /// States are refreshed before ItemsSource is set and the menu is opened.
    /// </summary>
    public void OpenCm(string dn, int ctxts) {
        var mFEsFKeys = ParseCmMenuItems(AllFKeys[dn]);
        if (ctxts == 0 && mFEsFKeys.Count < 1) {
            ContextMenu.IsOpen = false; return;
        }
        // The separator goes in only when Dn items and fixed submenus both appear.
        if (mFEsFKeys.Count > 0 && ctxts != 0) mFEsFKeys.Add(new Separator());
        if ((cMdiContextMenuHasScroll & ctxts) != 0) mFEsFKeys.Add(new MdiToolMenuItem(NewFKeyScroll(), OnCmd));
        if ((cMdiContextMenuHasDiagramm & ctxts) != 0) mFEsFKeys.Add(new MdiToolMenuItem(NewFKeyDiagramm(), OnCmd));
        if ((cMdiContextMenuHasEdit & ctxts) != 0) mFEsFKeys.Add(new MdiToolMenuItem(NewFKeyEdit(), OnCmd));
        CheckFKeys(dn);
        CheckCmSpecialFKeys();
        cmMdi.ItemsSource = mFEsFKeys;
        ContextMenu.IsOpen = true;
    }

    /// <summary>
    /// Maps each info to an index in fKeys by its type: 'F' gives Id - 5 and 'X' gives Id + 7, so
    /// an 'F' info with Id 6 updates fKeys[1]. Infos of other types get j = 0 and are skipped, as
    /// are indexes at or beyond Count.
    /// </summary>
    void CheckFKeys(List<MdiFKeyItem> fKeys) {
        if (fKeys.Count < 1) return;
        var fKeyInfos = App.Current.DbUsage.FetchMdiFKeyInfos();
        if (fKeyInfos.Count < 1) return;
        foreach (var fKeyInfo in fKeyInfos) {
            int i, j;
            switch (fKeyInfo.Type) {
            case 'F':
                i = fKeyInfo.Id - 5;
                j = fKeyInfo.Id + 0x801B;
                break;
            case 'X':
                i = fKeyInfo.Id + 7;
                j = fKeyInfo.Id + 0x80D4;
                break;
            default:
                i = fKeyInfo.Id + 39;
                j = 0;
                break;
            }
            if (j != 0 && fKeys.Count > i) {
                fKeys[i].IsEnabled = fKeyInfo.IsEnabled;
                fKeys[i].IsChecked = fKeyInfo.IsChecked;
            }
        }
    }

    public void CheckFKeys(string dn) { CheckFKeys(AllFKeys[dn]); }
    
    void CheckCmSpecialFKeys() {
        // Without a callback, the fixed keys keep their current states.
        if (CheckFKey == null) return;
        foreach (var f in CmSpecialFKeys)
            f.IsEnabled = CheckFKey(Data, f);
    }
    /// <summary>
    /// Collects the fixed keys created by the three NewFKey builders.
    /// </summary>
    readonly List<MdiFKeyItem> CmSpecialFKeys = new List<MdiFKeyItem>();
    MdiFKeyItem fKeyScroll, fKeyDiagramm, fKeyEdit;
    public IntPtr Data;
    public CheckFKeyHandler CheckFKey;
    /// <summary>
    /// These bit flags can be combined in the ctxts argument of OpenCm.
    /// </summary>
    public const int cMdiContextMenuHasScroll = 0x1;
    public const int cMdiContextMenuHasDiagramm = 0x2;
    public const int cMdiContextMenuHasEdit = 0x4;
}}
