/*
 * Shows one MdiFKeyItem as a WPF menu item that raises a shared click handler, either as a single
 * command entry or as a group header whose submenu holds the group's entries. The single-key
 * constructor puts the key's CmdId in Tag, while a group header gets Tag -2. ParseMenuItems builds
 * the group's children with the single-key constructor and passes the same handler down. Both
 * constructors refresh colors from the database after InitializeComponent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using GarneNo.Models.Data;
using GarneNo.Models.Items;
using GarneNo.Models.Utils;

namespace GarneNo.Views {
public partial class MdiToolMenuItem : MenuItem {
    /// <summary>
    /// Kept so that the child items created in ParseMenuItems receive the same click handler as
    /// their group header.
    /// </summary>
    readonly RoutedEventHandler CmdHander;
    public MdiFKeyItem FKey { get; private set; }

    public MdiToolMenuItem(MdiFKeyItem fKey, RoutedEventHandler cmdHander) {
        DataContext = this;
        CmdHander = cmdHander;
        FKey = fKey;
        InputGestureText = fKey.Gestrue;
        Tag = fKey.CmdId;
        Icon = ImageData.GetImage(fKey.Ii);
        ToolTip = fKey.ToolTip;
        Click += CmdHander;
        InitializeComponent();
        InvalidateColors();
    }

    /// <summary>
    /// If fKeyGroup is empty, FKey stays null and only InitializeComponent and the color refresh
    /// run.
    /// </summary>
    public MdiToolMenuItem(List<MdiFKeyItem> fKeys, List<MdiFKeyItem> fKeyGroup, RoutedEventHandler cmdHander) {
        DataContext = this;
        CmdHander = cmdHander;
        if (fKeyGroup.Count > 0) {
            FKey = new MdiFKeyItem(fKeyGroup[0]) {IsEnabled = true};
            // Must run after FKey is assigned, because it adds the children to FKey.MenuItems.
            ParseMenuItems(fKeys, fKeyGroup);
            FKey.DisplayMenuName = FKey.DisplayGroupName;
            InputGestureText = String.Empty;
            Tag = -2;
            Icon = ImageData.GetImage(FKey.GroupIi);
        }
        InitializeComponent();
        InvalidateColors();
    }

    public void InvalidateColors() {
        ColorExt.TryUpdateColorRescrFromDb(this);
    }

    /// <summary>
    /// Sorts the group by OrderId and puts a separator before item i (never before the first) when
    /// its Id equals the Id of the first sorted entry with Id 8..40, or when some fKeys entry of
    /// the same group has an OrderId in (previous OrderId, current OrderId] and either lacks
    /// HasNameDesc or needs a separator. Example: group entries with OrderId 3 and 7 plus an fKeys
    /// entry with OrderId 5 and no name desc give a separator between them.
    /// </summary>
    void ParseMenuItems(List<MdiFKeyItem> fKeys, List<MdiFKeyItem> gl) {
        var glOrderd = gl.OrderBy(x => x.OrderId).ToList();
        var c = glOrderd.Where(x => x.Id >= 8 && x.Id <= 40).ToList();
        var idxs = c?.Count > 0 ? c[0].Id : -1;
        for (var i = 0; i < glOrderd.Count; i++) {
            if (i > 0) {
                var f = glOrderd[i];
                if (f.Id == idxs || fKeys.FirstOrDefault(x => x.OrderId > glOrderd[i - 1].OrderId && x.OrderId <= glOrderd[i].OrderId &&
                    x.GroupId == glOrderd[i].GroupId && (!x.HasNameDesc || x.NeedSeparator)) != null)
                    FKey.MenuItems.Add(new Separator());
            }
            FKey.MenuItems.Add(new MdiToolMenuItem(glOrderd[i], CmdHander));
        }
    }
}}
