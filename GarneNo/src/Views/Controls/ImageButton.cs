/*
 * A button that shows an image and text and works in one of two modes. When IsDropDown is false, a
 * click is passed on through the Clicked event. When it is true, the same click opens the
 * cmDropDown context menu instead and Clicked is not raised. The dependency properties hold the
 * values the control's XAML binds to. The menu's data context is the button itself, so menu
 * bindings can reach ItemsSource and the other properties.
 */
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace GarneNo.Views.Controls
{
    /// <summary>
    /// 带图片和文字的Button，并且支持右键
    /// </summary>
    public partial class ImageButton : Button
    {
        public static readonly DependencyProperty ImageSourceProperty = DependencyProperty.Register("ImageSource", typeof(ImageSource), typeof(ImageButton), new FrameworkPropertyMetadata(default(ImageSource)));
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(ImageButton), new FrameworkPropertyMetadata(null));
        public static readonly DependencyProperty IsDropDownProperty = DependencyProperty.Register("IsDropDown", typeof(bool), typeof(ImageButton), new FrameworkPropertyMetadata(default(bool)));
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(ImageButton), new FrameworkPropertyMetadata(null));
        public static readonly DependencyProperty ImageWidthProperty = DependencyProperty.Register("ImageWidth", typeof(int), typeof(ImageButton), new FrameworkPropertyMetadata(0));
        public static readonly DependencyProperty ImageHeightProperty = DependencyProperty.Register("ImageHeight", typeof(int), typeof(ImageButton), new FrameworkPropertyMetadata(0));

        public ImageButton()
        {
            InitializeComponent();
            Click += OnClick;
            // The menu opens relative to gdContent rather than the button as a whole. A context
            // menu does not inherit the button's DataContext, so it is set explicitly to let its
            // bindings see the button's properties.
            cmDropDown.PlacementTarget = gdContent;
            cmDropDown.DataContext = this;
        }

        /// <summary>
        /// This property is write-only. It opens or closes the menu, and there is no getter to read
        /// the menu's state back.
        /// </summary>
        public bool IsDropDownOpen { set => cmDropDown.IsOpen = value; }

        public ImageSource ImageSource { get => GetValue(ImageSourceProperty) as ImageSource; set => SetValue(ImageSourceProperty, value); }
        public string Text { get => GetValue(TextProperty) as string; set => SetValue(TextProperty, value); }
        public bool IsDropDown { get => (bool)GetValue(IsDropDownProperty); set => SetValue(IsDropDownProperty, value); }
        public IEnumerable ItemsSource { get => GetValue(ItemsSourceProperty) as IEnumerable; set => SetValue(ItemsSourceProperty, value); }
        public int ImageWidth { get => (int)GetValue(ImageWidthProperty); set => SetValue(ImageWidthProperty, value); }
        public int ImageHeight { get => (int)GetValue(ImageHeightProperty); set => SetValue(ImageHeightProperty, value); }

        public event RoutedEventHandler Clicked;

        private void OnClick(object sender, RoutedEventArgs e)
        {
            // In drop-down mode the click is consumed by opening the menu, and the early return
            // keeps Clicked from also firing for the same click.
            if (IsDropDown)
            { IsDropDownOpen = true; return; }
            Clicked?.Invoke(sender, e);
        }
    }
}
