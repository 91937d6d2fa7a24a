/*
 * Wraps one IDb connection behind a session object that keeps connection, authentication, current
 * module (uci/vg) and licence state consistent, and offers MUMPS query helpers on top of it.
 * LoginDb decides whether to reconnect or only switch module. ConnectDb connects, runs the
 * security-level check, stores ConnInfo, raises LicenceChecking and finally sets Module, whose
 * change handler refreshes JobId. When the connection drops, OnIsDbConnectedChanged clears the
 * authentication flag and resets Module. The Execute family funnels commands through queryDb into
 * the base QueryDb and reports each outcome through the Executed and ExecuteFailed events. The
 * extension class builds global names for remembering and reading back a user's last module
 * choice.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Authentication;
using System.Text;
using RalvaZo.Models.Data;
using RalvaZo.Models.Database;
using RalvaZo.Models.Diagnostics;
using RalvaZo.Models.Extensions;
using RalvaZo.Models.Interface;
using RalvaZo.Models.Items;
using RalvaZo.Models.Platform;
using RalvaZo.Models.Status;
using RalvaZo.Models.Utils;

namespace RalvaZo.Models.DbUsage
{
    public class NordazaDbUsage: QccDbUsage
    {
        #region needAuthentication
        /// <summary>
        /// When false, HasAuthentication ignores IsAuthenticated and depends only on the connection
        /// state.
        /// </summary>
        public readonly bool NeedAuthentication;        
        /// <summary>
        /// Read-only from outside; the constructor captures its setter into IsAuthenticatedSetter,
        /// so only this class changes the value.
        /// </summary>
        public readonly EventValue<bool> IsAuthenticated;
        private readonly Action<bool> IsAuthenticatedSetter;
        #endregion
        public EventValue<bool> IsDbConnected { get { return rDb.Connected; } }

        /// <summary>
        /// Example: with NeedAuthentication false and a live connection this is true; with
        /// NeedAuthentication true it also needs IsAuthenticated, so an unauthenticated session
        /// gives false.
        /// </summary>
        public bool HasAuthentication
        { get { return (NeedAuthentication ? IsAuthenticated.Value : true) && rDb.Connected.Value; } }

        public SslProtocols? SslProtocol { get { return rDb.SslProtocol; } set { rDb.SslProtocol = value; } }

        public int? SocketSendTimeout { get { return rDb.SocketSendTimeout; } set { rDb.SocketSendTimeout = value; } }
        public int? SocketReceiveTimeout { get { return rDb.SocketReceiveTimeout; } set { rDb.SocketReceiveTimeout = value; } }
        public Encoding DbEncoding { get { return rDb.DbEncoding; } set { rDb.DbEncoding = value; } }

        public DbApi Api
        {
            get { return api; }
            set
            {
                if (api == value) return;
                // The replacement db is built with the current SslProtocol before the old one is
                // disconnected, so a failing NewDb leaves the existing session untouched.
                var newDb = value.NewDb(rDb.SslProtocol);
                // Disconnecting before the handlers move lets any change event raised by this
                // disconnect reach the existing subscribers, which reset authentication and
                // Module.
                rDb.Disconnect();
                // Moving the Changed handlers keeps OnIsDbConnectedChanged and other subscribers
                // attached to whichever db is current; nulling the old one stops it from firing
                // into this object.
                newDb.Connected.Changed = rDb.Connected.Changed;
                rDb.Connected.Changed = null;
                rDb = newDb;
                api = value;
            }
        }
        /// <summary>
        /// The constructor uses this default to create the first rDb.
        /// </summary>
        private DbApi api = DbApi.Nordaza;

        #region Module
        public EventValue<UciVgItem> Module;
        private Action<UciVgItem> ModuleSetter;
        /// <summary>
        /// Holds the server's $JOB value for the current module, or empty when no uci is selected.
        /// </summary>
        public string JobId { get; private set; } = string.Empty;
        #endregion
        #region db Connection

        public NordazaDbUsage(bool needAuthentication): base()
        {
            NeedAuthentication = needAuthentication;
            IsAuthenticated = new EventValue<bool>(false, ref IsAuthenticatedSetter);

            // rDb must exist before the next line, because IsDbConnected reads rDb.Connected.
            rDb = api.NewDb();
            IsDbConnected.Changed += OnIsDbConnectedChanged;
            Module = new EventValue<UciVgItem>(new UciVgItem(), ref ModuleSetter);
            Module.Changed += () =>
            {
                // An empty uci is what OnIsDbConnectedChanged sets after a disconnect, so no query
                // is sent to a dead connection in that case.
                if (string.IsNullOrEmpty(Module.Value.Uci))
                    JobId = string.Empty;
                else
                {
                    JobId = QueryDb("W $JOB");
                }
                Trace.WriteLine("UCI Changed:{0}", Module.Value);
            };
        }

        IDb rDb;
        public void ConnectDb(DbConnectInfo connInfo)
        {
            // Order matters: the security check may authenticate or disconnect and throw before
            // ConnInfo is stored; the licence check runs after it and may disconnect and throw
            // too; Module is only set once both passed, which triggers the JobId query.
            rDb.Connect(connInfo);
            CheckSecurityLevel(rDb, connInfo);
            ConnInfo = connInfo;
            CheckLicence(true);
            ModuleSetter?.Invoke(new UciVgItem(connInfo.Module, connInfo.Vg));
        }
        public void DisconnectDb()
        {
            // Unauthenticate only runs when the session is both authenticated and connected; the
            // disconnect below follows whatever the authentication state.
            Ex.Try(() => {
                if (IsAuthenticated && IsDbConnected)
                    Unauthenticate();
            });
            rDb?.Disconnect();
        }
        /// <summary>
        /// Last successful connect info; ChangeDb reuses it for the security check, LoginDb
        /// compares against it and ConnectNewDb copies it.
        /// </summary>
        private DbConnectInfo ConnInfo;
        /// <summary>
        /// Change uci or vg
        /// </summary>
        /// <param name="uci"></param>
        /// <param name="vg"></param>
        public void ChangeDb(string uci, string  vg = "")
        {
            UciVgItem newItem = new UciVgItem(uci, vg);
            // Returns early when the uci/vg pair equals the current Module by UciVgItem.Equals, so
            // no server work is done.
            if (newItem.Equals(Module.Value)) return;
            rDb.Change(uci, vg);
            // The switched module's security level is checked with the stored credentials; a
            // failure disconnects and throws before Module is updated.
            CheckSecurityLevel(rDb, ConnInfo);
            // The licence is only re-checked for the Nordaza api; other apis skip it on a module
            // change.
            if(Api== DbApi.Nordaza)
                CheckLicence(true);
            // Module is set last, so the JobId query in its change handler runs against the
            // switched module.
            ModuleSetter?.Invoke(newItem);
        }
        /// <summary>
        /// Base-class queries go to whatever rDb is current, so an Api swap redirects them.
        /// </summary>
        protected override string ProtectedQueryDb(string cmd)
        {
            return rDb.Query(cmd);
        }
        protected override string ProtectedSocketUpload(string cmd)
        {
            return rDb.SocketUpload(cmd);
        }
        public void LoginDb(DbConnectInfo connInfo)
        {
            // Reconnects when host or port differ, or when credentials differ and the security
            // level is not 1. Example: same host and port, level 1, another password: the
            // connection stays and only ChangeDb runs.
            if (IsDbConnected.Value &&
                (!Equals(ConnInfo?.Host, connInfo.Host) ||
                !Equals(ConnInfo?.Port, connInfo.Port) ||
                (rDb.SecurityLevel != 1 && (
                !Equals(ConnInfo?.Username, connInfo.Username) ||
                !Equals(ConnInfo?.Password, connInfo.Password)))
                ))
                DisconnectDb();
            if (IsDbConnected.Value)
                ChangeDb(connInfo.Module, connInfo.Vg);
            else
                ConnectDb(connInfo);
        }
        void OnIsDbConnectedChanged()
        {
            // On a drop, clearing authentication and setting an empty module also empties JobId
            // through the Module handler.
            if (!IsDbConnected.Value)
            {
                IsAuthenticatedSetter?.Invoke(false);
                ModuleSetter?.Invoke(new UciVgItem());
            }
        }

        /// <summary>
        /// A handler signals a failed licence by throwing; the argument is forwarded as
        /// forceDialog.
        /// </summary>
        public event Action<bool> LicenceChecking;
        void CheckLicence(bool forceDialog = true)
        {
            try
            {
                LicenceChecking?.Invoke(forceDialog);
            }
            catch (Exception ex)
            {
                // A rejected licence closes the connection before the wrapped LicenceCheckFailed
                // exception propagates.
                DisconnectDb();
                throw MsgCode.LicenceCheckFailed.TryGetException(ex);
            }
        }

        protected virtual void OnAuthenticating(params object[] p)
        { }
        protected virtual void OnUnauthenticating(params object[] p)
        { }
        public void Authenticate(params object[] p)
        {
            // The finally block always stores the outcome: false when not connected or when
            // OnAuthenticating throws, and that exception still propagates.
            bool isAuthenticated = false;
            try
            {
                if (IsDbConnected.Value)
                {
                    OnAuthenticating(p);
                    isAuthenticated = true;
                }
            }
            finally
            {
                IsAuthenticatedSetter?.Invoke(isAuthenticated);
            }
        }
        public void Unauthenticate(params object[] p)
        {
            // Does nothing if not authenticated; if OnUnauthenticating throws, the flag stays
            // true.
            if (!IsAuthenticated.Value) return;
            OnUnauthenticating(p);
            IsAuthenticatedSetter?.Invoke(false);
        }
        #endregion
        #region Msg/Popup stuff
        /// <summary>
        /// Checks if there are any Msgs. If so returns true;
        /// 
        /// Checks if Information, else Error is given and 
        /// shows as Popup using:
        /// Models.Platform.AApp.Current.MsgBox(msg);
        /// 
        /// </summary>
        /// <param name="MsgsToo">If false check is skipped and false is returned.</param>
        /// <returns></returns>
        public bool CheckMsg(bool MsgsToo = true)
        {
            if (!MsgsToo) return false;
            // One round trip writes the info text, $D(%F) and the error text, then kills both
            // variables so each message is reported once.
            var msgs = Execute("W $G(%INF)_%DL_$D(%F)_%DL_$G(%F) K %F,%INF", false).
                        TrimSplit('§');
            // Anything other than exactly three parts is treated as no message.
            if (msgs.Length != 3) return false;
            // Only $D(%F) equal to "1" counts; for example "0" (undefined) or "11" (has
            // descendants) both give false.
            bool rc = "1".Equals(msgs[1]);
            if (rc)
            {
                // Information takes precedence: the error text is shown only when no info text
                // exists.
                if (!string.IsNullOrEmpty(msgs[0]))//info
                {
                    AApp.Current?.MsgBox(msgs[0]);
                }
                else if (!string.IsNullOrEmpty(msgs[2]))//error
                {
                    AApp.Current?.MsgBox(msgs[2],MsgLevel.Warning);
                }
            }
            return rc;
        }

        /// <summary>
        /// Check if any Msg (MsgLevel.Error, MsgLevel.Information) in db and
        /// pops it via AApp.MsgBox()
        /// #Can only be Information/Warning/Error.
        /// The order is relevant!
        /// </summary>
        public void PopMsg()
        {
            //#:'$D for empty string is 0 => check by $G ..
            var msgLevelVarNames = new Dictionary<MsgLevel, string>();
            msgLevelVarNames.Add(MsgLevel.Information, "%INF");
            msgLevelVarNames.Add(MsgLevel.Error, "%F");
            // Builds $G(...) for each name in dictionary order, then kills them all, so reading
            // and clearing happen in one query.
            var cmd = "W " + string.Join(Mumps.cCommaSplitterString,
                msgLevelVarNames.Values.Select(x => "$G(" + x + ")"))
                + " K " + string.Join(",", msgLevelVarNames.Values) + " ";
            var msgs = QueryDb(cmd).TrimSplit('\u007F');
            // Replies are paired with levels by position; missing positions yield null via
            // ElementAtOrDefault and, like empty texts, are skipped.
            foreach (var x in msgLevelVarNames.Select((x, i) => new { Level = x.Key, Msg=msgs.ElementAtOrDefault(i) }).
                    Where(x=>!string.IsNullOrEmpty(x.Msg)))
            {
                AApp.Current?.MsgBox(x.Msg,x.Level);
            }
        }

        /// <summary>
        /// throws if cmd=null/string.Empty
        /// throws if db is not connected
        /// </summary>
        /// <param name="cmd"></param>
        /// <returns></returns>
        private string queryDb(string cmd)
        {
            if (string.IsNullOrEmpty(cmd))
                throw MsgCode.IsEmpty.TryGetException("Command");
            // Fails fast with NoConnection instead of sending a command over a closed session.
            if (!IsDbConnected.Value)
                throw MsgCode.NoConnection.TryGetException();
            return QueryDb(cmd);
        }
        public override int CmdMaxLen => rDb.CmdMaxLen;

        [Obsolete("deprecated, only for GarneNo, should be moved into GarneNoDbUsage.cs")]
        public event Action<string, Exception> ExecuteFailed;
        [Obsolete("deprecated, only for GarneNo, should be moved into GarneNoDbUsage.cs")]
        public event Action<string, Result> Executed;
        #endregion
        #region Execute
        [Obsolete("deprecated, only for GarneNo, should be moved into GarneNoDbUsage.cs")]
        public string Execute(string cmd, bool noFailHandling = false)
        {
            // An empty command returns at once without raising either event.
            if (string.IsNullOrEmpty(cmd)) return string.Empty;
            try
            {
                //checks and throws if empty/not connected
                var qRes = queryDb(cmd);
                // Both events see every executed command; Executed receives either the result or
                // the exception.
                Executed?.Invoke(cmd, new Result(qRes));
                return qRes;
            }
            catch (Exception ex)
            {
                Executed?.Invoke(cmd, new Result(ex));
                // With noFailHandling the exception text is returned as the result and
                // ExecuteFailed is not raised.
                if (noFailHandling)
                    return ex.Message;
                ExecuteFailed?.Invoke(cmd, ex);
            }

            // A handled failure returns an empty string, the same as an empty successful reply.
            return string.Empty;
        }

        /// <summary>
        /// Returns Execute(cmd) and traces cmd with its result
        /// </summary>
        /// <param name="cmd"></param>
        /// <param name="noFailHandling"></param>
        /// <returns></returns>
        [Obsolete("deprecated, only for GarneNo, should be moved into GarneNoDbUsage.cs")]
        public string ExecuteTrace(string cmd, bool noFailHandling = false)
        {
            var res = Execute(cmd, noFailHandling);
            Trace.WriteLine(cmd + "==>" + res);
            return res;
        }

        [Obsolete("deprecated, only for GarneNo, should be moved into GarneNoDbUsage.cs")]
        public string[] Execute(IEnumerable<string> cmds, bool noFailHandling = false)
        {
            //never assume that always after the first exception continue went wrong, depends on further execute implement
            //so don't put all in one Try, and return string[], avoid unecesary re-execute some cmd after the first exception
            return
                Ex.Try<string[]>(() => QueryDb(cmds, '\u001B', cmd => Execute(cmd, noFailHandling)).ToArray(),
                StringUtil.EmptyStringArray,
                ex => AApp.Current?.MsgBox(ex));
        }
        #endregion
        #region some mumps command
        public string K(string v)
        {
            // The Mumps helpers below all go through Execute, so a failed command yields an empty
            // string rather than an exception.
            return Execute(Mumps.Instance.K(v));
        }

        public string G(string v)
        {
            return Execute(Mumps.Instance.G(v));
        }

        public string W(string v)
        {
            return Execute(Mumps.Instance.W(v));
        }

        public string S(string v, int iv)
        {
            return Execute(Mumps.Instance.S(v, iv));
        }
        public string S(string v, double dv)
        {
            return Execute(Mumps.Instance.S(v, dv));
        }

        public string S(string v, string sv)
        {
            return Execute(Mumps.Instance.S(v, sv));
        }

        public string G(string v,string def)
        {
            // Writes "1" followed by the value only when $D is 1 or 11 (data present); the prefix
            // separates a stored empty string from an undefined node. Example: value "" gives "1"
            // and returns ""; undefined gives "" and returns def.
            var res = Execute("W:($D(" + v + ")=1)!($D(" + v + ")=11) 1_" + v);
            return 0 < res.Length ? res.Substring(1) : def;
        }
        /// <summary>
        /// check a mumps specific function exists 
        /// </summary>
        /// <param name="func"></param>
        /// <returns></returns>
        public bool CanDo(string func)
        {
            // $T of a label returns that routine line's source text, so a non-empty result means
            // the label exists.
            return "1".Equals(Execute("I $T(" + func + ")'=\"\" W 1"));
        }
        public string DoIfExists(string func)
        {
            // Returns whatever the called label writes, or an empty string when the label is
            // absent.
            return Execute("I $T(" + func + ")'=\"\" D " + func);
        }
        /// <summary>
        /// assure HasAuthentication => else NoAuthentication
        /// new DbConnectInfo((DbConnectInfo)ConnInfo, module);
        /// api = this.Api or given api
        /// db.Connect();
        /// db.CheckSecurityLevel();
        /// return db
        /// </summary>
        /// <param name="module">use this.Module if empty</param>
        /// <param name="api">use this.Api if null</param>
        /// <returns>each call create new db</returns>
        public IDb ConnectNewDb(string module = "", DbApi? api= null)
        {
            // Requires the main session to be authenticated; the new connection reuses ConnInfo's
            // credentials with the given or current module.
            HasAuthentication.ThrowIfFalse(MsgCode.NoAuthentication);
            var connInfo = new DbConnectInfo(ConnInfo, module.UseIfNullOrEmpty(Module.Value.Uci));
            var db = (api ?? this.Api).NewDb(rDb.SslProtocol);
            // The returned db is separate from rDb and belongs to the caller, who must dispose it.
            db.Connect(connInfo);
            CheckSecurityLevel(db, connInfo);
            return db;
        }
        /// <summary>
        /// var db= ConnectNewDb(module,api);
        /// var res= db.Query(cmd);
        /// db.Disconnect();
        /// return res;
        /// </summary>
        /// <param name="module"></param>
        /// <param name="api"></param>
        /// <returns></returns>
        public string QueryDbInNewSession(string cmd, string module = "", DbApi? api = null)
        {
            // The temporary session is disposed even when the query throws.
            using (var db = ConnectNewDb(module, api))
            {
                return db.Query(cmd);
            }
        }
        /// <summary>
        /// NewDb+.RegisterInSession
        /// for legacy GarneNo1.x, only for compability
        /// </summary>
        /// <param name="connInfo"></param>
        /// <param name="info"></param>
        public void Register(IDbConnectInfo connInfo, IDbRegisterInfo info)
        {
            rDb.RegisterInNewSession(connInfo, info);
        }
        /// <summary>
        /// if connected return this.SecurityLevel
        /// else NewDb+.FetchSecurityLevel
        /// 
        /// </summary>
        /// <param name="connInfo"></param>
        /// <returns></returns>
        public int GetSecurityLevel(IDbConnectInfo connInfo)
        {
            //no specific connInfo out of connection
            //also SecurityLevel out of connection would be wrong
            if (rDb.Connected.Value) return rDb.SecurityLevel;
            // Without a live session the level is fetched using the supplied connection info.
            return rDb.FetchSecurityLevel(connInfo);
        }
        /// <summary>
        /// db.SecurityLevel=1
        /// nothing shuld be done
        /// 
        /// db.SecurityLevel=2,3
        /// db.Authenticate(authInfo)
        /// 
        /// else 
        /// Disconnect
        /// throw MsgCode.SecurityLevelTestFailed
        /// </summary>
        /// <param name="db"></param>
        /// <param name="authInfo"></param>
        private static void CheckSecurityLevel(IDb db, IDbAuthenticateInfo authInfo)
        {
            try
            {
                // Levels 1 to 3 are accepted; level 1 needs no authentication, levels 2 and 3
                // authenticate with the supplied info.
                switch (db.SecurityLevel)
                {
                    case 1:
                        return;
                    case 2:
                    case 3:
                        db.Authenticate(authInfo);
                        return;
                    default:
                        throw MsgCode.SecurityLevelInvalid.TryGetException();
                }
            }
            catch (Exception ex)
            {
                // Any failure, including an invalid level or a failed Authenticate, disconnects
                // the db and rethrows wrapped as SecurityLevelTestFailed. Example: level 0 throws
                // SecurityLevelInvalid, which is caught here and rewrapped.
                db.Disconnect();
                throw MsgCode.SecurityLevelTestFailed.TryGetException(ex); ;
            }
        }
        #endregion
        protected override void OnDisposing(bool isDisposingManagedResources)
        {
            // After the base cleanup the db is disposed and event subscribers are dropped, so this
            // object no longer holds references to handlers.
            base.OnDisposing(isDisposingManagedResources);
            rDb?.Dispose();
            LicenceChecking = null;
            ExecuteFailed = null;
            Executed = null;
        }
        public bool IsConnectionInfoEqual(DbConnectInfo conf)
        {
            // Uses DbConnectInfo's == operator; without an overload this is a reference
            // comparison.
            return ConnInfo == conf;
        }
    }
    public static class NordazaDbUsageExt
    {
        static string GetLastModuleIndexGlobal(string sysModule)
        {
            // Only "%SYS" is left unquoted. Example: "%SYS" gives ^[%SYS]MV(%USER,"MP"); "ABC"
            // gives ^["ABC"]MV(%USER,"MP").
            if (!Equals("%SYS", sysModule))
                sysModule = "\"" + sysModule + "\"";
            return "^[" + sysModule + "]MV(%USER,\"MP\")";
        }
        static string GetLastUCINameOrEmptyString(string sysUci)
        {
            // Strips at most one leading and one trailing quote, then re-quotes, so "ABC" and
            // "\"ABC\"" both give ^["ABC"]MV(%USER,"CLIENT").
            sysUci = sysUci.StartsWith("\"") ? sysUci.Substring(1, sysUci.Length - 1) : sysUci;
            sysUci = sysUci.EndsWith("\"") ? sysUci.Substring(0, sysUci.Length - 1) : sysUci;
            return "^[\"" + sysUci + "\"]MV(%USER,\"CLIENT\")";
        }
        /// <summary>
        /// Store in %SYS
        /// </summary>
        /// <param name="moduleIndex"></param>
        /// <param name="sysModule"></param>
        /// <param name="uci"></param>
        public static void TryStoreLastModuleIndex(this NordazaDbUsage du, int moduleIndex,string sysModule,string uci="")
        {
            Ex.Try(() =>
            {
                // The uci name is written only when given; the module index is always stored as a
                // string.
                if (!string.IsNullOrEmpty(uci))
                    du.QueryDb("S " + GetLastUCINameOrEmptyString(sysModule) + "=\"" + uci + "\"");
                du.QueryDb($"S {GetLastModuleIndexGlobal(sysModule)}=\"{moduleIndex}\"");
            });
        }
        public static IntIndex TryFetchLastModuleIndex(this NordazaDbUsage du, string sysModule,List<UciItem> ucis=null)
        {
            return Ex.Try(() =>
            {
                var resultFromLegacy = du.QueryDb("W $G(" + GetLastModuleIndexGlobal(sysModule) + ")");
                var resultFromQcc = du.QueryDb("W $G(" + GetLastUCINameOrEmptyString(sysModule) + ")");
                ucis=ucis?? new List<UciItem>();
                // A stored uci name matching an entry's Key, ignoring case, wins and returns that
                // entry's position.
                for (int i = 0; i < ucis.Count; i++)
                {
                    if (resultFromQcc.ToUpper() == ucis[i].Key.ToUpper())
                        return i.ToIndex();
                }
                // Otherwise the legacy stored index is converted with -1 as the fallback value.
                return resultFromLegacy.ToIndex(-1);
            });
        }
        public static char GetDbEncodingChar(this NordazaDbUsage du,byte b)
        {
            return du.DbEncoding.GetChars(new byte[] { b })[0];
        }
        #region Login logic
        public static bool IsDefined(this NordazaDbUsage du, string dbFullVariableName)
        {
            // $D returns 1, 10 or 11 for a node with data, descendants or both, and 0 for an
            // undefined one.
            return new[] { "1", "10", "11" }.Contains(du.QueryDb("W $D(" + dbFullVariableName + ")"));
        }
        #region Date/Time
        public static Horolog FetchHorolog(this NordazaDbUsage du)
        {
            return du.QueryDb("W $H").ToHorolog();
        }

        [Obsolete("deprecated, use du.FetchHorolog().GetDateTime() instead")]
        public static DateTime FetchDateTime(this NordazaDbUsage du)
        {
            var dtStr = du.QueryDb("N %F,%EG S %H=$H D ^QDT  W %DT_\" \"_%UZ");
            // The server reply must match dd.MM.yyyy HH:mm:ss; surrounding whitespace is allowed,
            // any other shape makes ParseExact throw.
            return DateTime.ParseExact(dtStr, new[] { "dd.MM.yyyy HH:mm:ss" }, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces);
        }
        #endregion
        #endregion
    }
}
