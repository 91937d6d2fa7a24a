/*
 * Shows every icon from ImageData in a list and lets the user pick one, returning the choice
 * through IconSelected once the dialog closes. Icons is filled before DataContext and
 * InitializeComponent, so the list binding sees the full collection when it loads. OK, Cancel and
 * the mouse handler all go through CloseWindow, which sets DialogResult, so the window must be
 * opened with ShowDialog.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using GarneNo.Models.Data;

namespace GarneNo.Views.Windows
{
    /// <summary>
    /// Interaction logic for IconPicker.xaml
    /// </summary>
    public partial class IconPicker : Window
    {
        public ObservableCollection<ImageSrc> Icons { get; } = new ObservableCollection<ImageSrc>();
        public IconPicker()
        {
            ImageData.GetIcons().ForEach(Icons.Add);
            DataContext = this;
            InitializeComponent();
        }

        /// <summary>
        /// Values past the end are clamped to the last icon: with 10 icons, setting 15 selects
        /// index 9. With no icons the clamp yields -1, which clears the selection. Scrolling and
        /// focusing happen only when an item ends up selected.
        /// </summary>
        public int IconSelectedIndex { get => lbIcons.SelectedIndex; set
            {
                lbIcons.SelectedIndex = value >= Icons.Count? Icons.Count - 1:value;
                if (lbIcons.SelectedItem != null)
                {
                    lbIcons.ScrollIntoView(lbIcons.SelectedItem);
                    lbIcons.Focus();
                }
            }
        }
        public ImageSource IconSelected {
            get {
                // Returns null when nothing is selected (index -1) or the index is out of range,
                // so callers must check before using the image.
                if (lbIcons.SelectedIndex < 0 || lbIcons.SelectedIndex >= Icons.Count)
                {
                    return null;
                }
                return Icons[lbIcons.SelectedIndex].ImgSrc;
            }
        }
        private void CloseWindow(bool isOk)
        {
            DialogResult = isOk;
            Close();
        }
        private void OnOk(object sender, RoutedEventArgs e)
        {
            CloseWindow(true);
        }

        private void OnCancel(object sender, RoutedEventArgs e)
        {
            CloseWindow(false);
        }

        /// <summary>
        /// A mouse-button event on the list confirms the dialog just like OK.
        /// </summary>
        private void OnIconSelected(object sender, MouseButtonEventArgs e)
        {
            CloseWindow(true);
        }
    }
}
