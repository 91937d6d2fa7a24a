/*
 * A view model for a dialog that chooses a client and a year. Clients are loaded from the database
 * once at construction, and the one stored in the user state is preselected. FetchYears must be
 * called for a client to refill the year list and pick a year.
 */
using GarneNo.Models.Platform;
using System.Collections.ObjectModel;
using RalvaZo.Models.Items;
using RalvaZo.Models.Data;

namespace GarneNo.ViewModels.Windows
{
    public class VmChangeClientAndYear : RalvaZo.Models.Items.NotifyItem
    {
        public ObservableCollection<ClientItem> Clients { get; } = new ObservableCollection<ClientItem>();
        public ObservableCollection<string> Years { get; } = new ObservableCollection<string>();

        public UserState UserState { get; } = new UserState();

        int clientSelectedIndex = -1;
        public int ClientSelectedIndex { get => clientSelectedIndex; set => SetProperty(ref clientSelectedIndex, value); }
        int yearSelectedIndex = -1;
        public int YearSelectedIndex { get => yearSelectedIndex; set => SetProperty(ref yearSelectedIndex, value); }

        public VmChangeClientAndYear()
        {
            Clients.AddRange(App.Current.DbUsage.FetchClients());
            // Preselects the client whose index matches the one stored in the user state.
            ClientSelectedIndex = Clients.IndexOf(x => object.Equals(x.Index, UserState.Client));
        }

        public void FetchYears(ClientItem client)
        {
            Years.Clear();
            // A null client leaves Years empty and does not touch YearSelectedIndex.
            if (client == null)
                return;
            Years.AddRange(App.Current.DbUsage.FetchYears(client.Index));
            // Reverses the order in which the database returned the years.
            Years.ReverseCollection();
            // Selects the stored year if present; if the found index is not valid for Years, the
            // last entry is used instead. With three years and no match the index is 2; with no
            // years at all it is -1.
            YearSelectedIndex = Years.IndexOf(x => object.Equals(x, UserState.Year))
                .UseIf(x => Years.Count - 1, x => (x.ToIndex().IsValidFor(Years)) == false);
        }
    }
}
