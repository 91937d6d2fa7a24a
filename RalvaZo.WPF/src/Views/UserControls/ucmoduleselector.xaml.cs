/*
 * Code-behind for a module selector control. It creates its own view model as data context,
 * refreshes the modules on load and registers the view model with AppClient.Current while loaded,
 * removing it again on unload.
 */
using System.Windows;
using RalvaZo.WPF.ViewModels.UserControls;
using RalvaZo.WPF.Models.Platform;

namespace RalvaZo.WPF.Views.UserControls
{
    /// <summary>
    /// Interaktionslogik für UcModuleSelector.xaml
    /// </summary>
    public partial class UcModuleSelector
    {
        public readonly VmUcModuleSelector Vm;

        public UcModuleSelector()
        {
            DataContext = Vm = new VmUcModuleSelector(false);
            InitializeComponent();

            Loaded += (s, e) =>
            {
                Vm.UpdateModules();
                AppClient.Current.AddDuHandler(Vm);
            };
            Unloaded += (s, e) => AppClient.Current.RemDuHandler(Vm);
        }
    }
}
