using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using RalvaZo.Models;
using RalvaZo.Models.Data;
using RalvaZo.Models.DbUsage;
using RalvaZo.Models.Diagnostics;
using RalvaZo.Models.Items;
using RalvaZo.WPF.Models.Platform;
using GarneNo.Models.Config;
using GarneNo.Models.Data;
using GarneNo.Views;

namespace GarneNo.Models.Platform
{
    /// <summary>
    /// The application the native host creates with its command line. The login runs in steps:
    /// Login signs the user in on the system UCI and lists the modules in Ucis; ChangeUci opens a
    /// module and lists its clients and years; once the client and year are saved (%MI, %WJ) and
    /// CurrentUciIndex names the module, the user is online. Nothing on that path creates WPF
    /// objects; windows, dispatcher and resources come into play only when used.
    /// </summary>
    public class App : AppClient
    {
        public static new App Current => RalvaZo.Models.Platform.AApp.Current as App;

        public CmdLineArgs CmdLineArgs { get; }
        public GarneNoDbUsage DbUsage { get; } = new GarneNoDbUsage();
        public override NordazaDbUsage Du => DbUsage;
        public new AppData Data => (AppData)base.Data;

        /// <summary>
        /// Set by the host once it has created the main frame.
        /// </summary>
        public MainFrame MainFrame { get; set; }

        public string AppTitle => Name;

        public ObservableCollection<UciItem> Ucis { get; } = new ObservableCollection<UciItem>();

        /// <summary>
        /// Index into Ucis of the module the user works in; -2 while nobody is logged in.
        /// </summary>
        public SharedEventValue<int> CurrentUciIndex { get; } = new SharedEventValue<int>(-2);
        public UciItem CurrentUci => Ucis.ElementAtOrDefault(CurrentUciIndex.Value);

        public readonly EventValue<bool> IsUserOnline;
        private Action<bool> IsUserOnlineSetter;

        /// <summary>
        /// Raised when the user came online or switched the module.
        /// </summary>
        public event Action LoginStateChanged;

        /// <summary>
        /// Asked before the module is switched; any handler may refuse.
        /// </summary>
        public Requester ChangeLoginRequester { get; } = new Requester();

        // Set by the host.
        public Action<string> StartMemoHandler;
        public Func<SettingGeneral> LoadSettingGeneralHandler;
        public Action<SettingGeneral> SaveSettingGeneralHandler;
        public Action<string, string> ClientAndYearChanged;

        private bool hasStrings;

        /// <summary>
        /// The server comes from /ip, /port and /s of the command line, else from the server
        /// settings. Throws when neither names a system UCI.
        /// </summary>
        public App(string commandLine) : base(new AppData())
        {
            IsUserOnline = new EventValue<bool>(false, ref IsUserOnlineSetter);
            CmdLineArgs = new CmdLineArgs(commandLine);
            var hasApi = CmdLineArgs.iAPIHasRef;
            if (string.IsNullOrEmpty(CmdLineArgs.szIP))
            {
                var server = new SettingServer();
                server.Load();
                CmdLineArgs.szIP = server.Host.Value;
                CmdLineArgs.szPT = CmdLineArgs.szPT.UseIfNullOrEmpty(server.Port.Value);
                CmdLineArgs.szSysUCI = CmdLineArgs.szSysUCI.UseIfNullOrEmpty(server.UciVg.Value);
                if (!hasApi)
                    CmdLineArgs.iAPI = server.DbApi.Value;
                hasApi = true;
            }
            DbUsage.SslProtocol = CmdLineArgs.SslProtocol;
            if (hasApi)
                DbUsage.Api = CmdLineArgs.Api;
            Data.Parameters = CmdLineArgs;
            Data.SetSysUciVg(CmdLineArgs.szSysUCI);
            Data.Config = CmdLineArgs.GetDuDataCfg();
            AddDuHandler(Data);
            DbUsage.ExecuteFailed += OnExecuteFailed;
            // Without an activation key (/nak) every connect and module change takes a seat.
            if (CmdLineArgs.bNoActivationKey)
                DbUsage.LicenceChecking += x => DbUsage.RequestNoActivation();

            CurrentUciIndex.Changed += OnCurrentUciIndexChanged;
            DbUsage.IsAuthenticated.Changed += () =>
            {
                if (!DbUsage.IsAuthenticated.Value)
                    CurrentUciIndex.Value = -2;
            };
        }

        protected override string Name => "NORDAZA";

        /// <summary>
        /// The main frame's window handle, null without a main frame.
        /// </summary>
        public override object Context => MainFrame?.Hwnd;

        /// <summary>
        /// The workstation of /ap, else the computer name.
        /// </summary>
        public override string MachineName => CmdLineArgs?.Workstation.UseIfNullOrEmpty(base.MachineName) ?? base.MachineName;

        /// <summary>
        /// Signs user in on the system UCI and lists the modules open to the user in Ucis. Throws
        /// when the server refuses.
        /// </summary>
        public void Login(string user, string password)
        {
            Data.LastUser = user;
            Data.LastPass = password;
            LoginDb();
        }

        /// <summary>
        /// Signs the last user in again on the system UCI, after signing the session out.
        /// </summary>
        public override void LoginDb()
        {
            Data.IsLoggingIn = true;
            try
            {
                CurrentUciIndex.Value = -2;
                Data.AuthenticateDb(true, -1, new DbAuthenticateInfo(Data.LastUser, Data.LastPass));
                DbUsage.HasAuthentication.ThrowIfFalse(MsgCode.NoAuthentication);
                Ucis.Reset(Data.Modules);
            }
            finally
            {
                Data.IsLoggingIn = false;
            }
        }

        /// <summary>
        /// Opens module uci and lists its clients and years on the server (INIT^QCC). While the
        /// user is online it asks ChangeLoginRequester first and then makes uci the current
        /// module.
        /// </summary>
        public void ChangeUci(UciItem uci)
        {
            var isOnline = IsUserOnline.Value;
            if (isOnline && !ChangeLoginRequester.TrySendRequest())
                return;
            Data.AuthenticateDb(false, Data.Modules.IndexOf(x => x.UciVg.Equals(uci.UciVg)));
            DbUsage.HasAuthentication.ThrowIfFalse(MsgCode.NoAuthentication);
            if (isOnline)
                CurrentUciIndex.Value = Ucis.IndexOf(uci);
        }

        /// <summary>
        /// A valid module index on an authenticated session brings the user online: the client
        /// and year saved in the session become the current ones and the user's last choice, the
        /// filings are tested and the message check starts.
        /// </summary>
        private void OnCurrentUciIndexChanged()
        {
            var isOnline = null != CurrentUci && DbUsage.HasAuthentication;
            Data.MsgChecker.IsTimerRunning = false;
            if (isOnline)
            {
                var cy = new ClientYearItem(DbUsage.FetchClientYear());
                Data.CurrentClientIndex.Value = cy.Client;
                Data.CurrentYear.Value = cy.Year;
                Data.Client.Value = cy.Client;
                DbUsage.StoreClientAndYear();
                FilingTest.Instance.Test();
                Data.MsgChecker.Reset(1);
                Data.MsgChecker.IsTimerRunning = true;
            }
            IsUserOnlineSetter(isOnline);
            if (isOnline)
                LoginStateChanged?.Invoke();
        }

        /// <summary>
        /// Without a main frame there is nobody to ask: the message goes to the trace and a
        /// question counts as answered No.
        /// </summary>
        public override MsgResult MsgBox(string msg, MsgLevel level = MsgLevel.Error, MsgButton? btn = null, string caption = "")
        {
            var isQuestion = MsgButton.YesNo == btn || MsgButton.YesNoCancel == btn || (null == btn && MsgLevel.Question == level);
            var isYes = false;
            if (null == MainFrame)
                Trace.WriteLine(msg);
            else if (IsMainThread || null == Dispatcher)
                isYes = ShowMsgBox(msg, caption, isQuestion ? MsgLevel.RY : level);
            else
                isYes = Dispatcher.Invoke(new Func<bool>(() => ShowMsgBox(msg, caption, isQuestion ? MsgLevel.RY : level)));
            return isQuestion ? (isYes ? MsgResult.Yes : MsgResult.No) : (isYes || null == MainFrame ? MsgResult.OK : MsgResult.Cancel);
        }

        private bool isShowingDbError;

        /// <summary>
        /// A failed command goes to the trace and, with a main frame, to the database error
        /// dialog; one dialog at a time, so the queries the dialog makes cannot open another.
        /// </summary>
        private void OnExecuteFailed(string cmd, Exception ex)
        {
            Trace.WriteLine(cmd + ": " + ex.Message);
            if (null != MainFrame)
                TryInvokeOnMainThread(() =>
                {
                    if (isShowingDbError)
                        return;
                    isShowingDbError = true;
                    try
                    {
                        new Views.Windows.DbErrorDialog(cmd, ex.Message).DoModal();
                    }
                    finally
                    {
                        isShowingDbError = false;
                    }
                });
        }

        private static bool ShowMsgBox(string msg, string caption, MsgLevel level) => new Views.Windows.MsgBox().Show(msg, caption, level);

        /// <summary>
        /// Loads the application strings into the resources on first use.
        /// </summary>
        protected override void LoadAppResources()
        {
            if (!hasStrings)
                hasStrings = Ex.Try(() => AppResources.MergedDictionaries.Add(new ResourceDictionary { Source = new Uri(ResrcCfg.RescrPathString + "/Strings.xaml") }));
        }

        /// <summary>
        /// The application string of key; null when there is none.
        /// </summary>
        public string TryGetString(string key)
        {
            LoadAppResources();
            return GetString(key);
        }

        protected override void OnDisposing(bool isDisposingManagedResources)
        {
            Data.MsgChecker.IsTimerRunning = false;
            base.OnDisposing(isDisposingManagedResources);
        }
    }
}
