/*
 * Hosts any UI element inside SubContentContainer, with a view model as data context. Button
 * clicks are forwarded to the Click delegate of the ButtonItem bound to each button.
 */
using GarneNo.ViewModels.Views;
using System.Windows;

namespace GarneNo.Views
{
    /// <summary>
    /// Interaction logic for ToolWindowContent.xaml
    /// </summary>
    public partial class ToolWindowContent
    {
        public VmToolWindowContent Vm { get; }

        public UIElement SubContent
        {
            get => SubContentContainer.Child;
            set => SubContentContainer.Child = value;
        }

        public ToolWindowContent()
        {
            DataContext = Vm = new VmToolWindowContent();
            InitializeComponent();
        }

        /// <summary>
        /// Only a button whose DataContext is a ButtonItem with a non-null Click does anything when
        /// clicked.
        /// </summary>
        void OnClicked(object sender, RoutedEventArgs e) => ((sender as System.Windows.Controls.Button).DataContext as ButtonItem)?.Click?.Invoke(sender, e);
    }
}
