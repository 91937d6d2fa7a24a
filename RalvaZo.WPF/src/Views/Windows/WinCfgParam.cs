/*
 * Dialog that lists the configuration entries of Vm.CfgDataSet in the grid dgCfg, with column 0 as
 * name and column 1 as parameter. Entries are added or edited through WinKeyValue, whose OK runs
 * AddCfg or ModifyCfg, and the Delete key removes one. OK or a click on a row passes the selected
 * name and parameter to OnSelected, whose built-in handler stores the name as the data set's
 * Selection, and UpdateState copies that selection back into the grid.
 */
using RalvaZo.WPF.ViewModels.Windows;
using RalvaZo.WPF.Models.Platform;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace RalvaZo.WPF.Views.Windows
{
    public partial class WinCfgParam : ToolWindow
    {
        private readonly VmWinCfgParam Vm;
        /// <summary>
        /// Public delegate field; the constructor adds a handler that records the name as
        /// Selection, and callers may add more.
        /// </summary>
        public Action<string, string> OnSelected;
        
        private System.Data.DataRow SelectedDataRow => (dgCfg.SelectedItem as System.Data.DataRowView)?.Row;
        private string SelectedName => (dgCfg.SelectedItem as System.Data.DataRowView)?.Row?[0] as string; // Name der Konfiguration

        public WinCfgParam()
        {
            // DataContext is set before InitializeComponent so XAML bindings resolve against this
            // view model at once.
            this.DataContext = Vm = new VmWinCfgParam();
            InitializeComponent();
            // Order matters: UpdateState addresses item 0 (Add) and item 1 (OK) by index.
            ButtonItems.Add(new ButtonItem() { Text = "_Hinzufügen", Clicked = OnNewCfg });
            ButtonItems.Add(ButtonItemYes);
            ButtonItems.Add(ButtonItemNo);
            OnSelected += (name, parameter) => Vm.CfgDataSet.Selection = name;
            Vm.CfgFileName.Changed += () => UpdateState();
            UpdateState();
        }
        
        private void UpdateState()
        {
            // Only a non-empty Selection moves the grid to the data set's selected index.
            if (!string.IsNullOrEmpty(Vm.CfgDataSet?.Selection))
                dgCfg.SelectedIndex = Vm.CfgDataSet.SelectedIndex;
            ButtonItems[0].IsEnabled = Vm.HasCfgDataSet;
            ButtonItems[1].IsEnabled = Vm.HasCfgDataSet;
        }
        
        /// <summary>
        /// Conform handler for the add dialog: returning false after a message box keeps that
        /// dialog open. A name counts as taken when GetConfig returns a non-empty string for it.
        /// </summary>
        private bool AddCfg(string name, string parameter)
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                AApp.Current.MsgBox("Name kann nicht leer sein!");
                return false;
            }
            if (string.IsNullOrWhiteSpace(parameter))
            {
                AApp.Current.MsgBox("Parameter kann nicht leer sein!");
                return false;
            }
            if (!string.IsNullOrEmpty(Vm.CfgDataSet.GetConfig(name)))
            {
                AApp.Current.MsgBox("Name \"" + name + "\" existiert bereits!");
                return false;
            }
            return Vm.MsgBoxTry(() => Vm.CfgDataSet.SetConfig(name, parameter));
        }
        /// <summary>
        /// Unlike AddCfg there is no duplicate check; SetConfig gets oldName so the entry is stored
        /// under its new name, and the stored Selection follows a rename of the selected entry.
        /// </summary>
        private bool ModifyCfg(string name, string parameter, string oldName)
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                AApp.Current.MsgBox("Name kann nicht leer sein!");
                return false;
            }
            if (string.IsNullOrWhiteSpace(parameter))
            {
                AApp.Current.MsgBox("Parameter kann nicht leer sein!");
                return false;
            }
            return Vm.MsgBoxTry(() =>
            {
                Vm.CfgDataSet.SetConfig(name, parameter, oldName);
                if (oldName.Equals(Vm.CfgDataSet.Selection))
                    Vm.CfgDataSet.Selection = name;
            });
        }
        private void DeleteSelectedCfg()
        {
            // Does nothing when no row is selected or column 0 is not a string.
            if (SelectedName is string name)
                Vm.CfgDataSet.SetConfig(name);
        }

        /// <summary>
        /// Reports the selected row's name and parameter through OnSelected and returns true, or
        /// shows a prompt and returns false when nothing is selected.
        /// </summary>
        private bool TrySelect()
        {
            return RalvaZo.Models.Ex.Try(() => 
            { 
                if (SelectedDataRow is System.Data.DataRow row1)
                {
                    OnSelected?.Invoke(row1[0] as string, row1[1] as string);
                    return true;
                }
                AApp.Current.MsgBox("Bitte wählen Sie eine Konfiguration!");
                return false;
            },false);
        }

        protected void OnNewCfg(object sender, RoutedEventArgs e)
        {
            // AddCfg is passed as the conform handler, so invalid input keeps the add dialog open.
            var wnd = new WinKeyValue("_Name:", "_Parameter:", string.Empty, string.Empty, AddCfg)
            {
                Owner = this,
                Title = "Neuen Parameter hinzufügen"
            };
            wnd.ShowDialog();
        }

        private void OnModifyCfg(object sender, RoutedEventArgs e)
        {
            if (SelectedDataRow is System.Data.DataRow row)
            {
                // The original name is captured before editing so ModifyCfg can find the entry
                // even after the name is changed.
                string oldName = row[0] as string;
                var wnd = new WinKeyValue("_Name:", "_Parameter:", row[0] as string, row[1] as string)
                {
                    Owner = this,
                    Title = "Parameter ändern"
                };
                wnd.ConformHandler += (name, parameter) => ModifyCfg(name, parameter, oldName);
                wnd.ShowDialog();
            }
            else AApp.Current.MsgBox("Bitte wählen Sie eine Konfiguration!");
        }

        private void OnDeleteCfg(object sender, RoutedEventArgs e)
        {
            DeleteSelectedCfg();
        }

        protected override void OnApply(object sender, RoutedEventArgs e)
        {
            // OK requires a selection; without one the base is skipped, Handled stays false and
            // OnYes leaves the window open.
            if (!TrySelect()) return;
            base.OnApply(sender, e);
        }

        private void OnCfgSelected(object sender, MouseButtonEventArgs e)
        {
            // Clicks on the grid's ScrollViewer itself, not on a row, are ignored.
            if (e.OriginalSource is ScrollViewer) return;
            if (!TrySelect()) return;
            Close(true);
        }

        private void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Deletes the selected entry at once, with no confirmation.
            if (System.Windows.Input.Key.Delete == e.Key) DeleteSelectedCfg();
        }

        private void OnSpecifyCfgFileName(object sender, RoutedEventArgs e)
        {
            string fileName = AApp.Current.ShowDialogFileSave("xml file|*.xml", Vm.CfgFileName.Value, "Bitte geben Sie einen Dateinamen an, der zum Speichern der Konfiguration verwendet wird!");
            // An empty result, such as a cancelled dialog, leaves the stored file name unchanged.
            if (string.IsNullOrEmpty(fileName)) return;
            Vm.CfgFileName.Value = fileName;
        }
    }
}
