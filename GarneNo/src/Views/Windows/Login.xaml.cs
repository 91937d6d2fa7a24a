/*
 * Login dialog that exposes its controls and lists to outside code. That code drives the login
 * through LoginHandler and ModuleChangedHandler and calls the Fetch methods to fill the module,
 * client, year and workstation combos from the database layer. Modules are copied into both the
 * local Ucis list and App.Current.Ucis. App.Current.CurrentUciIndex stays -2 until the dialog
 * closes with OK, when it takes the selected module index. Choosing a client reloads its years; OK
 * saves workstation, client and year, while Cancel unauthenticates before closing.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows;
using RalvaZo.Models.Items;
using GarneNo.Models.Platform;

namespace GarneNo.Views.Windows;

/// <summary>
/// Login.xaml
/// </summary>
public partial class Login : GarneNo.Views.Controls.Window
{
    public Action<Login>? LoginHandler;
    public Action<Login>? ModuleChangedHandler;
    public TextBox TbUser => tbName;
    public PasswordBox PbPassword => pbPassword;
    public ComboBox CbModule => cbModule;
    public Grid GdOptions => gdOptions;
    public ComboBox CbClient => cbClient;
    public Button BtOk => btOk;
    public Button BtCancel => btCancel;

    public ObservableCollection<ClientItem> Clients { get; private set; }
    public ObservableCollection<string> Years { get; private set; }
    public ObservableCollection<string> Workstations { get; private set; }
    public IntPtr Data { get; set; }
    public bool HasUcis { get; set; }
    public ObservableCollection<UciItem> Ucis { get; } = new ObservableCollection<UciItem>();

    public Login()
    {
        Clients = new ObservableCollection<ClientItem>();
        Years = new ObservableCollection<string>();
        Workstations = new ObservableCollection<string>();
        DataContext = this;
        InitializeComponent();
        // The index stays -2 unless CloseWindow(true) later replaces it with the selected module
        // index.
        App.Current.CurrentUciIndex.Value = -2;
    }

    /// <summary>
    /// Both lists are cleared and filled together in the same order, so a cbModule index is also
    /// valid in App.Current.Ucis, as CloseWindow relies on.
    /// </summary>
    public void FetchUcis()
    {
        Ucis.Clear();
        var list = App.Current.DbUsage.FetchUcis();
        App.Current.Ucis.Clear();
        foreach (var uci in list)
        {
            Ucis.Add(uci);
            App.Current.Ucis.Add(uci);
        }

        cbModule.ItemsSource = Ucis;
    }
    /// <summary>
    /// Does nothing when HasUcis is set. Otherwise it treats the text returned by a fixed Execute
    /// command as the single module name. Empty output leaves both lists empty; any other value
    /// becomes one item with id 0, which is then selected.
    /// </summary>
    public void TryFetchSingleUci()
    {
        if (HasUcis)
            return;
        var value = App.Current.DbUsage.Execute("S %DL=$C(167),X=$G(^Z(2)) S:X?1N.N X=$$T^QFET(\"Q\",X) W X");
        Ucis.Clear();
        App.Current.Ucis.Clear();
        if (string.IsNullOrEmpty(value))
            return;
        Ucis.Add(new UciItem(0, value));
        App.Current.Ucis.Add(Ucis[0]);
        cbModule.SelectedIndex = 0;
    }

    public int FetchClients()
    {
        Clients.Clear();
        App.Current.DbUsage.FetchClients().ForEach(Clients.Add);
        cbClient.ItemsSource = Clients;
        return Clients.Count;
    }
    /// <summary>
    /// Selects the last year in the list; with no years the index is -1, meaning no selection.
    /// </summary>
    public void FetchYears(string clientIndex)
    {
        Years.Clear();
        App.Current.DbUsage.FetchYears(clientIndex).ForEach(Years.Add);
        cbYear.ItemsSource = Years;
        cbYear.SelectedIndex = Years.Count - 1;
    }
    public void FetchWorkstations()
    {
        Workstations.Clear();
        App.Current.DbUsage.FetchWorkstations().ForEach(Workstations.Add);
        cbWorkstation.ItemsSource = Workstations;
    }
    /// <summary>
    /// Linear search returning the position in Ucis, or -1 when no module matches.
    /// </summary>
    public int GetUciIndex(int id)
    {
        for (int i = 0, l = Ucis.Count; i < l; i++)
            if (Ucis[i].Id == id)
                return i;
        return -1;
    }
    public int GetUciIndex(string uci)
    {
        for (int i = 0, l = Ucis.Count; i < l; i++)
            if (Ucis[i].Uci.Equals(uci))
                return i;
        return -1;
    }

    /// <summary>
    /// The getter returns the selected client's Index, or an empty string when nothing is selected.
    /// The setter selects the client whose Index equals the value, and falls back to index 0 on
    /// null, empty or no match.
    /// </summary>
    public string ClientSelected
    {
        get => cbClient.SelectedIndex > -1 ? Clients[cbClient.SelectedIndex].Index : string.Empty;

        set
        {
            if (!string.IsNullOrEmpty(value))
            {
                for (int i = 0; i < Clients.Count; i++)
                {
                    if (value.Equals(Clients[i].Index))
                    {
                        cbClient.SelectedIndex = i;
                        return;
                    }
                }
            }
            cbClient.SelectedIndex = 0;
        }
    }
    /// <summary>
    /// Same matching and index-0 fallback as ClientSelected, but it compares the year strings
    /// directly.
    /// </summary>
    public string YearSelected
    {
        get => cbYear.SelectedIndex > -1 ? Years[cbYear.SelectedIndex] : string.Empty; 

        set
        {
            if (!string.IsNullOrEmpty(value))
            {
                for (int i = 0; i < Years.Count; i++)
                {
                    if (value.Equals(Years[i]))
                    {
                        cbYear.SelectedIndex = i;
                        return;
                    }
                }
            }
            cbYear.SelectedIndex = 0;
        }

    }
    /// <summary>
    /// Typed text takes priority over the list selection, so a workstation name that is not in the
    /// list can still be saved.
    /// </summary>
    public string WorkstationSelected
    {
        get => !string.IsNullOrEmpty(cbWorkstation.Text) ? cbWorkstation.Text : cbWorkstation.SelectedIndex > -1 ? Workstations[cbWorkstation.SelectedIndex] : string.Empty;
    }

    /// <summary>
    /// Puts the caret at the end of the name and refreshes the enabled state. The password box gets
    /// focus only when a name is present and the password is empty; otherwise the name box does.
    /// </summary>
    public void SetLoginInfos(string u, string p)
    {
        tbName.Text = u;
        pbPassword.Password = p;
        tbName.CaretIndex = tbName.Text.Length;
        UpdateOptions();
        if (!string.IsNullOrEmpty(tbName.Text) && string.IsNullOrEmpty(pbPassword.Password))
            pbPassword.Focus();
        else
            tbName.Focus();
    }

    public void CloseWindow(bool isOk)
    {
        App.Current.CurrentUciIndex.Value = isOk ? cbModule.SelectedIndex : -2;
        Close(isOk);
    }

    public void UpdateModule()
    {
        lbModule.IsEnabled = cbModule.IsEnabled = Ucis.Count > 0;
        lbModule.Foreground = lbModule.IsEnabled ? Brushes.Black : Brushes.Gray;
    }
    public void UpdateClient()
    {
        lbClient.IsEnabled = cbClient.IsEnabled = Clients.Count > 0;
        lbClient.Foreground = lbClient.IsEnabled ? Brushes.Black : Brushes.Gray;
    }
    public void UpdateYear()
    {
        lbYear.IsEnabled = cbYear.IsEnabled = Years.Count > 0;
        lbYear.Foreground = lbYear.IsEnabled ? Brushes.Black : Brushes.Gray;
    }
    public void UpdateWorkstation()
    {
        lbWorkstation.IsEnabled = cbWorkstation.IsEnabled = Workstations.Count > 0;
        lbWorkstation.Foreground = lbWorkstation.IsEnabled ? Brushes.Black : Brushes.Gray;
    }
    /// <summary>
    /// Each Update method enables a label and its combo only when the backing list is non-empty,
    /// and greys the label otherwise.
    /// </summary>
    public void UpdateOptions()
    {
        UpdateModule();
        UpdateClient();
        UpdateYear();
        UpdateWorkstation();
    }
    /// <summary>
    /// Clearing does not change the enabled state; UpdateOptions must run afterwards for the
    /// controls to reflect the empty lists.
    /// </summary>
    public void ResetOptions()
    {
        Clients.Clear();
        Years.Clear();
        Workstations.Clear();
    }

    public void SetCurrentWorkstation()
    {
        // The machine name is set both as text and as the selected value, so WorkstationSelected
        // returns it even when it is not in the list.
        cbWorkstation.SelectedValue = cbWorkstation.Text = Environment.MachineName;
    }

    private void OnLoginInfoChanged(object sender, RoutedEventArgs e)
    {
        LoginHandler?.Invoke(this);
    }

    private void OnModuleChanged(object sender, SelectionChangedEventArgs e)
    {
        ModuleChangedHandler?.Invoke(this);
    }

    /// <summary>
    /// Changes are ignored while the client list is empty or nothing is selected, such as while
    /// FetchClients is clearing it.
    /// </summary>
    private void OnClientChanged(object sender, SelectionChangedEventArgs e)
    {
        if (Clients.Count < 1) return;
        var value = ClientSelected; 
        if (string.IsNullOrEmpty(value)) return;
        FetchYears(value);
    }

    /// <summary>
    /// The Yes button routes to Ok, so it shares the save path with direct calls to Ok.
    /// </summary>
    protected override void OnYes(object sender, RoutedEventArgs e)
    {
        Ok();
    }

    protected override void OnNo(object sender, RoutedEventArgs e)
    {
        App.Current.DbUsage.Unauthenticate();
        CloseWindow(false);
    }
    /// <summary>
    /// The client, year and workstation are read from the combos before CloseWindow runs, and the
    /// command-line szIP and szPT values are saved alongside the client and year.
    /// </summary>
    public void Ok()
    {
        App.Current.DbUsage.SaveWorkstation(WorkstationSelected);
        App.Current.DbUsage.SaveClientAndYear(ClientSelected, YearSelected, App.Current.CmdLineArgs.szIP, App.Current.CmdLineArgs.szPT);
        App.Current.Data.Client.Value = ClientSelected;
        CloseWindow(true);
    }


}
