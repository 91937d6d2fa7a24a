/*
 * A camera snapshot view driven by VmSnapshoter. Its buttons start the preview, take a snapshot or
 * open WinCameraSetting modally for Vm.Setting. The preview starts on Activate and stops on
 * Deactivate. The host reads and writes the image's related file path through WndText, and Save
 * does nothing.
 */
using System.Windows;
using GarneNo.Models.Interface;
using GarneNo.ViewModels.Views;
using GarneNo.Views.Windows;
using RalvaZo.Models;

namespace GarneNo.Views.Controls
{
    /// <summary>
    /// 拍照
    /// </summary>
    public partial class Snapshoter : IChildDialogView, IMfcWndText, RalvaZo.Models.Interface.IActivatable, RalvaZo.Models.Interface.IDeactivatable
    {
        public readonly VmSnapshoter Vm;

        public Snapshoter(string fullSource)
        {
            DataContext = Vm = new VmSnapshoter(fullSource);
            InitializeComponent();
        }

        #region UI事件
        private void OnTryStartPreview(object sender, RoutedEventArgs e) { Vm.TryStartPreview(); }

        private void OnSnapshoting(object sender, RoutedEventArgs e) { Vm.TrySnapshot(); }

        private void OnOpeningSetting(object sender, RoutedEventArgs e)
        {
            Ex.Try(() =>
            {
                new WinCameraSetting(Vm.Setting).ShowDialog();
            }, RalvaZo.Models.Platform.AApp.Current.MsgBox);
        }
        #endregion

        #region IChildDialogView MFC与WPF通讯的关键
        public string WndText
        {
            get => Vm.DbImage.Base64Data.RelatedFilePath.Value;
            set => Vm.DbImage.Base64Data.RelatedFilePath.Value = value;
        }

        public void Save()
        { }
        #endregion

        /// <summary>
        /// Stopping the preview here and restarting it in Activate ties the camera preview to
        /// whether this view is active.
        /// </summary>
        public void Deactivate()
        {
            Vm.TryStopPreview();
        }

        public void Activate()
        {
            Vm.TryStartPreview();
        }
    }
}
