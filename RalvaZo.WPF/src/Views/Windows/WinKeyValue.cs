/*
 * Two-field dialog that edits a key and a value and passes them to an optional ConformHandler for
 * validation or storage before OK closes it.
 */
using RalvaZo.WPF.ViewModels.Windows;
using System;
using System.Windows;

namespace RalvaZo.WPF.Views.Windows
{
    public partial class WinKeyValue : ToolWindow
    {
        private readonly VmWinKeyValue Vm;
        public Func<string, string, bool> ConformHandler;

        public WinKeyValue(string nameKey, string nameValue, string valueKey, string valueValue, Func<string, string, bool> conformHandler = null)
        {
            this.DataContext = Vm = new VmWinKeyValue(nameKey, nameValue, valueKey, valueValue);
            if (conformHandler != null) ConformHandler += conformHandler;
            InitializeComponent();
            ButtonItems.Add(ButtonItemYes);
            ButtonItems.Add(ButtonItemNo);
            tbKey.Focus();
        }
        
        protected override void OnApply(object sender, RoutedEventArgs e)
        {
            // With no handler, ?? true accepts; a false result skips the base call, so OnYes keeps
            // the dialog open.
            if (ConformHandler?.Invoke(Vm.Key, Vm.Value) ?? true) base.OnApply(sender, e);
        }
    }
}
