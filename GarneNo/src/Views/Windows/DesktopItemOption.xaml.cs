/*
 * Edits one desktop item in a dialog. SetDesktopItem copies the given item into Di, shows its
 * memo, name and icon, and loads the parameter list for that memo. The memo combo is filled once
 * from the menu list at construction, while UpdateParas refills the parameter combo. On OK the
 * first space-separated word of each combo's text, plus the name, is written back into Di, which
 * is saved before the dialog closes with a true result. The icon button opens an IconPicker and
 * stores the picked index plus one, as text, in Di.Iimage.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using RalvaZo.Models;
using RalvaZo.Models.Items;
using GarneNo.Models.Data;
using GarneNo.Models.Platform;

namespace GarneNo.Views.Windows;

/// <summary>
/// Interaction logic for DesktopItemOption.xaml
/// </summary>
public partial class DesktopItemOption : GarneNo.Views.Controls.Window
{
    public ObservableCollection<string> Menus { get; private set; }
    public ObservableCollection<string> Paras { get; private set; }

    public DesktopBaseItem Di { get; private set; }

    public DesktopItemOption()
    {
        Menus = new ObservableCollection<string>();
        Paras = new ObservableCollection<string>();
        Di = new DesktopBaseItem();
        DataContext = this;
        InitializeComponent();
        new List<string>(App.Current.DbUsage.FetchMenus()).ForEach(Menus.Add);
    }
    /// <summary>
    /// Selects the menu whose first space-separated word equals the value, so "AB" matches an entry
    /// "AB Accounts". With no match the selection is cleared and the raw value is put into the
    /// combo's text, so OnOk still saves it.
    /// </summary>
    private string MemoSelected
    {
        
        set
        {
            int i, n = Menus.Count;
            for (i = 0; i < n; i++)
                if (Menus[i].Split(' ')[0].Equals(value))
                {
                    cbMemos.SelectedIndex = i;
                    return;
                }
            cbMemos.SelectedIndex = -1;
            cbMemos.Text = value;
        }
    }
    /// <summary>
    /// Uses the same first-word match as MemoSelected, but with no match it only clears the
    /// selection and leaves the text alone.
    /// </summary>
    private string ParaSelected
    {

        set
        {
            int i, n = Paras.Count;
            for (i = 0; i < n; i++)
                if (Paras[i].Split(' ')[0].Equals(value))
                {
                    cbParas.SelectedIndex = i;
                    return;
                }
            cbParas.SelectedIndex = -1;
        }
    }

    public void SetDesktopItem(DesktopBaseItem di)
    {
        Di.Update(di);
        MemoSelected = Di.Memo;
        tbName.Text = Di.Name;
        imIcon.Source = ImageData.GetIcon(Di.IimageNumber);
        UpdateParas();
        tbName.SelectAll();
        tbName.Focus();
    }
    public IconPicker? ip { get; set; }
    /// <summary>
    /// The fetched array is used only when its first element is "J". After that come pairs of a
    /// parameter and an optional description whose first character is dropped, so
    /// ["J","P1","xDesc"] gives the entry "P1 (Desc)". Without a leading "J" the list is left
    /// unchanged, and the combo is enabled only when the list holds at least one entry.
    /// </summary>
    public void UpdateParas()
    {
        var paras = App.Current.DbUsage.FetchMemoParas(Di.Memo);
        if (paras.Length > 0 && "J".Equals(paras[0]))
        {
            Paras.Clear();
            if (paras.Length > 1)
            {
                for (var i = 1; i < paras.Length; i+=2)
                {
                    var memo = i+1 < paras.Length && !string.IsNullOrEmpty(paras[i + 1]) ? " (" + paras[i+1].Substring(1) + ")" : string.Empty;
                    Paras.Add(paras[i]+ memo);
                }
                ParaSelected = Di.Para;
            }
        }
        cbParas.IsEnabled = Paras.Count > 0;
    }

    private void SaveDesktopItem(DesktopBaseItem dbi) => App.Current.DbUsage.SaveDesktopItem(dbi);
    private void CloseWindow(bool isOk)
    {
        DialogResult = isOk;
        base.Close();
    }

    private void OnOk(object sender, RoutedEventArgs e)
    {
        // Only the text before the first space is stored, which strips display suffixes such as
        // the " (Desc)" added by UpdateParas.
        Di.Memo = cbMemos.Text.Split(' ')[0];
        Di.Name = tbName.Text;
        Di.Para = cbParas.Text.Split(' ')[0];
        SaveDesktopItem(Di);
        CloseWindow(true);
    }

    private void OnCancel(object sender, RoutedEventArgs e) => CloseWindow(false);

    private void OnChangeIcon(object sender, RoutedEventArgs e)
    {
        Ex.Try(() =>
        {
            ip = new IconPicker
            {
                Owner = this,
                IconSelectedIndex = Di.IimageNumber
            };
            ip.ShowDialog();
            if (ip.DialogResult != null && (bool)ip.DialogResult)
            { 
                Di.Iimage = (ip.IconSelectedIndex + 1).ToString();
                imIcon.Source = ImageData.GetIcon(ip.IconSelectedIndex);
            }
        });
    }
    public int NameMaxLength
    {
        set { tbName.MaxLength = value; }
    }
}
