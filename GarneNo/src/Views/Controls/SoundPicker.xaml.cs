/*
 * An audio capture view built on VmSoundPicker. The host exchanges the related file path of
 * Vm.Base64Data through WndText, and Save forwards to Vm.Save.
 */
using GarneNo.Models.Interface;
using GarneNo.ViewModels.Views;
using System.Windows;

namespace GarneNo.Views.Controls
{
    /// <summary>
    /// 音频采集
    /// </summary>
    public partial class SoundPicker : IChildDialogView, IMfcWndText
    {
        public readonly VmSoundPicker Vm;
        public SoundPicker(string fullSource)
        {
            DataContext = Vm = new VmSoundPicker(fullSource);
            InitializeComponent();
        }

        #region IChildDialogView MFC与WPF通讯的关键
        public string WndText
        {
            get => Vm.Base64Data.RelatedFilePath.Value;
            set => Vm.Base64Data.RelatedFilePath.Value = value;
        }

        public void Save()
        { Vm.Save(); }
        #endregion
    }
}
