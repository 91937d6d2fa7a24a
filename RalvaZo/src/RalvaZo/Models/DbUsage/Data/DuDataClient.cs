/*
 * Holds the selection state of a client session (module, workstation, client, fiscal year) and
 * keeps it in step with the ClientDbUsage reached through Du. Change handlers cascade: a new
 * module index reloads workstations and clients and picks a client, a new client reloads years and
 * picks a year, and a listed year is recorded and triggers the space check and login change. All
 * AuthenticateDb overloads end in one locked method that logs into the system UCI from Config,
 * then switches to the chosen module, and afterwards re-derives CurrentModuleIndex.
 * OnDbAuthenticationChanged refills Modules, and Config must be set before authenticating because
 * SysUciVg comes from it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RalvaZo.Models.Data;
using RalvaZo.Models.Interface;
using RalvaZo.Models.Items;
using RalvaZo.Models.Platform;
using RalvaZo.Models.Utils;

namespace RalvaZo.Models.DbUsage.Data
{
    public class DuDataClient : IDuHandler
    {
        #region For Amdin

        public List<UciItem> Modules { get; } = new List<UciItem>();

        /// <summary>
        /// Starts at -2, the value used when no module matches; the handler field is passed by ref
        /// and later invoked by UpdateCurrentModuleIndex to push a new index.
        /// </summary>
        public readonly EventValue<int> CurrentModuleIndex;
        private Action<int> CurrentModuleIndexHandler;
        public readonly SharedEventValue<string> CurrentWorkstion = new SharedEventValue<string>(string.Empty);
        public readonly SharedEventValue<string> CurrentClientIndex = new SharedEventValue<string>(string.Empty);
        public readonly SharedEventValue<string> CurrentYear = new SharedEventValue<string>(string.Empty);

        public List<string> Workstations { get; } = new List<string>();
        public List<ClientItem> Clients { get; } = new List<ClientItem>();
        public List<string> Years { get; } = new List<string>();

        public ClientYearItem LastClientYear { get; private set; } = new ClientYearItem();

        public event Action ModuleChanged;
        #endregion

        /// <summary>
        /// The default implementations ignore username; overrides can use it.
        /// </summary>
        protected virtual void TryStoreLastModuleIndex(int moduleIndex, string sysModule, string username, string uci = "") => Du.TryStoreLastModuleIndex(moduleIndex, sysModule, uci);
        protected virtual IntIndex TryFetchLastModuleIndex(string sysModule, string username, List<UciItem> ucis = null) => Du.TryFetchLastModuleIndex(sysModule, ucis);

        public DuDataClient()
        {
            CurrentModuleIndex = new EventValue<int>(-2, ref CurrentModuleIndexHandler);
            CurrentModuleIndex.Changed += UpdateModuleState;
            CurrentWorkstion.Changed += StoreWorkstion;
            CurrentClientIndex.Changed += UpdateClientState;
            CurrentYear.Changed += UpdateYearState;
        }

        private void UpdateModuleState()
        {
            // Cleared first, which already empties Years; selecting a client below then reloads
            // them.
            CurrentClientIndex.Value = string.Empty;

            // An invalid index such as -2 clears workstations, clients and the remembered client
            // and year.
            if (!NumberUtil.IsIdValid(CurrentModuleIndex.Value))
            {
                LastClientYear = new ClientYearItem();
                Workstations.Clear();
                CurrentWorkstion.Value = string.Empty;
                Clients.Clear();
                return;
            }

            // Order: INIT supplies the last client and year, the workstation is stored before
            // listing, and the module's Exe command runs before the clients are read.
            LastClientYear = Du.InitQCC();
            Du.StoreWorkstation();
            Workstations.Reset(Du.FetchWorkstations());

            var module = CurrentModule;
            if (!string.IsNullOrWhiteSpace(module?.Exe))
            {
                Du.Execute(module.Exe);
            }

            Clients.Reset(Du.FetchClients());
            // The predicate is true when the remembered client is not in Clients; then the first
            // client, or empty, is selected.
            CurrentClientIndex.Value = LastClientYear.Client.UseIf(
                x => Clients.FirstOrDefault()?.Index ?? string.Empty, 
                x => !Clients.IndexOf(y => y.Index == x).IsIndexValid());

            var thisMachineName = AApp.Current.MachineName;
            if (!Workstations.Contains(thisMachineName))
                Workstations.Add(thisMachineName);

            // Clearing first makes the next assignment a real change; a workstation set through
            // SetWorkstation wins only if it is in the list, otherwise the machine name is used.
            CurrentWorkstion.Value = string.Empty;
            if (!string.IsNullOrEmpty(_workStation))
                thisMachineName = Workstations.IndexOf(_workStation) == -1 ? thisMachineName : _workStation;
            CurrentWorkstion.Value = thisMachineName;

            // With no clients the client and year chain stops early, so the login check runs here.
            if (Clients.Count < 1)
            {
                CheckLogin();
            }

            ModuleChanged?.Invoke();
        }

        private void StoreWorkstion()
        {
            if (string.IsNullOrEmpty(CurrentWorkstion.Value))
            {
                return;
            }

            Du.SaveWorkstation(CurrentWorkstion.Value);
        }

        protected virtual bool ShouldReverseYears => false;
        private void UpdateClientState()
        {
            CurrentYear.Value = string.Empty;
            var client = CurrentClient?.Index;
            if (string.IsNullOrEmpty(client))
            {
                Years.Clear();
                return;
            }

            LastClientYear.Client = client;

            // By default Years holds the fetched order reversed; when ShouldReverseYears is true
            // the two reversals cancel and the fetched order is kept.
            IEnumerable<string> videos = Du.FetchYears(CurrentClientIndex.Value);
            if (ShouldReverseYears)
                videos = videos.Reverse();

            Years.Reset(videos.Reverse());

            // Keeps the remembered year if it is listed, otherwise takes the first entry or empty.
            CurrentYear.Value = LastClientYear.Year.UseIf(
                x => Years.FirstOrDefault() ?? string.Empty,
                x => !Years.Contains(x));

            if (Years.Count < 1)
            {
                CheckLogin();
            }
        }

        private void UpdateYearState()
        {
            // Ignores years not in the list, including the empty value set while switching
            // clients.
            if (!Years.IndexOf(CurrentYear.Value).ToIndex().IsValid)
            {
                return;
            }

            LastClientYear.Year = CurrentYear.Value;
            CheckLogin();
        }

        #region for auth
        public UciVgItem SysUciVg { get; private set; }

        private void AuthenticateDb(IDbAuthenticateInfo authInfo, UciVgItem uv)
        {
            authInfo.ThrowIfNull(nameof(authInfo));

            // setBg is true only when logging into the system UCI, so %BG is defaulted only there.
            Du.AuthenticateDb(new DbConnectInfo(new DbConnectInfo(Config.Host, Config.Port, uv.Uci, uv.Vg, ActivationCode, PartitionSize),
                                  () => authInfo), uv.Equals(SysUciVg));
        }
        #endregion

        public void AuthenticateDb(bool shouldUnauthenticateDbFirst, int moduleIndex = -1, IDbAuthenticateInfo authInfo = null)
        {
            AuthenticateDb(authInfo, () => Modules.ElementAtOrDefault(moduleIndex)?.UciVg, shouldUnauthenticateDbFirst);
        }

        public void AuthenticateDbLast(IDbAuthenticateInfo authInfo = null)
        {
            // An index outside Modules gives null, so only the system UCI login happens.
            AuthenticateDb(authInfo, () => Modules.ElementAtOrDefault((int)TryFetchLastModuleIndex(SysUciVg.Uci, authInfo?.Username, Modules))?.UciVg);
        }

        public void AuthenticateDb(string module, IDbAuthenticateInfo authInfo = null)
        {
            AuthenticateDb(authInfo, () =>
            {
                if (!string.IsNullOrEmpty(module))
                {
                    // Matches either the item's UciVg UCI or its own Uci; an empty name yields
                    // null.
                    return Modules.FirstOrDefault(x => x.UciVg.Uci == module || x.Uci == module)?.UciVg;
                }

                return null;
            }, true);
        }

        private void AuthenticateDb(IDbAuthenticateInfo authInfo, Func<UciVgItem> moduleGetter, bool shouldUnauthenticateDbFirst = true)
        {
            // Skips the whole login when already authenticated, the credentials are absent or
            // unchanged, and the requested module is already the active one.
            if (Du.HasAuthentication)
            {
                if ((authInfo == null
                    || ((authInfo.Username == AuthInfo?.Username)
                    && (authInfo.Password == AuthInfo?.Password)))
                    && (moduleGetter?.Invoke() is UciVgItem uciVg1)
                    && !string.IsNullOrEmpty(uciVg1.Uci)
                    && (uciVg1.Uci == Du.Module.Value.Uci))
                {
                    return;
                }
            }

            lock (this)
            {
                var origAuth = AuthInfo;
                // Missing credentials fall back to the stored ones; if authentication ends up
                // failed, origAuth is restored in the finally block.
                authInfo = authInfo ?? AuthInfo;
                AuthInfo = authInfo;

                try
                {
                    if (shouldUnauthenticateDbFirst)
                    {
                        Du.Unauthenticate1();
                    }

                    // Login always goes to the system UCI first, then switches to the requested
                    // module only if it differs.
                    AuthenticateDb(authInfo, SysUciVg);

                    if (!Du.HasAuthentication)
                    {
                        return;
                    }

                    if (moduleGetter?.Invoke() is UciVgItem uciVg2
                        && !string.IsNullOrEmpty(uciVg2.Uci)
                        && (uciVg2.Uci != Du.Module.Value.Uci))
                    {
                        AuthenticateDb(AuthInfo, uciVg2);
                    }
                }
                finally
                {
                    // Runs even on exceptions: re-derives the module index from the active module
                    // and remembers it for the next AuthenticateDbLast.
                    UpdateCurrentModuleIndex();

                    if (CurrentModuleIndex.Value.ToIndex().IsValidFor(Modules))
                    {
                        TryStoreLastModuleIndex(CurrentModuleIndex.Value, SysUciVg.Uci, authInfo?.Username, CurrentModule.Key);
                    }

                    if (Du.HasAuthentication)
                    {
                        TryTestClientYear();
                    }
                    else
                    {
                        AuthInfo = origAuth;
                    }
                }
            }
        }

        private void TryTestClientYear()
        {
            // The first call only records the current client and year; no message is shown.
            if (TestedClientYear == null)
            {
                TestedClientYear = CurrentClientYear;
                return;
            }

            if (LastClientYear.IsAllDataClr)
            {
                return;
            }

            var current = CurrentClientYear;
            var last = TestedClientYear;
            TestedClientYear = CurrentClientYear;

            // Runs as a task: with client and year unchanged since the last check, the server
            // computes the year for $H through ^QDT and a mismatch warns; otherwise the new client
            // and year are shown.
            Ex.TryTask(() =>
            {
                if (Equals(last, current))
                {
                    var getYear = Du.Execute(@"S %H=$H,%EG="""" D ^QDT W $P(%DT,""."",3)");
                    if (current.Year != getYear)
                    {
                        AApp.Current.MsgBox("Falsches Wirtschaftsjahr!", MsgLevel.Warning);
                    }
                }
                else
                {
                    AApp.Current.MsgBox($"Mandant: {current.Client}\nWirtschaftsjahr: {current.Year}", MsgLevel.Warning);
                }
            });
        }

        public void ResetTestedClientYear() => TestedClientYear = null;

        /// <summary>
        /// Has no effect before the first check; otherwise the next TryTestClientYear compares
        /// against the current item or an empty one.
        /// </summary>
        public void UpdateTestedClientYear(bool isCurrent = false)
        {
            if (TestedClientYear == null)
            {
                return;
            }

            TestedClientYear = isCurrent ? CurrentClientYear : new ClientYearItem();
        }

        private ClientYearItem TestedClientYear;

        /// <summary>
        /// Saves client, year, host and port only when the pair is valid; a space test reply of 2
        /// shows an error and returns false, a reply of 1 only warns.
        /// </summary>
        private bool Check()
        {
            if (CurrentClientYear.IsValid)
            {
                Du.SaveClientAndYear(CurrentClientIndex.Value, CurrentYear.Value, Config.Host, Config.Port.ToString());
            }

            if ("1".Equals(Du.Execute("W $$SPACETST^QCC()")))
            {
                var i = Du.Execute("W $$SPACE^QCC()");

                if ("2".Equals(i))
                {
                    AApp.Current.MsgBox("Achtung! Die Datenbank ist voll. Zur Sicherheit der Daten wird Ihre\nAnmeldung abgebrochen.Bitte wenden Sie sich an Ihren Adminstrator oder an\nIhren NORDAZA-Support.", MsgLevel.Error);
                    return false;
                }

                if ("1".Equals(i))
                {
                    AApp.Current.MsgBox("Warnung! Die Datenbank ist nahezu voll, bitte informieren Sie Ihren\nAdministrator oder wenden Sie sich an Ihren\nNORDAZA-Support.", MsgLevel.Warning);
                }
            }

            return true;
        }

        /// <summary>
        /// Quits without %JOB, otherwise runs ^Z("MP",5) and defaults %MI to 101 and %HDD to that
        /// client's ^QTEMP entry or "Standardmandant".
        /// </summary>
        private void ChangeLogin() => Du.Execute(@"Q:'$D(%JOB)  X ^Z(""MP"",5) S:$G(%MI)="""" %MI=101 S %HDD=$G(^QTEMP(%JOB,""MI"",%MI)) S:""""=$G(%HDD) %HDD=""Standardmandant""");

        private void CheckLogin()
        {
            if (Check())
            {
                ChangeLogin();
            }
        }

        private string _workStation;

        #region IDuHandler

        public bool HasAuthInfo => AuthInfo != null;
        public string AuthInfos => AuthInfo?.ToString() ?? string.Empty;

        /// <summary>
        /// Cached cast of the app's Du; it is null when that is not a ClientDbUsage.
        /// </summary>
        public ClientDbUsage Du => _du ?? (_du = AApp.Current.Du as ClientDbUsage);
        private ClientDbUsage _du;

        public string ActivationCode
        {
            // An explicitly set value wins; otherwise the config code is used only on an MSM API,
            // else empty.
            get => _activationCode ?? (!Du.Api.IsMsm() ? string.Empty : Config.Code);
            set => _activationCode = value;
        }
        private string _activationCode;
        public int PartitionSize
        {
            // Same rule: explicit value, else 1024 on MSM and 0 elsewhere.
            get => _partitionSize ?? (!Du.Api.IsMsm() ? 0 : 1024);
            set => _partitionSize = value;
        }
        private int? _partitionSize;

        public DuDataCfg Config
        {
            get => _config;
            set
            {
                // Equal configs are ignored; a new one derives SysUciVg, throws when its UCI is
                // empty, and clears AuthInfo so earlier credentials are not reused.
                if (Equals(value, _config))
                {
                    return;
                }

                _config = value;
                if (value != null)
                {
                    SysUciVg = new UciVgItem(_config.SysUci);
                    SysUciVg.Uci.ThrowIfNullOrEmpty(MsgCode.SystemUciMissing);
                }

                AuthInfo = null;
            }
        }

        /// <summary>
        /// Readable only inside the class; callers see it through HasAuthInfo and AuthInfos.
        /// </summary>
        public IDbAuthenticateInfo AuthInfo { private get; set; }
        private DuDataCfg _config;

        #endregion

        #region Properties

        /// <summary>
        /// ElementAtOrDefault returns null for -2 or any other index outside Modules.
        /// </summary>
        public UciItem CurrentModule => Modules.ElementAtOrDefault(CurrentModuleIndex.Value);
        public ClientItem CurrentClient => Clients.FirstOrDefault(x => x.Index.Equals(CurrentClientIndex.Value));
        public ClientYearItem CurrentClientYear => new ClientYearItem(CurrentClientIndex.Value, CurrentYear.Value);

        #endregion

        public void OnDbConnectionChanged()
        {
            // On disconnect the tested pair becomes empty, so the next check after reconnect
            // compares against it.
            if (!(bool)Du.IsDbConnected)
            {
                UpdateTestedClientYear();
            }
        }

        public void OnDbAuthenticationChanged()
        {
            // When not authenticated Modules stays empty, so UpdateCurrentModuleIndex finds no
            // match and sets -2.
            Modules.Clear();

            if (Du.IsAuthenticated.Value)
            {
                Modules.AddRange(Du.FetchUcis());
            }
            else
            {
                UpdateCurrentModuleIndex();
            }
        }

        private void UpdateCurrentModuleIndex()
        {
            Ex.Try(() =>
            {
                var currentModule = Modules.FirstOrDefault(x => x.UciVg.Equals(Du.Module.Value));

                CurrentModuleIndexHandler?.Invoke((currentModule == null) ? -2 : Modules.IndexOf(currentModule));
            });
        }

        protected void SetWorkstation(string ws)
        {
            // Empty names are ignored and the previous preference is kept.
            if (string.IsNullOrEmpty(ws))
                return;

            _workStation = ws;
        }
    }
}
