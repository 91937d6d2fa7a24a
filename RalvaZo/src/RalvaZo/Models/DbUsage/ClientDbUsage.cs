/*
 * Runs a client login against the MUMPS database and the commands around it: listing modules,
 * clients, fiscal years and workstations, and storing the chosen workstation, client and year.
 * AuthenticateDb logs in, authenticates and then requires Q-Tools 4.8 or higher, disconnecting
 * otherwise. OnAuthenticating calls the LOGIN label of the routine named by QCC, and
 * OnUnauthenticating calls its LOGOUT label. Replies come back as text split on DEL or ESC
 * characters and parsed into item objects. QccDbUsage separately lists the languages through the
 * QCC routine.
 */
using RalvaZo.Models.Data;
using RalvaZo.Models.Database;
using RalvaZo.Models.Items;
using RalvaZo.Models.Platform;
using System;
using System.Collections.Generic;
using System.Linq;
using static RalvaZo.Models.Data.MsgCodeExt;

namespace RalvaZo.Models.DbUsage
{
    /// <summary>
    /// Das Datenbankverbindungsklasse für Mandant.
    /// </summary>
    public class ClientDbUsage : NordazaDbUsage
    {
        /// <summary>
        /// Routine name placed into the INIT, LOGIN, LOGOUT and SPEICHERNMDWJ calls, so a subclass
        /// can override it to target another routine.
        /// </summary>
        protected virtual string QCC => "QCC";

        public string UserId { get; private set; } = string.Empty;

        public ClientDbUsage() : base(true) { }

        public ClientYearItem InitQCC() => new ClientYearItem(W($"$$INIT^{QCC}()"));

        /// <summary>
        /// Order matters: login opens the connection, Authenticate runs with the credentials, then
        /// Q-Tools must be at least 4.8 (a message box is shown if not) or the connection is
        /// dropped again.
        /// </summary>
        public void AuthenticateDb(DbConnectInfo connInfo, bool setBg)
        {
            LoginDb(connInfo);

            Authenticate(connInfo.Username, connInfo.Password, setBg);

            if (!TryTestQToolVersion(4, 8, true))
            {
                DisconnectDb();
            }
        }

        public List<UciItem> FetchUcis()
        {
            return Ex.Try(() =>
            {
                // $D returns 0 when ^MV("MP") is undefined; in that case a single UCI is built
                // from ^Z(2) instead of reading the module list.
                if ("0".Equals(W("$D(^MV(\"MP\"))")))
                {
                    var result = new List<UciItem>();

                    // %DL is set to character 167 (§), the separator used below; a purely numeric
                    // ^Z(2) is first passed through $$T^QFET.
                    var uci = Execute(@"S %DL=$C(167),X=$G(^Z(2)) S:X?1N.N X=$$T^QFET(""Q"",X) W X");
                    if (!string.IsNullOrEmpty(uci))
                    {
                        var item = new UciItem(0, uci);
                        // When the parsed item has no UCI, its second field is replaced by the
                        // current module's UCI and the fields are rejoined with §.
                        if (string.IsNullOrEmpty(item.UciVg.Uci))
                        {
                            var arr = item.ToArray();
                            arr[1] = Module.Value.Uci;

                            item = new UciItem(0, string.Join("§", arr));
                        }

                        result.Add(item);
                    }

                    return result;
                }

                var result2 = Execute(Database.Mumps.Instance.CmdFetchDatas("^MV(\"MP\",Q)", FetchDataMode.V, false), false)
                    .TrimSplit('\u007F', true, false)
                    .Select((x, i) => new UciItem(i, x))
                    .ToList();

                if (result2.Count < 1) return result2;

                var i2 = 0;
                // One $D check per module for QME("ME",%BG) in that module's namespace; replies
                // are paired with result2 by position, so their order must match.
                foreach (var resultt in Execute(result2.Select(x => $"W $D(^[\"{x.Key}\"]QME(\"ME\",%BG))")))
                {
                    result2[i2].HasData = !"0".Equals(resultt.Trim());

                    i2++;
                }

                // Entries starting with '[' go after all others and the rest compare as strings,
                // e.g. "ABC", "[X]", "AAA" sorts to "AAA", "ABC", "[X]".
                result2.Sort((a, b) =>
                {
                    if (a.Uci[0] == '[' && b.Uci[0] != '[') return 1;
                    if (a.Uci[0] != '[' && b.Uci[0] == '[') return -1;

                    return a.Uci.CompareTo(b.Uci);
                });

                return result2.Where(x => x.HasData).ToList();
            }, new List<UciItem>());
        }

        public List<ClientItem> FetchClients()
        {
            var result = new List<ClientItem>();
            var strings = Execute(Database.Mumps.Instance.CmdFetchDatas("^QTEMP(%JOB,\"MI\",Q)", FetchDataMode.Both, true)).TrimSplit('\u001B', true, false);

            foreach (var x in strings)
            {
                var item = new ClientItem(x.Split('\u007F'));
                result.Add(item);
            }

            return result;
        }

        public List<string> FetchYears(string clientIndex)
        {
            return new List<string>(Execute(Database.Mumps.Instance.CmdFetchDatas($"^QTEMP(%JOB,\"WJ\",\"{clientIndex}\",Q)", FetchDataMode.Q, false), false)
                .TrimSplit('\u007F', true, false));
        }

        public List<string> FetchWorkstations() => new List<string>(Execute(Database.Mumps.Instance.CmdFetchDatas($"^Z(\"BDR\",Q)", FetchDataMode.Q, false), false).TrimSplit('\u007F', true, false));

        public void StoreWorkstation() => S("(%WS,%WIN(\"WORKSTATION\"))", AApp.Current?.MachineName ?? Environment.MachineName);

        public string FetchClientYear() => Execute(@"W $G(%MI)_%DL_$G(%WJ)");

        #region NordazaDbUsage

        protected override void OnAuthenticating(params object[] p)
        {
            var username = (string)p[0];
            var password = (string)p[1];
            var setBg = (bool)p[2];
            // A double quote would end the string literals in the LOGIN command, so quotes become
            // spaces before the empty check.
            username = username.Replace('"', ' ');
            password = password.Replace('"', ' ');

            if (string.IsNullOrEmpty(username) || string.IsNullOrEmpty(password))
            {
                throw MsgCode.AuthenticationInformationMissingOrInvalid.TryGetException();
            }

            StoreWorkstation();
            // With setBg the command also sets %BG to 998 when it is empty; the written login
            // result becomes UserId.
            UserId = QueryDb($"W $$LOGIN^{QCC}(\"{username}\",\"{password}\")" + (setBg ? " S:$G(%BG)=\"\" %BG=998" : string.Empty));
            if (string.IsNullOrEmpty(UserId))
            {
                throw MsgCode.UciAuthenticationFailed.TryGetException(Module.Value.Uci);
            }
        }

        protected override void OnUnauthenticating(params object[] p)
        {
            // LOGOUT is called only if that label exists in the routine and %DL is defined.
            QueryDb($"I ($T(LOGOUT^{QCC})'=\"\")&($D(%DL)) D LOGOUT^{QCC}");
        }

        public void Unauthenticate1()
        {
            if (HasAuthentication)
            {
                OnUnauthenticating();
            }
        }

        /// <summary>
        /// The name is uppercased and quote-escaped; an empty name does nothing, and an existing
        /// ^Z("BDR") entry is left unchanged.
        /// </summary>
        public void SaveWorkstation(string workstationName) => Execute($"S %AP=\"{EscapeString(workstationName.ToUpper())}\" I %AP'=\"\" S:'$D(^Z(\"BDR\",%AP)) ^Z(\"BDR\",%AP)=%DL_%DL_%DL_%DL_$G(^Z(\"PC\",%USER,2))_\", \"_$G(^Z(\"PC\",%USER,3))_%DL_\"0\"");

        public void SaveClientAndYear(string clientIndex, string year, string host, string port) => Execute($"S %MI=\"{EscapeString(clientIndex)}\",%WJ=\"{EscapeString(year)}\",^[%SYS]Z(\"IP\",%JOB)=\"{EscapeString(host)}\",^[%SYS]Z(\"PORT\",%JOB)=\"{EscapeString(port)}\"");

        /// <summary>
        /// Doubles quotes as MUMPS string literals require, e.g. a"b becomes a""b; null stays null.
        /// </summary>
        private static string EscapeString(string value) => value?.Replace("\"", "\"\"");

        public void StoreClientAndYear() => DoIfDefined($"SPEICHERNMDWJ^{QCC}");

        public string FetchQToolVersion() => QueryDb("W $G(^QSYS(\"QREL\"))");

        public string FetchModuleVersion() => QueryDb("W $G(^QSYS(\"REL\"))");

        /// <summary>
        /// Example: "4.7" against 4.8 throws as too low, "4.10" passes because Version compares
        /// numerically, and "4" fails to parse since at least major.minor is needed.
        /// </summary>
        private void TestVersion(int major, int minor, Func<string> versionGetter, string versionName)
        {
            var version = versionGetter();
            versionName += "Version";
            version.ThrowIfNullOrEmpty(versionName);

            if (!System.Version.TryParse(version, out var v))
            {
                throw new Exception($"Can not parse {versionName} \"{version}\"");
            }

            if (v < new System.Version(major, minor))
            {
                throw new Exception($"Die {versionName} \"{version}\" ist zu niedrig! Version \"{major}.{minor}\" oder höher ist erforderlich!");
            }
        }

        /// <summary>
        /// AuthenticateDb disconnects when this returns false; the message box appears only if
        /// needMsgbox is set.
        /// </summary>
        public bool TryTestQToolVersion(int major, int minor, bool needMsgbox)
        {
            return Ex.Try(() => TestVersion(major, minor, FetchQToolVersion, "Q-Tools "), ex =>
            {
                if (needMsgbox)
                {
                    AApp.Current?.MsgBox(MsgCode.ServerSoftwareUpdateRequired.TryGetException(ex));
                }
            });
        }

        public void TestModuleVersion(int major, int minor) => TestVersion(major, minor, FetchModuleVersion, "Anwendungs-");

        #endregion NordazaDbUsage
    }

    /// <summary>
    /// Das Datenbankverbindungsklasse für QCC Routine.
    /// </summary>
    public abstract class QccDbUsage : BaseDbUsage
    {
        /// <summary>
        /// Gibt alle Spracheinstellung aus der Datenbank zurück.
        /// </summary>
        public string[] FetchLanguages()
        {
            // Saves %LAN, then calls NUMTOLAN for 1, 2, 3 and so on, restoring %LAN after each
            // call, until a call returns empty; each name is written followed by DEL.
            var cmd = "N Q,Q1,Q2 S Q=$G(%LAN),Q1=1 F  S Q2=$$NUMTOLAN^QCC(Q1) S %LAN=Q Q:Q2=\"\"  S Q1=Q1+1 W Q2,$C(127)";
            return QueryDb(cmd).TrimSplit('\u007F', true, false);
        }
    }
}
