using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using GarneNo.ViewModels.Windows;
using Controls = System.Windows.Controls;
using Input = System.Windows.Input;
using Media = System.Windows.Media;

namespace GarneNo.Views.Windows;

/// <summary>
/// Interaction logic for ImageMagnifier.xaml
/// </summary>
public partial class ImageMagnifier : Window
{
    private readonly VMImageMagnifier Vm;

    public void Center()
    {
    }

    /// <summary>
    /// Sets the owner window programmatically or from context.
    /// It should be called after setting up the InitializeComponents so that the window handle is available.
    /// </summary>
    private void SetOwner()
    {
        // The owner is picked in order: main window, then the AApp context as a window, then the
        // AApp context as a native handle.
        if (Application.Current?.MainWindow is Window mw)
        {
            Owner = mw;
            return;
        }

        if (RalvaZo.WPF.Models.Platform.AApp.Current?.Context is Window w)
        {
            Owner = w;
            return;
        }

        if (RalvaZo.WPF.Models.Platform.AApp.Current?.Context is IntPtr hwndParent)
        {
            if (IntPtr.Zero != hwndParent)
            {
                // A native handle cannot go into Owner, which takes only a WPF Window, so it is
                // set through WindowInteropHelper instead.
                var helper = new WindowInteropHelper(this) { Owner = hwndParent };
                Loaded += (s, e) => Center();
            }
        }
    }

    public ImageMagnifier(bool isLocale, string path)
    {
        DataContext = this.Vm = new VMImageMagnifier(isLocale, path);
        InitializeComponent();
        SetOwner();
    }

    private void CloseImage(object sender, EventArgs e) => Close();

    /// <summary>
    /// When escape keypress hide the window.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void Window_PreviewKeyDown(object sender, Input.KeyEventArgs e)
    {
        // Escape only hides the window, which keeps the instance alive. The Close button closes
        // it.
        if (e.Key == Key.Escape)
            Visibility = Visibility.Hidden;
    }
}
