/*
 * Builds a toolbar of function-key items. Keys whose group has a drop-down definition are grouped
 * into shared menu buttons, and separators are inserted between runs of keys. Items accumulate in
 * MdiFKeys across ParseBarItems calls, with a separator between batches. Template parts are
 * restyled on load and render, overflow chrome is shown only while items overflow, and command
 * clicks close the overflow popup.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using GarneNo.Models.Items;
using GarneNo.Models.Platform;
using GarneNo.Models.Utils;
using RalvaZo.Models.Data;
using RalvaZo.WPF.Models.Platform;
using Primitives = System.Windows.Controls.Primitives;

namespace GarneNo.Views
{
    public partial class MdiToolBar
    {

        /// <summary>
        /// True once any item has been added or the three buttons are visible, and decides whether
        /// a new batch starts with a separator.
        /// </summary>
        public bool HasItems => MdiFKeys.Count > 0 || Are3ButtonsVisible.Value;

        public ObservableCollection<MdiFKeyItem> MdiFKeys { get; } = new ObservableCollection<MdiFKeyItem>();
        private readonly RoutedEventHandler CmdHander;
        private Primitives.Popup TbOverflowPopup;
        public MutableValue<bool> Are3ButtonsVisible { get; } = new MutableValue<bool>(false);

        public MdiToolBar(RoutedEventHandler cmdHander)
        {
            DataContext = this;
            CmdHander = cmdHander;
            InitializeComponent();
            Height = MdiFKeyItem.Height+5;
            this.TryUpdateColorRescrFromDb();
        }

        protected override void OnRender(System.Windows.Media.DrawingContext dc)
        {
            base.OnRender(dc);
            // Template parts are null until the template is applied, so the lookups are repeated
            // on every render.
            UpdateToolBar();
        }

        public void ParseBarItems(List<MdiFKeyItem> fKeys, bool are3ButtonsInvisible)
        {
            Are3ButtonsVisible.Value = !are3ButtonsInvisible;
         
            // Fetches drop-down definitions for each distinct group except NONE for
            // App.Current.CurrentUci.Key, and drops entries whose ImageId is -2.
            var dropDownInfos = App.Current.DbUsage.FetchMdiGroupDropDownBtInfos(fKeys
                .Select(x => x.GroupId).Distinct().Where(x => x!=(int)MdiGroup.NONE).ToArray(), App.Current.CurrentUci.Key)
                .Where(x => x.ImageId != -2).ToList();

            // A key is kept if it has its own image or its group has a drop-down; for example, a
            // key with ImageId 0 and no drop-down group is dropped.
            var matchedFKeys = fKeys.Where(x => x.ImageId > 0 || dropDownInfos.Any(y => y.GroupId == x.GroupId)).ToList();
            if (matchedFKeys.Count < 1) return;

            var fKeyMenus = new Dictionary<int, MdiFKeyItem>();
            if (HasItems) MdiFKeys.Add(MdiFKeyItem.NewFKeySeparator());

            var needSeparatorFKeys = matchedFKeys?.Where(x => x.Id >= 8 && x.Id <= 40).ToList();
            // The first kept key with an Id from 8 to 40 gets a separator before it, unless it is
            // the first kept key, since the check below skips index 0.
            var startFKeyId = needSeparatorFKeys != null && needSeparatorFKeys.Count > 0 ? needSeparatorFKeys[0].Id : -1;

            for (var i = 0; i < matchedFKeys.Count; i++)
            {
                MdiFKeyItem fKeyMenu;
                
                var d = dropDownInfos.FirstOrDefault(x => x.GroupId == matchedFKeys[i].GroupId);
                if (d != null)
                {
                    // Keys of the same group share one menu button, which is added to MdiFKeys at
                    // the position of that group's first key.
                    if (fKeyMenus.Keys.Contains(matchedFKeys[i].GroupId)) fKeyMenu = fKeyMenus[matchedFKeys[i].GroupId];
                    else
                    {
                        fKeyMenu = MdiFKeyItem.NewFKeyMenu(matchedFKeys[i], d);
                        fKeyMenus.Add(matchedFKeys[i].GroupId, fKeyMenu);
                        MdiFKeys.Add(fKeyMenu);
                    }
                }
                else fKeyMenu = null;

                // A separator is also placed when some non-empty key with an Id above the previous
                // kept key, up to and including this one, lacks a name description or sets
                // NeedSeparator, even if that key was filtered out. For example, kept Ids 3 and 6
                // with Id 5 setting NeedSeparator give a separator before 6.
                if (i > 0) if (matchedFKeys[i].Id == startFKeyId 
                        || fKeys.FirstOrDefault(x => x.Id > matchedFKeys[i - 1].Id && x.Id <= matchedFKeys[i].Id && !x.IsEmpty && (!x.HasNameDesc || x.NeedSeparator)) != null)
                    {
                        // While the menu has no items yet, the separator goes on the toolbar;
                        // otherwise it goes inside the menu.
                        if (fKeyMenu == null || fKeyMenu.MenuItems.Count<1) MdiFKeys.Add(MdiFKeyItem.NewFKeySeparator());
                        else fKeyMenu.MenuItems.Add(new Separator());
                    }

                if (fKeyMenu == null) MdiFKeys.Add(matchedFKeys[i]);
                else
                {
                    var b = new MdiToolMenuItem(matchedFKeys[i], CmdHander);
                    // OnCmCmd only closes the overflow popup, and the item itself receives
                    // CmdHander.
                    b.Click += OnCmCmd;
                    fKeyMenu.MenuItems.Add(b);
                }
            }
        }

        private void OnCmd(object sender, RoutedEventArgs e)
        {
            CmdHander?.Invoke(sender, e);
            if (TbOverflowPopup != null) TbOverflowPopup.IsOpen = false;
        }

        #region ToolBar

        public Primitives.ToggleButton GetTbOverflowBt(ToolBar tb) => tb.Template.FindName("OverflowButton", tb) as Primitives.ToggleButton;
        public Grid GetTbOverflowGrid(ToolBar tb) => tb.Template.FindName("OverflowGrid", tb) as Grid;
        public Border GetTbMainPanelBorder(ToolBar tb) => tb.Template.FindName("MainPanelBorder", tb) as Border;
        public Primitives.ToolBarOverflowPanel GetTbOverflowPanel(ToolBar tb) => tb.Template.FindName("PART_ToolBarOverflowPanel", tb) as Primitives.ToolBarOverflowPanel;
        public Primitives.Popup GetTbOverflowPopup(ToolBar tb) => tb.Template.FindName("OverflowPopup", tb) as Primitives.Popup;

        readonly Thickness TbMainPanelBorderMargin = new Thickness(0, 0, 11, 0);
        readonly Thickness Thickness0 = new Thickness(0);

        private void OnToolBarLoaded(object sender, RoutedEventArgs e) => UpdateToolBar();

        private void UpdateToolBar()
        {
            var tbOverflowPanel = GetTbOverflowPanel(tb);
            if (tbOverflowPanel != null)
            {
                // A wrap width equal to one item width lays overflow items out in a single column.
                tbOverflowPanel.WrapWidth = MdiFKeyItem.Width;
                tbOverflowPanel.Background = FindResource("colorToolBarTrayBg") as System.Windows.Media.Brush;
            }

            var tbOverflowBt = GetTbOverflowBt(tb);
            if (tbOverflowBt != null) tbOverflowBt.Background = FindResource("colorToolBarTrayBg") as System.Windows.Media.Brush;

            // Cached for OnCmd and OnCmCmd, and stays null until the template is applied.
            TbOverflowPopup = GetTbOverflowPopup(tb);

        }

        private void OnToolBarSizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (!(sender is ToolBar tb)) return;
            
            var tbOverflowGrid = GetTbOverflowGrid(tb);
            if (tbOverflowGrid != null) tbOverflowGrid.Visibility = tb.HasOverflowItems ? Visibility.Visible : Visibility.Collapsed;

            var tbMainPanelBorder = GetTbMainPanelBorder(tb);
            if (tbMainPanelBorder != null) tbMainPanelBorder.Margin = tb.HasOverflowItems ? TbMainPanelBorderMargin : Thickness0;
        }

        private void OnCmCmd(object sender, RoutedEventArgs e)
        {
            if (TbOverflowPopup != null) TbOverflowPopup.IsOpen = false;
        }

        /// <summary>
        /// Resources are merged into the application while the view is loaded and removed on
        /// unload, so the two handlers must stay paired.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e) => App.Current.TryMergeAppResoures(Resources);

        private void OnUnloaded(object sender, RoutedEventArgs e) => App.Current.TryRemoveAppResoures(Resources);


        #endregion

    }
}
