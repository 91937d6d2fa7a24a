/*
 * Desktop appearance settings window bound to a VmDesktopOption, whose DsktpBg element is hosted
 * inside the bdDesktopBg border. Background, foreground and font are each edited in a Windows
 * Forms colour or font dialog seeded with the current value, and the result, changed or not, is
 * passed to the view model. A photo is accepted only if a BitmapImage can be built from the chosen
 * file. OnYes stores the settings through the view model before the base handler runs.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media.Imaging;
using GarneNo.Models.Platform;
using GarneNo.ViewModels.Windows;

namespace GarneNo.Views.Windows;

/// <summary>
/// Interaction logic for DesktopOption.xaml
/// </summary>
public partial class DesktopOption
    : GarneNo.Views.Controls.Window
{
    public readonly VmDesktopOption Vm = new VmDesktopOption();
    public DesktopOption()
    {
        DataContext = Vm;
        InitializeComponent();
        bdDesktopBg.Child = Vm.DsktpBg;
            
    }

    private void OnChangeBg(object sender, RoutedEventArgs e)
    {
        var bg = Vm.DsktpInfo.Background;
        PopupColorDialog(ref bg);
        Vm.ChangeBg(bg);
    }

    private void OnBrowserPhoto(object sender, RoutedEventArgs e)
    {
        var dlgOpen = new Microsoft.Win32.OpenFileDialog();
        var imageExtensions = new[] { "jpeg", "jpg", "jfif", "bmp", "tif", "png", "gif" };
        var filters = new List<string>();
        foreach (var ie in imageExtensions)
            filters.Add(ie.ToUpper()+" Files (*." + ie + ")|*." + ie);
        // The combined filter is inserted first, e.g. "All Image Files|*.jpeg;*.jpg;...", so it is
        // the default. Per-type entries such as "JPEG Files (*.jpeg)|*.jpeg" follow, with "All
        // Files" last.
        filters.Insert(0, "All Image Files|*." + string.Join(";*.", imageExtensions));
        filters.Add("All Files (*.*)|*.*"); // last filter

        dlgOpen.Filter = string.Join("|", filters);
        if (dlgOpen.ShowDialog() is true)
        {
            try
            {
                // The bitmap is built only to test that the file can be loaded; on failure an
                // error is shown and the image setting is left unchanged.
                new BitmapImage(new Uri(dlgOpen.FileName));
            }
            catch (Exception)
            {
                MessageBox.Show("Invalid Image file!", App.Current.AppTitle, MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            Vm.DsktpInfo.Image = dlgOpen.FileName;
        }
    }

    private void OnChangeFg(object sender, RoutedEventArgs e)
    {
        var bg = Vm.DsktpInfo.Foreground;
        PopupColorDialog(ref bg);
        Vm.ChangeFg(bg);
    }

    private void OnChangeFt(object sender, RoutedEventArgs e)
    {
        var ft = new System.Drawing.Font(Vm.DsktpInfo.FontFamilyName, Vm.DsktpInfo.FontSize);
        PopupFontDialog(ref ft);
        Vm.ChangeFt(ft);
    }

    /// <summary>
    /// The ref value is replaced only when the dialog returns OK, so on Cancel the caller passes
    /// the original value on to the view model.
    /// </summary>
    private void PopupColorDialog(ref System.Drawing.Color color)
    {
        var dlg = new Models.Platform.ColorDialog(this)
        {
            Color = color,
            AllowFullOpen = true,
            FullOpen = true
        };
        if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            color = dlg.Color;
    }
    private void PopupFontDialog(ref System.Drawing.Font font)
    {
        var dlg = new Models.Platform.FontDialog(this)
        {
            Font = font,
            MinSize = 0,
            MaxSize = 99
        };
        if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            font = dlg.Font;
    }

    protected override void OnYes(object sender, RoutedEventArgs e)
    {
        Vm.StoreDesktopInfos();
        base.OnYes(sender, e);
    }
}
