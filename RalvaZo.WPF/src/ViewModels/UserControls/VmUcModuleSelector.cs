/*
 * Drives a selector for module, workstation, client and year, mirroring the shared selection held
 * in AppClient.Current.Data. The setters push a choice into that shared data or the database.
 * Change events on the shared data rebuild the bound lists on the main thread and re-announce the
 * selected indices. Choosing a module does not change the selection directly: it starts a delayed
 * authentication, and the module index only moves when AppData reports a new current module.
 */
using RalvaZo.Models;
using RalvaZo.Models.Data;
using RalvaZo.Models.DbUsage;
using RalvaZo.Models.Interface;
using RalvaZo.Models.Items;
using RalvaZo.WPF.Models.Data;
using RalvaZo.WPF.Models.Platform;
using System.Collections.ObjectModel;
using System.Linq;
using AApp = RalvaZo.Models.Platform.AApp;

namespace RalvaZo.WPF.ViewModels.UserControls {
    public class VmUcModuleSelector : VmNotifyItem, IDuHandler {
        /// <summary>
        /// Du may be null, so the two status properties read it with null checks and report false
        /// in that case.
        /// </summary>
        public ClientDbUsage Du => AppClient.Current?.Du as ClientDbUsage;
        public AppDataClient AppData => AppClient.Current.Data;
        public bool IsDbConnected => Du?.IsDbConnected?.Value ?? false;
        public bool IsAuthenticated => Du?.IsAuthenticated?.Value ?? false;
        /// <summary>
        /// These lists are bound to the UI and refilled from AppData by the change handlers, never
        /// edited directly.
        /// </summary>
        public ObservableCollection<UciItem> Modules { get; } = new ObservableCollection<UciItem>();
        public ObservableCollection<string> Workstations { get; } = new ObservableCollection<string>();
        public ObservableCollection<ClientItem> Clients { get; } = new ObservableCollection<ClientItem>();
        public ObservableCollection<string> Years { get; } = new ObservableCollection<string>();

        /// <summary>
        /// Each nullable field overrides its getter. Handlers set it to -1 while the list is
        /// rebuilt, so the UI shows no selection, then back to null so the getter reads AppData
        /// again.
        /// </summary>
        private int? selectedModuleIndex = null;
        public int SelectedModuleIndex {
            get => selectedModuleIndex ?? (int)AppData.CurrentModuleIndex;
            // The setter stores nothing; it only records the index and starts the login task.
            set => TryLoginDb(value);
        }

        private int? selectedWorkstationIndex = null;
        public int SelectedWorkstationIndex {
            get {
                if (selectedWorkstationIndex != null) { return selectedWorkstationIndex.Value; }
                string configuredWorkstation = AppData.Parameters?.Workstation ?? string.Empty;
                // For example, with Workstations ["A","B"], configured "B" and current "X", the
                // current value becomes "B" and the getter returns 1. If neither value is in the
                // list, it returns -1.
                int configuredWorkstationIndex = Workstations.IndexOf(configuredWorkstation);
                // A configured workstation found in the list is used when the current one is not in the list.
                AppData.CurrentWorkstion.Value = configuredWorkstationIndex != -1 && Workstations.IndexOf(AppData.CurrentWorkstion.Value) == -1 ? configuredWorkstation : AppData.CurrentWorkstion.Value;
                return Workstations.IndexOf(AppData.CurrentWorkstion.Value);
            }
            set {
                // ElementAtOrDefault gives null for -1 or any out-of-range index, so clearing the
                // selection leaves the current workstation as it is.
                string cWorkstation = Workstations.ElementAtOrDefault(value);
                if (cWorkstation != null) {
                    AppData.CurrentWorkstion.Value = cWorkstation;
                }
            }
        }

        private int? selectedClientIndex = null;
        public int SelectedClientIndex {
            // The client is matched by its Index through object.Equals, not by its position in the
            // list.
            get => selectedClientIndex ?? Clients.IndexOf(x => object.Equals(x.Index, AppData.CurrentClientIndex.Value));
            set {
                var cClient = Clients.ElementAtOrDefault(value);
                if (cClient != null) {
                    this.AppData.CurrentClientIndex.Value = cClient.Index;
                    this.AppData.UpdateTestedClientYear(true);
                }
            }
        }

        private int? selectedYearIndex = null;
        public int SelectedYearIndex {
            get {
                // The year index is worked out once and cached until OnClientChanged resets it. If
                // the database returns no value, the largest year string is used; for same-length
                // numeric years this is the latest one. A value not found in the list caches -1.
                if (selectedYearIndex == null) {
                    string client = this.Du.QueryDb(@"W $P($G(^ZDA(""MD"",%USER)),%DL,2)");
                    if (!string.IsNullOrEmpty(client)) {
                        selectedYearIndex = Years.IndexOf(client);
                    } else {
                        selectedYearIndex = Years.IndexOf(Years.Max());
                    }
                }
                return selectedYearIndex.Value;
            }
            set {
                var cYear = Years.ElementAtOrDefault(value);
                if (cYear != null) {
                    selectedYearIndex = value;
                    this.AppData.CurrentYear.Value = cYear;
                    // Wraps the year in double quotes and doubles any quote inside it, so 20"24
                    // becomes "20""24", before it is embedded in the database command.
                    string quotedYear = "\"" + cYear.Replace("\"", "\"\"") + "\"";
                    this.Du.QueryDb($@"S $P(^ZDA(""MD"",%USER),%DL,2)={quotedYear}");
                    this.AppData.UpdateTestedClientYear(true);
                }
            }
        }

        private readonly DelayTask LoginDbTask;
        /// <summary>
        /// The index is read by tryLoginDb when the task body executes, so the most recently stored
        /// index is the one used.
        /// </summary>
        private int tryingModuleIndex = -1;

        private bool NeedUpdateTestedClientYear { get; }
        /// <summary>
        /// The needUpdateTestedClientYear flag selects which authentication call tryLoginDb makes.
        /// VmWinOptionLogin passes true.
        /// </summary>
        public VmUcModuleSelector(bool needUpdateTestedClientYear = false) {
            this.NeedUpdateTestedClientYear = needUpdateTestedClientYear;
            this.LoginDbTask = new DelayTask(tryLoginDb, 10);
            // A change in authentication can change the available modules, so it triggers a module
            // list refresh.
            AppData.Du.IsAuthenticated.Changed += OnModulesChanged;
            AppData.CurrentModuleIndex.Changed += OnModuleChanged;
            AppData.CurrentWorkstion.Changed += OnWorkstionhanged;
            AppData.CurrentClientIndex.Changed += OnClientChanged;
            AppData.CurrentYear.Changed += OnYearChanged;
        }

        /// <summary>
        /// The finally block clears the -1 override even if Sync throws, so the selection always
        /// returns to AppData's module.
        /// </summary>
        public void UpdateModules() => AApp.TryInvokeOnMainThread(() => {
            this.selectedModuleIndex = -1;
            NotifyPropertyChanged(nameof(SelectedModuleIndex));
            try {
                this.Modules.Sync(this.AppData.Modules);
            } finally {
                this.selectedModuleIndex = null;
                NotifyPropertyChanged(nameof(SelectedModuleIndex));
            }
        });
        private void OnModulesChanged() => UpdateModules();
        /// <summary>
        /// A module change rebuilds both the workstation and client lists, then re-announces all
        /// three indices, including the module that has just taken effect.
        /// </summary>
        private void OnModuleChanged() => AApp.TryInvokeOnMainThread(() => {
            this.selectedWorkstationIndex = -1;
            this.selectedClientIndex = -1;
            NotifyPropertyChanged(nameof(SelectedWorkstationIndex));
            NotifyPropertyChanged(nameof(SelectedClientIndex));
            try {
                this.Workstations.Sync(this.AppData.Workstations);
                this.Clients.Reset(this.AppData.Clients);
            } finally {
                this.selectedWorkstationIndex = null;
                this.selectedClientIndex = null;
                NotifyPropertyChanged(nameof(SelectedWorkstationIndex));
                NotifyPropertyChanged(nameof(SelectedClientIndex));
                NotifyPropertyChanged(nameof(SelectedModuleIndex));
            }
        });
        private void OnWorkstionhanged() => AApp.TryInvokeOnMainThread(() => {
            NotifyPropertyChanged(nameof(SelectedWorkstationIndex));
        });
        private void OnClientChanged() => AApp.TryInvokeOnMainThread(() => {
            this.selectedYearIndex = -1;
            NotifyPropertyChanged(nameof(SelectedYearIndex));
            try {
                this.Years.Reset(this.AppData.Years);
                //make sure latest years are on top of the list
                if (this.Years.Count > 0 && int.Parse(this.Years[0]) < int.Parse(this.Years[this.Years.Count - 1])) {
                    this.Years.ReverseCollection();
                }
            } finally {
                this.selectedYearIndex = null;
                NotifyPropertyChanged(nameof(SelectedYearIndex));
                NotifyPropertyChanged(nameof(SelectedClientIndex));
            }
        });
        private void OnYearChanged() => AApp.TryInvokeOnMainThread(() => {
            NotifyPropertyChanged(nameof(SelectedYearIndex));
        });

        /// <summary>
        /// Notifications go through TryInvokeOnMainThread because this body runs from LoginDbTask.
        /// Exceptions from authentication are shown in a message box.
        /// </summary>
        private void tryLoginDb() => Ex.Try(() => {
            this.selectedModuleIndex = -1;
            AApp.TryInvokeOnMainThread(() => NotifyPropertyChanged(nameof(SelectedModuleIndex)));
            try {
                if (this.NeedUpdateTestedClientYear) {
                    // With the flag set, the tested client and year are updated with false before
                    // AuthenticateDb is called with false. Otherwise AuthenticateDb is called with
                    // true.
                    this.AppData.UpdateTestedClientYear(false);
                    this.AppData.AuthenticateDb(false, this.tryingModuleIndex);
                } else {
                    this.AppData.AuthenticateDb(true, this.tryingModuleIndex);
                }
            } finally {
                this.selectedModuleIndex = null;
                AApp.TryInvokeOnMainThread(() => NotifyPropertyChanged(nameof(SelectedModuleIndex)));
            }
        }, ex => AppClient.Current.MsgBox(ex));
        private void TryLoginDb(int moduleIndex) {
            this.tryingModuleIndex = moduleIndex;
            this.LoginDbTask.Run();
        }

        /// <summary>
        /// Called as an IDuHandler when the database connection state changes.
        /// </summary>
        public void OnDbConnectionChanged() {
            NotifyPropertyChanged(nameof(IsDbConnected));
        }

        /// <summary>
        /// Authentication can change the module list, so modules are refreshed before
        /// IsAuthenticated is announced.
        /// </summary>
        public void OnDbAuthenticationChanged() {
            UpdateModules();
            NotifyPropertyChanged(nameof(IsAuthenticated));
        }

        protected override void OnDisposing(bool isDisposingManagedResources) {
            this.LoginDbTask.Dispose();
            base.OnDisposing(isDisposingManagedResources);
        }
    }
}
