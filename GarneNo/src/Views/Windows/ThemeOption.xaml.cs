/*
 * Edits the theme colours and manages the Nordaza iconset file. Colour pairs are fetched from
 * DbUsage for the names in ResrcCfg.cColorNames. Each pair's key is a resource key in this
 * window's Resources, and each swatch rectangle's Fill follows that resource by reference, so
 * replacing a resource repaints its swatch. An edit stores a new hex value in the pair.
 * IsColorChanged is computed from the pairs whose value changed, and its setter only raises a
 * notification. Saving writes the changed pairs to DbUsage, applies them and sends
 * WmAfterThemeChange to the main frame. The iconset handlers open ImageBinDataModifier and clear
 * the ImageData cache when the current set is edited or replaced.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GarneNo.Models.Config;
using GarneNo.Models.Data;
using GarneNo.Models.Platform;
using GarneNo.Models.Utils;
using GarneNo.Views.Controls;
using System.IO;
using System.Windows.Shapes;
using System.Linq;
using Microsoft.Win32;
using System;
using GarneNo.Models.Platform;
using RalvaZo.Models.Data;
using RalvaZo.Models.Utils;
using System.Windows.Media;

namespace GarneNo.Views.Windows
{
    /// <summary>
    /// Interaction logic for ThemeOption.xaml
    /// </summary>
    public partial class ThemeOption : Controls.Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Window message id sent to the main frame after theme colours are saved.
        /// </summary>
        private const int WmAfterThemeChange = 1105;

        /// <summary>
        /// Current iconset file
        /// </summary>
        public string CurrentImageSet
        {
            get { return ImageData.NordazaImageSetPath; }
            // The assigned value is discarded; assigning only tells bindings to re-read the
            // getter.
            set { NotifyPropertyChanged("CurrentImageSet"); }
        }

        public List<MutableKeyValuePair<string, string>> rColorPairs { get; }

        /// <summary>
        /// Color utility
        /// </summary>
        readonly ColorUtil rColorUtil = new ColorUtil();

        public ThemeOption()
        {
            // DataContext and rColorPairs are set before InitializeComponent, so XAML bindings
            // find the colour list when they load.
            DataContext = this;
            rColorPairs = App.Current.DbUsage.FetchThemeColors(ResrcCfg.cColorNames);
            InitializeComponent();
            if (string.IsNullOrEmpty(ImageData.NordazaImageSetPath))
            {
                // With no current iconset there is nothing to modify, so the "change current"
                // button is hidden.
                btChangeCurrent.Visibility = Visibility.Collapsed;
            }
            CurrentImageSet = ImageData.NordazaImageSetPath;
            var util = new ColorUtil();
            // Loads the stored colours into this window's Resources, so the swatches show the
            // saved values from the start.
            util.UpdateColorResrc(Resources, rColorPairs);
        }

        private void OnCreateImageBinData(object sender, RoutedEventArgs e)
        {
            // Opens the modifier with no file path; its result is ignored because the current set
            // is not involved.
            var dlg = new ImageBinDataModifier(null) { Owner = this };
            dlg.ShowDialog();
        }

        private void OnChangeCurrentImageBinData(object sender, RoutedEventArgs e)
        {
            if(string.IsNullOrEmpty(ImageData.NordazaImageSetPath))
            {
                return;
            }
            var dlg = new ImageBinDataModifier(ImageData.NordazaImageSetPath) { Owner = this };
            // The cache is cleared only on confirmation, so the next ImageData read reloads the
            // edited set.
            if (dlg.ShowDialog() == true)
            {
                ImageData.ClearCache();
            }
        }

        private void OnChangeSpecifiedImageBinData(object sender, RoutedEventArgs e)
        {
            var dlg = new Microsoft.Win32.OpenFileDialog();
            dlg.Filter = ImageSrcBuilder.cImageBinDataFilter;
            var dir = FileUtil.GetDirectory();
            dlg.InitialDirectory = dir.FullName;
            if (dlg.ShowDialog() == true)
            {
                var bindlg = new ImageBinDataModifier(dlg.FileName) { Owner = this };

                if (bindlg.ShowDialog() == true)
                {
                    // Both paths are lowered before comparing, so a case difference such as
                    // "Icons.bin" against "icons.bin" still counts as the current set and its
                    // cache is cleared.
                    if (dlg.FileName.ToLower().Equals(ImageData.NordazaImageSetPath.ToLower()))
                        ImageData.ClearCache();
                }
            }
        }

        private void OnSpecifyImageBinData(object sender, RoutedEventArgs e)
        {
            var dlg = new Microsoft.Win32.OpenFileDialog();
            dlg.Filter = ImageSrcBuilder.cImageBinDataFilter;
            var dir = FileUtil.GetDirectory();
            dlg.InitialDirectory = dir.FullName;
            if (dlg.ShowDialog() == true)
            {
                // Choosing the file that is already current returns without saving or touching the
                // cache.
                if (dlg.FileName.ToLower().Equals(ImageData.NordazaImageSetPath.ToLower()))
                {
                    return;
                }
                var finf = new FileInfo(dlg.FileName);
                try
                {
                    // Any exception from this lookup aborts the switch with an error naming the
                    // required directory. Only the file name is saved afterwards, so the file must
                    // live in that directory.
                    FileUtil.FindFileInDir(finf.Name, dir);
                }
                catch(Exception ex)
                {
                    MessageBox.Show($"The Nordaza Iconset file can only be selected in directory\n\"{dir.FullName}\" \n" + ex.ToString(), "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }

                App.Current.DbUsage.SaveImageSetPath(finf.Name);
                // Clearing the cache makes NordazaImageSetPath reflect the newly saved name on the
                // following lines.
                ImageData.ClearCache();
                // The button visibility and the bound CurrentImageSet are refreshed from the
                // reloaded path.
                btChangeCurrent.Visibility = string.IsNullOrEmpty(ImageData.NordazaImageSetPath)?Visibility.Collapsed:Visibility.Visible;
                CurrentImageSet = ImageData.NordazaImageSetPath;
            }
        }

        private void OnKeyDn(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                Close();
                // Marking the key handled stops Escape from routing further after the window
                // closes.
                e.Handled = true;
            }
        }
        #region INotifyPropertyChanged Members
        public event PropertyChangedEventHandler PropertyChanged;
        protected void NotifyPropertyChanged(string name)
        {
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(name));
        }
        #endregion
        /// <summary>
        /// The query is lazy, so each enumeration re-filters the pairs by IsValueChanged.
        /// </summary>
        public IEnumerable<MutableKeyValuePair<string, string>> ChangedColorPairs => rColorPairs.Where(x => x.IsValueChanged);
        public bool IsColorChanged
        {
            get => ChangedColorPairs.Count() > 0;
            // Any assigned value is ignored; assigning only makes bindings re-evaluate the count.
            set => NotifyPropertyChanged("IsColorChanged");
        }

        private void OnMouseDbClick(object sender, MouseButtonEventArgs e)
        {
            var src = e.OriginalSource as Rectangle;
            if (src == null) return;

            var wdata = src.DataContext as MutableKeyValuePair<string, string>;
            if (wdata == null) return;

            // The current brush is converted to a System.Drawing colour for the dialog. On accept
            // the resource is replaced, and the swatch repaints through the reference set in
            // OnLoadingColor. The value is stored as ARGB hex: opaque red gives ToArgb -65536,
            // which prints as "FFFF0000".
            var color = rColorUtil.FromWndBrush(Resources[wdata.Key] as Brush);
            if (ColorDialog.Popup(this, ref color))
            {
                Resources[wdata.Key] = rColorUtil.ToWndBrush(color);
                wdata.Value = color.ToArgb().ToString("X");
                IsColorChanged = true;
            }

        }

        private void OnSetForAll(object sender, RoutedEventArgs e)
        {
            // The dialog starts from Transparent, whose ARGB 0x00FFFFFF prints as "FFFFFF" without
            // leading zeros. One brush and one hex string are shared by every key.
            var color = System.Drawing.Color.Transparent;
            if (ColorDialog.Popup(this, ref color))
            {
                var brush = rColorUtil.ToWndBrush(color);
                var value = color.ToArgb().ToString("X");
                foreach (var wdata in rColorPairs)
                {
                    Resources[wdata.Key] = brush;
                    wdata.Value = value;
                }
                IsColorChanged = true;
            }


        }

        private void OnLoadingColor(object sender, RoutedEventArgs e)
        {
            var src = sender as Rectangle;
            if (src == null) return;

            var wdata = src.DataContext as MutableKeyValuePair<string, string>;
            if (wdata == null) return;
            // A resource reference, unlike a plain Fill value, follows later replacements of
            // Resources[key]. This is why the edit handlers replace resources instead of setting
            // Fill.
            src.SetResourceReference(Shape.FillProperty, wdata.Key);
        }

        private void OnSaveBg(object sender, RoutedEventArgs e)
        {
            // changedPairs is the lazy query, so the foreach re-runs the filter after
            // SaveThemeColors has enumerated it.
            var changedPairs = ChangedColorPairs;
            App.Current.DbUsage.SaveThemeColors(changedPairs);
            foreach (var kv in changedPairs)
                kv.Apply();
            // Assigning only raises the notification, so bindings recount the changed pairs after
            // Apply.
            IsColorChanged = true;
            Mfc.SendMessage(App.Current.MainFrame.Hwnd, WmAfterThemeChange, IntPtr.Zero, IntPtr.Zero);
        }

        private void OnClosingWnd(object sender, CancelEventArgs e)
        {
        }
    }
}
