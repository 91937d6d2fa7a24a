/*
 * Binds the view to a view model that gets restyled whenever the view is resized.
 */
using GarneNo.ViewModels;
using GarneNo.Views.Controls;
using System.Windows;

namespace GarneNo.Views
{
    public partial class DesktopBg
    {

        public readonly VmDesktopBg Vm;

        public DesktopBg()
        {
            // The view model is assigned before InitializeComponent so that XAML bindings see it.
            DataContext = Vm = new VmDesktopBg(this);
            InitializeComponent();
            SizeChanged += OnSizeChanged;
        }



        private void OnSizeChanged(object sender, RoutedEventArgs e)
        {
            Vm.RefreshStyle();
        }



    }
}
