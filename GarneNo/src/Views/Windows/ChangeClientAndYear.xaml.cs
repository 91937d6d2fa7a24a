/*
 * A modal dialog for choosing a client and a financial year. Choosing a client makes the view
 * model fetch that client's years. After the base dialog is confirmed, DoModal checks both
 * selections and does nothing if they match the current user state. Otherwise it asks
 * ChangeLoginRequester for the change, raises ClientAndYearChanged, and writes the choice into the
 * app data.
 */
using RalvaZo.Models.Items;
using GarneNo.Models.Platform;
using GarneNo.ViewModels.Windows;
using System.Windows;
using System.Windows.Controls;

namespace GarneNo.Views.Windows
{
    /// <summary>
    /// Interaction logic for ChangeClientAndYear.xaml
    /// </summary>
    public partial class ChangeClientAndYear : Controls.Window
    {
        VmChangeClientAndYear Vm { get; } = new VmChangeClientAndYear();
        public ChangeClientAndYear() : base()
        {
            DataContext = Vm;
            InitializeComponent();
        }

        /// <summary>
        /// A cleared or non-ClientItem selection passes null to FetchYears.
        /// </summary>
        void OnClientChanged(object sender, SelectionChangedEventArgs e) => Vm.FetchYears((sender as ComboBox)?.SelectedItem as ClientItem);

        public void DoModal()
        {
            // If the base dialog returns false, the method stops and changes nothing.
            if (!base.DoModal())
                return;
            var client = (cbClient.SelectedItem as ClientItem)?.Index;
            if (string.IsNullOrEmpty(client))
            {
                new MsgBox().Show("Kein Mandant ausgewählt!", "Fehler", RalvaZo.Models.Data.MsgLevel.Error | RalvaZo.Models.Data.MsgLevel.OK);
                return;
            }
            var year = cbYear.SelectedItem as string;
            if (string.IsNullOrEmpty(year))
            {
                new MsgBox().Show("Kein Wirtschaftsjahr ausgewählt!", "Fehler", RalvaZo.Models.Data.MsgLevel.Error | RalvaZo.Models.Data.MsgLevel.OK);
                return;
            }
            // When both values match the user's current client and year, no request or event is
            // made.
            if (client.Equals(Vm.UserState.Client) && year.Equals(Vm.UserState.Year))
                return;

            // If the request cannot be sent, the method returns before any event is raised or data
            // is changed.
            if (!App.Current.ChangeLoginRequester.TrySendRequest())
                return;
            {
                // The event fires before App.Current.Data is updated, so its handlers still see
                // the old values there.
                App.Current.ClientAndYearChanged?.Invoke(client, year);
                var data = App.Current.Data;
                if (data is not null)
                {
                    data.CurrentClientIndex.Value = client;
                    data.CurrentYear.Value = year;
                    data.UpdateTestedClientYear(true);
                }
            }
        }
    }
}
