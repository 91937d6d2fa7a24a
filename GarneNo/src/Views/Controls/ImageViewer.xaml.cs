/*
 * A borderless image view whose data comes from VmImageViewer. The host reads and writes the
 * image's related file path through WndText. Clicking the image opens a modal ImageMagnifier for
 * either a file on disk or a database entry. Writing the same path again acts as a refresh, while
 * a different path is only stored. On unload, any static zoomed viewer is closed, Vm is stopped
 * and the merged resources are removed again.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using GarneNo.Models.Interface;
using GarneNo.Models.Platform;
using GarneNo.Models.Utils;
using GarneNo.ViewModels.Views;
using GarneNo.Views.Windows;
using RalvaZo.Models.Data;
using RalvaZo.Models.DbUsage;
using RalvaZo.Models.Diagnostics;
using RalvaZo.Models.Platform;
using RalvaZo.Models.Utils;
using Image = System.Windows.Controls.Image;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using RalvaZo.WPF.Models.Platform;
using System.IO;
using System;

namespace GarneNo.Views.Controls
{
    /// <summary>
    /// 不带标题的图片限时窗口
    /// </summary>
    public partial class ImageViewer : IChildDialogView, IMfcWndText
    {
        public readonly VmImageViewer Vm;
        private static ImageViewer zoomed;
        private static ImageMagnifier imgZoom;

        public ImageViewer(string fullSource)
        {
            // The lambda defers the handle lookup until the view model calls it, so the handle is
            // read when needed rather than while the control is still being built.
            DataContext = Vm = new VmImageViewer(fullSource, () => this.GetHwnd());
            InitializeComponent();
            AllowDrop = true;
        }

        public void Save()
        { }

        #region 绑定的行为
        public string WndText
        {
            get => Vm.DbImage.Base64Data.RelatedFilePath.Value;
            set
            {
                // When the same path is written again, the image is saved to that file if the path
                // is non-empty, and then Vm reloads.
                if (Equals(Vm.DbImage.Base64Data.RelatedFilePath.Value, value))
                {
                    if (!string.IsNullOrEmpty(value))
                        Vm.DbImage.SaveIfValid(new System.IO.FileInfo(Vm.DbImage.Base64Data.RelatedFilePath.Value));
                    Vm.TryUpdate();
                    return;
                }

                Vm.DbImage.Base64Data.RelatedFilePath.Value = value;
            }
        }
        #endregion

        #region UI事件
        private void CloseImage(object sender, System.EventArgs e)
        {
            Vm.IsZoomingImage = false;
        }

        /// <summary>
        /// 放大图片
        /// </summary>
        private void Border_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (null != imgZoom)
                imgZoom = null;
            var path = Vm.DbData.RelatedFilePath.Value;
            string db;
            // If any part of this chain is null, the access throws NullReferenceException, which
            // is turned into an empty database name.
            try { db = Vm.DbData.Source.Name; }
            catch (System.NullReferenceException) { db = ""; }
            if (string.IsNullOrEmpty(path))
                return;
            // A path with at least two backslashes counts as a file on disk. For example,
            // C:\img\a.png splits into three parts and is used directly, while C:\a.png splits
            // into two and makes the database name the source instead.
            var isRelatedFile = 2 < path.Split('\\').Length;
            var binaryPath = isRelatedFile ? path : db;
            if (string.IsNullOrEmpty(binaryPath))
                return;
            if (isRelatedFile)
            {
                if (!System.IO.File.Exists(binaryPath))
                    return;
            }
            else if (RalvaZo.Models.Platform.AApp.Current.Du.QueryDb($"W $G({db.TrimEnd(')')},1))") == "")
                return;

            imgZoom = new ImageMagnifier(isRelatedFile, binaryPath);
            imgZoom.Visibility = Visibility.Visible;
            imgZoom.Margin = new Thickness(0);
            imgZoom.ShowDialog();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            App.Current.TryMergeAppResoures(Resources);
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            if (null != zoomed)
                zoomed.CloseImage(null, new System.EventArgs());
            zoomed = null;
            Vm.Stop();
            App.Current.TryRemoveAppResoures(Resources);
        }

        private void UserControl_Drop(object sender, System.Windows.DragEventArgs e)
        {
        }
        #endregion
    }
}
