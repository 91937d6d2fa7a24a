/*
 * View model for a login window with two modes. With ShouldTryLogin on, every edit to Data1 or
 * Data2 restarts a delayed database authentication, and IsAuthenticated follows the database. With
 * it off, authentication runs only when TryLoginDb is called, and IsAuthenticated only requires
 * both fields to be filled.
 */
using RalvaZo.Models;
using RalvaZo.Models.Data;
using RalvaZo.Models.DbUsage;
using RalvaZo.Models.Interface;
using RalvaZo.WPF.Models.Data;
using RalvaZo.WPF.Models.Platform;

namespace RalvaZo.WPF.ViewModels.Windows {
    public class VmWinLogin : VmNotifyItem, IDuHandler {
        public ClientDbUsage Du => AppClient.Current?.Du as ClientDbUsage;
        public AppDataClient AppData => AppClient.Current.Data;
        /// <summary>
        /// In live mode, input is enabled only while the database is connected; otherwise it is
        /// always enabled.
        /// </summary>
        public bool CanInputLoginInfo => ShouldTryLogin ? Du?.IsDbConnected?.Value ?? false : true;
        public bool IsAuthenticated {
            get {
                // Each read of IsAuthenticated refreshes Message from the application, which also
                // updates HasMessage and raises their notifications.
                Message = AApp.Current.GetMessage();
                // A pending delayed login counts as not authenticated, so the window does not
                // report success from stale credentials.
                return ShouldTryLogin ? !LoginDbTask.IsWaiting && (Du?.IsAuthenticated?.Value ?? false) : !string.IsNullOrEmpty(this.data1) && !string.IsNullOrEmpty(this.data2);
            }
        }

        private bool _hasMessage;
        public bool HasMessage { get => _hasMessage; private set { _hasMessage = value; NotifyPropertyChanged(); } }
        private string _message = "";
        public string Message { get => _message; set { _message = value; HasMessage = !string.IsNullOrEmpty(value); NotifyPropertyChanged(); } }
        public bool NeedParameter => AppClient.Current.Data.NeedParameter;
        public SharedEventValue<string> Parameter { get; } = new SharedEventValue<string>(string.Empty);

        private bool shouldTryLogin;
        public bool ShouldTryLogin {
            get => shouldTryLogin;
            set {
                this.shouldTryLogin = value;
                if (shouldTryLogin) {
                    Ex.Try(() => {
                        // Turning live mode on connects with the current fields if the database is
                        // not yet connected.
                        if (!Du.IsDbConnected.Value) { this.AppData.AuthenticateDb(null, new DbAuthenticateInfo(Data1, Data2)); }
                    });
                }
                NotifyPropertyChanged(nameof(CanInputLoginInfo));
                NotifyPropertyChanged(nameof(IsAuthenticated));
            }
        }
        private string WishModule = null;
        private string data1 = string.Empty;
        public string Data1 {
            get => this.data1;
            set {
                this.data1 = value;
                if (ShouldTryLogin) {
                    // Each edit restarts the delayed login through LoginDbTask rather than
                    // authenticating right away.
                    this.LoginDbTask.Run();
                }
                NotifyPropertyChanged(nameof(IsAuthenticated));
            }
        }
        private string data2 = string.Empty;
        public string Data2 {
            get => this.data2;
            set {
                this.data2 = value;
                if (ShouldTryLogin) {
                    this.LoginDbTask.Run();
                }
                NotifyPropertyChanged(nameof(IsAuthenticated));
            }
        }

        private readonly DelayTask LoginDbTask;
        public VmWinLogin() {
            this.LoginDbTask = new DelayTask(() => {
                this.TryLoginDb();
            }, 100);
        }

        /// <summary>
        /// Writes the backing fields directly, bypassing the setters, so loading stored credentials
        /// starts no login attempt.
        /// </summary>
        public void UpdateData12(string data1, string data2, string wishModule = null) {
            this.data1 = data1;
            this.data2 = data2;
            this.WishModule = wishModule;
            NotifyPropertyChanged(nameof(Data1));
            NotifyPropertyChanged(nameof(Data2));
            NotifyPropertyChanged(nameof(IsAuthenticated));
        }

        public void OnDbConnectionChanged() {
            NotifyPropertyChanged(nameof(CanInputLoginInfo));
        }

        public void OnDbAuthenticationChanged() {
            NotifyPropertyChanged(nameof(IsAuthenticated));
        }

        /// <summary>
        /// With no wished module, the last module is authenticated; otherwise the named one. The
        /// result is then required to have authentication. WishModule is cleared only on success,
        /// so a failed attempt retries the same module.
        /// </summary>
        public bool TryLoginDb() => Ex.Try(() => {
            AppClient.Current.Data.UpdateTestedClientYear(false);
            if (string.IsNullOrEmpty(this.WishModule)) {
                AppClient.Current.Data.AuthenticateDbLast(new DbAuthenticateInfo(Data1, Data2));
            } else {
                AppClient.Current.Data.AuthenticateDb(this.WishModule, new DbAuthenticateInfo(Data1, Data2));
            }
            MsgCodeExt.ThrowIfFalse(this.Du.HasAuthentication, MsgCode.AuthenticationInformationMissingOrInvalid);
            this.WishModule = null;
        }, ex => {
            // In live mode, failures stay silent, since one happens on almost every edit; only an
            // explicit attempt shows the connection error box.
            if (!ShouldTryLogin) {
                AppClient.Current.MsgBox($"NORDAZA konnte keine Verbindung mit dem Server herstellen.\n\n  Bitte stellen Sie sicher, dass das Netzwerk funktioniert\n  und die Datenbank betriebsbereit ist.\n\n{ex.GetMessage()}", MsgLevel.Error);
            }
        });

        protected override void OnDisposing(bool isDisposingManagedResources) {
            this.LoginDbTask.Dispose();
            base.OnDisposing(isDisposingManagedResources);
        }
    }
}
