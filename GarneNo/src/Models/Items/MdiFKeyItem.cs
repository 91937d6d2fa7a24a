/*
 * Wraps an MdiFKey as a bindable toolbar or menu item. It derives the image index, command id,
 * shortcut, captions and background from the base key, from its own optional overrides for command
 * id, tooltip and gesture, and from optional drop-down info, which replaces the name, tooltip and
 * image when present. A value of -2 marks an unset id throughout. Static factories build
 * drop-down, separator and empty items.
 */
using RalvaZo.Models.Data;
using RalvaZo.Models.Diagnostics;
using RalvaZo.Models.Items;
using GarneNo.Models.Platform;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace GarneNo.Models.Items
{
  public class MdiFKeyItem : MdiFKey
  {
    /// <summary>
    /// With the 48-pixel image this gives an item of 83 by 48.
    /// </summary>
    public static int Width => ImagePixelWidthOrHeight + 35;
    public static int Height => ImagePixelWidthOrHeight;
    public bool HasToolTip => !string.IsNullOrEmpty(ToolTip);
    public IntIndex GroupIi => (IntIndex)(GroupImageId == -2 ? -2 : GroupImageId - 1);
    public IntIndex Ii { get {
        // A drop-down's own image takes precedence unless it is -2. The id is then made
        // zero-based, so 5 becomes 4, while -2 stays -2.
        var id = IsDropDownBt && dropDownBtInfo.ImageId != -2 ? dropDownBtInfo.ImageId : ImageId;
        return (IntIndex)(id == -2 ? id : id - 1);
      } }
    /// <summary>
    /// Rotates the order by 32 within 72 slots: Id 0 gives 32, and Id 40 gives 0.
    /// </summary>
    public int OrderId => (Id + 32) % 72;
    /// <summary>
    /// Without its own command id, Id modulo 72 selects an offset: Id 3 gives 32803, Id 10 gives
    /// 32983, and Id 50 gives 2011.
    /// </summary>
    public int CmdId => cmdId != -2 ? cmdId : (Id % 72) < 8 ? Id % 72 + 32800 : (Id % 72) < 40 ? Id % 72 + 32973 : Id % 72 + 1961;
    /// <summary>
    /// Unless a gesture was given, ids below 8 map to F(5+Id), so 0 gives F5 and 7 gives F12.
    /// </summary>
    public string Gestrue => !string.IsNullOrEmpty(gestrue) ? gestrue : Id == -2 ? string.Empty : (Id < 8 ? $"F{5 + Id}" : string.Empty);
    public string DisplayName => IsDropDownBt ? dropDownBtInfo.Name : Name.Replace('&', '_');
    public string DisplayGroupName => GroupName.Replace('&', '_');
    public string DisplayMenuName { get => IsDropDownBt ? dropDownBtInfo.Name : !string.IsNullOrEmpty(menuName) ? menuName.Replace('&', '_') : MenuName.Replace('&', '_');
       set { menuName = value; NotifyPropertyChanged(); } }
    /// <summary>
    /// Without its own tooltip, the gesture is appended: a Tip of "Save" with Id 0 gives "Save
    /// (F5)".
    /// </summary>
    public string ToolTip => IsDropDownBt ? dropDownBtInfo.Name : string.IsNullOrEmpty(toolTip) ? (string.IsNullOrEmpty(Gestrue) ? Tip : Tip + " (" + Gestrue + ")") : toolTip;
    readonly int cmdId = -2;  // F側の独自設定
    readonly string toolTip = string.Empty;  // F側の独自設定
    private static int ImagePixelWidthOrHeight = 48;

    /// <summary>ツールチップリスト表示用メニュー項目</summary>
    public List<FrameworkElement> MenuItems { get; private set; } = new List<FrameworkElement>();
    public MdiFKeyItem(MdiFKey fk) : base(fk) { }
    public MdiFKeyItem(string name, string tt, int ci, int ii, string ges = null) : base(name, ii) {  // F側の独自設定
      toolTip = tt;
      cmdId = ci;
      gestrue = ges;
    }
    public bool IsSeparator { get; private set; }
    readonly SolidColorBrush BlueA7f = new SolidColorBrush(System.Windows.Media.Color.FromArgb(127, Colors.Blue.R, Colors.Blue.G, Colors.Blue.B));
    public override bool IsEnabled { get => base.IsEnabled; set { base.IsEnabled = value; NotifyPropertyChanged(); NotifyPropertyChanged(nameof(Bg)); } }
    public override bool IsChecked { get => base.IsChecked; set { base.IsChecked = value; NotifyPropertyChanged(); NotifyPropertyChanged(nameof(Bg)); } }
    public SolidColorBrush Bg => IsChecked ? BlueA7f : System.Windows.Media.Brushes.Transparent;
    private string gestrue;
    private string menuName;
    private MdiFKeyItem(bool isSeparator) { IsSeparator = isSeparator; }
    MdiGroupDropDownBtInfo dropDownBtInfo;
    public int DropDownBtWidth => IsDropDownBt ? 10 : 0;
    public bool IsDropDownBt => dropDownBtInfo != null;

    public static MdiFKeyItem NewFKeyMenu(MdiFKeyItem fKey, MdiGroupDropDownBtInfo info) => new MdiFKeyItem(fKey) {
      dropDownBtInfo = info,  // 「▼」を表示した特殊なメニューなので専用情報を渡す
    };
    public static MdiFKeyItem NewFKeySeparator() => new MdiFKeyItem(true);
    public static MdiFKeyItem NewFKeyEmpty(string name) => new MdiFKeyItem(name, string.Empty, -2, -2);
  }
}
