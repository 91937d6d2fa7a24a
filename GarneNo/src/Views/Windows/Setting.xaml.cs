/*
 * Provides a settings tool window bound to a VmSetting with General and Server sections, and adds
 * Yes, No and Apply buttons to ButtonItems. Apply saves the view model before the base apply logic
 * runs. The browse handlers find the MutableValue<string> to edit through the clicked element's
 * Tag, start the dialog at its current value and write the chosen path back.
 */
using System.Windows;
using RalvaZo.Models.Data;
using GarneNo.ViewModels.Windows;
using RalvaZo.WPF.Views.Windows;
using System.Windows.Controls;

namespace GarneNo.Views.Windows
{
    /// <summary>
    /// Interaction logic for Setting.xaml
    /// </summary>
    public partial class Setting : ToolWindow
    {
        VmSetting Vm { get; } = new VmSetting();

        public Setting()
        {
            DataContext = Vm;
            InitializeComponent();
            ButtonItems.Add(ButtonItemYes);
            ButtonItems.Add(ButtonItemNo);

            // Apply starts disabled. Each handler re-reads both flags, so Apply stays enabled
            // while either section has pending changes: if General goes back to false while Server
            // is still true, Apply remains enabled.
            ButtonItemApply.IsEnabled = false;
            Vm.General.IsChanged.Changed += () => ButtonItemApply.IsEnabled = Vm.General.IsChanged.Value || Vm.Server.IsChanged.Value;
            Vm.Server.IsChanged.Changed += () => ButtonItemApply.IsEnabled = Vm.General.IsChanged.Value || Vm.Server.IsChanged.Value;
            ButtonItems.Add(ButtonItemApply);
        }


        protected override void OnApply(object sender, RoutedEventArgs e)
        {
            Vm.Save();
            base.OnApply(sender, e);
        }

        private void OnUpdateTarget(object sender, System.Windows.Data.DataTransferEventArgs e)
        {
            sender = null;
        }


        private void OnBrowserFolder(object sender, RoutedEventArgs e)
        {
            if (!(sender is FrameworkElement element)) return;
            if (!(element.Tag is MutableValue<string> data)) return;
            // FolderBrowserDialog is disposable, so the using block releases it after the dialog
            // returns.
            using (var dlg = new System.Windows.Forms.FolderBrowserDialog())
            {
                dlg.SelectedPath = data.Value;
                System.Windows.Forms.DialogResult result = dlg.ShowDialog();
                // A path is written back only when the user confirms and the path is not blank, so
                // cancelling leaves the bound value unchanged.
                if (System.Windows.Forms.DialogResult.OK == result && !string.IsNullOrWhiteSpace(dlg.SelectedPath))
                {
                    data.Value = dlg.SelectedPath;
                }
            }
        }

        private void OnBrowserFile(object sender, RoutedEventArgs e)
        {
            if (!(sender is FrameworkElement element)) return;
            if (!(element.Tag is MutableValue<string> data)) return;
            var dlg = new Microsoft.Win32.OpenFileDialog { Multiselect = false, FileName = data.Value };
            // ShowDialog returns bool?, so comparing with true treats both cancel and null as no
            // change.
            if (dlg.ShowDialog() == true)
            {
                data.Value = dlg.FileName;
            }

        }
    }
}
