/*
 * A view backed by VmPdfImageViewer. The host exchanges the related file path through WndText, and
 * writing the current value again makes Vm update instead of changing the path. Files dropped onto
 * the grid go to Vm.TryChangeImage, and a double click opens the related file. When the control
 * unloads, Vm is stopped and the merged resources are removed.
 */
using System.Windows;
using System.Windows.Input;
using GarneNo.Models.Interface;
using GarneNo.Models.Platform;
using GarneNo.Models.Utils;
using GarneNo.ViewModels.Views;
using RalvaZo.WPF.Models.Platform;

namespace GarneNo.Views.Controls
{
    /// <summary>
    /// 不带标题的图片限时窗口
    /// </summary>
    public partial class PdfImageViewer : IChildDialogView, IMfcWndText
    {
        public readonly VmPdfImageViewer Vm;

        public PdfImageViewer(string fullSource)
        {
            DataContext = Vm = new VmPdfImageViewer(fullSource, () => this.GetHwnd());
            InitializeComponent();
        }

        public void Save()
        { }

        #region 绑定的行为
        public string WndText
        {
            get => Vm.DbData.RelatedFilePath.Value;
            set
            {
                if (Equals(Vm.DbData.RelatedFilePath.Value, value))
                {
                    Vm.TryUpdate();
                    return;
                }

                Vm.DbData.RelatedFilePath.Value = value;
            }
        }
        #endregion

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            App.Current.TryMergeAppResoures(Resources);
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            Vm.Stop();
            App.Current.TryRemoveAppResoures(Resources);
        }

        private string[] GetDragDataFiles(DragEventArgs args)
        {
            // Returns null unless the drag carries a file-drop list as a string array. Callers
            // treat null and an empty array the same way.
            if (args.Data.GetDataPresent(DataFormats.FileDrop, true))
            {
                if (args.Data.GetData(DataFormats.FileDrop, true) is string[] array)
                    return array;
            }
            return null;
        }

        private void Grid_DragOver(object sender, DragEventArgs e)
        {
            // Without at least one file, the event is left unhandled and the default drag effect
            // stays.
            if (1 > (GetDragDataFiles(e)?.Length ?? 0))
                return;
            e.Effects = DragDropEffects.Copy;
            e.Handled = true;
        }

        private void Grid_Drop(object sender, DragEventArgs e)
        {
            var array = GetDragDataFiles(e);
            if (1 > (array?.Length ?? 0))
                return;
            e.Effects = DragDropEffects.None;
            e.Handled = true;
            Vm.TryChangeImage(array);
        }

        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only a double click is handled. Single clicks pass through to other handlers.
            if (2== e.ClickCount)
            {
                e.Handled = true;
                Vm.TryOpenRelatedFile();
            }
        }
    }
}
