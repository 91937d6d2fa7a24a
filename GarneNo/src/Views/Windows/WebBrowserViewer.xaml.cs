/*
 * Code-behind for a window based on the app's own Window control; it only loads its XAML, and its
 * navigation handler does nothing.
 */
using GarneNo.Views.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace GarneNo.Views.Windows {
    /// <summary>
    /// Interaction logic for webbrowserviewer.xaml
    /// </summary>
    public partial class WebBrowserViewer : GarneNo.Views.Controls.Window {
        public WebBrowserViewer() {
            InitializeComponent();
        }

        private void OnWebLoaded(object sender, NavigationEventArgs e) {

        }
    }
}
