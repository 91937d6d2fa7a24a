/*
 * Parses one command-line string into typed settings. The constructor builds a fresh
 * CmdLineArgsOption and hands its rOptions to an OptionParser that uses "/" as the switch prefix.
 * It then reads each option object's Value, ValueAsBool or ValueAsNumber into a property. Along
 * the way it applies the rules that link options, for user, year, SSL and logging. Get-only
 * properties are fixed once construction ends, while the string properties and iAPI keep public
 * setters. Port, Api and GetDuDataCfg derive connection values from the current property values
 * each time they are read.
 */
using System.Linq;
using System;
using System.Security.Authentication;
using RalvaZo.Models.DbUsage.Data;
using RalvaZo.Models.Utils;
using System.IO;

namespace RalvaZo.Models.Data
{
    public class CmdLineArgs
    {
        public string szAddOn { get; set; }
        public string szUser { get; set; }

        public string szPass { get; set; }

        public string szUCI { get; set; }

        public string szYear { get; set; }

        public string szMandant { get; set; }

        public bool bExclusive { get; }
        public bool bDebugger { get; }
        public SslProtocols? SslProtocol { get; }

        public bool bNoActivationKey { get; }
        public bool bNoActivationKeyNoLicense { get; }
        public bool bGetActivationKey { get; }
        public bool bSetActivationKey { get; }
        public bool bPortCOM { get; }
        public bool bNoWindow { get; }
        public bool bRing { get; }
        public bool bPortLPT { get; }
        public bool bPics { get; }
        public string szIP { get; set; }
        public string szPT { get; set; }
        public string szPW { get; set; }
        public string szDB { get; set; }
        public string szVar { get; set; }
        public string szSysUCI { get; set; }
        public bool bQuestion { get; }
        public int iAPI { get; set; }
        /// <summary>
        /// Copied from the api option's HasRef, the same test the constructor uses to tell whether
        /// an alternative user or year switch was supplied.
        /// </summary>
        public bool iAPIHasRef { get; }
        public int hwndBackground { get; }
        public bool bStartDev { get; }
        public bool bProtocol { get; }
        public bool bProtocolAll { get; }
        public bool bProtocolTime { get; }
        public string Memo { get; }
        public bool CanLog { get; }
        public string LogFile { get; }
        public string ExeRegex { get; }
        public string Workstation { get; }
        /// <summary>
        /// Re-parsed from szPT on every read, and 2000 is used when NumberUtil.ParseNumber yields
        /// null; since szPT has a setter, the result follows later changes to it.
        /// </summary>
        public int Port => (int)(NumberUtil.ParseNumber(szPT) ?? 2000);

        /// <summary>
        /// Casts iAPI straight to DbApi, so any integer given with /api becomes a DbApi value;
        /// DbApiExt.NewDb throws for values it has no case for.
        /// </summary>
        public DbApi Api => (DbApi)iAPI;

        /// <summary>
        /// Declares each recognised switch as an Option. The first constructor argument is a
        /// string, bool or double, matching whether CmdLineArgs later reads that option through
        /// Value, ValueAsBool or ValueAsNumber. The parsed results are read back from these
        /// objects, so each parse uses a new instance.
        /// </summary>
        public sealed class CmdLineArgsOption
        {
            public CmdLineArgsOption()
            {
                // Field initializers run before this body, so every option referenced here already
                // exists; OptionParser receives only this array, so a new switch needs both a
                // field and an entry here.
                rOptions = new[]
                {
                    rOptionszAddOn,
                    rOptionszUser,
                    rOptionszUser1,
                    rOptionszPass,
                    rOptionszUCI,
                    rOptionszYear,
                    rOptionszYear1,
                    rOptionszMandant,
                    rOptionbExclusive,
                    rOptionbDebugger,
                    rOptionbSsl,
                    rOptionSslProtocol,
                    rOptionbNoActivationKey,
                    rOptionbNoActivationKeyNoLicense,
                    rOptionbGetActivationKey,
                    rOptionbSetActivationKey,
                    rOptionbPortCOM,
                    rOptionbNoWindow,
                    rOptionbRing,
                    rOptionbPortLPT,
                    rOptionbPics,
                    rOptionszIP,
                    rOptionszPT,
                    rOptionszPW,
                    rOptionszDB,
                    rOptionszVar,
                    rOptionszSysUCI,
                    rOptionbQuestion,
                    rOptioniAPI,
                    rOptionhwndBackground,
                    rOptionbStartDev,
                    rOptionbProtocol,
                    rOptionbProtocolAll,
                    rOptionbProtocolTime,
                    rOptionCanLog,
                    rOptionLogFile,
                    rOptionExeRegex,
                    rOptionWorkstation,
                };
            }

            public readonly Option[] rOptions;

            public readonly Option rOptionszAddOn = new Option(string.Empty, "a", string.Empty, string.Empty);

            /// <summary>
            /// The user has two switches, u and b, and the year has two, j and y; the constructor
            /// prefers b and y whenever they were supplied.
            /// </summary>
            public readonly Option rOptionszUser = new Option(string.Empty, "u", string.Empty, string.Empty);

            public readonly Option rOptionszUser1 = new Option(string.Empty, "b", "Benutzer", "Benutzer");

            public readonly Option rOptionszPass = new Option(string.Empty, "p", "Kennwort", "Kennwort");

            public readonly Option rOptionszUCI = new Option(string.Empty, "m", "Modul", "Modul");

            public readonly Option rOptionszYear = new Option(string.Empty, "j", "Jahr", "Jahr");
            public readonly Option rOptionszYear1 = new Option(string.Empty, "y", string.Empty, string.Empty);

            public readonly Option rOptionszMandant = new Option(string.Empty, "f", "Mandant", "Mandant (Firma)\n");

            public readonly Option rOptionbExclusive = new Option(false, "q", string.Empty, "Nach Programmausführung beenden");

            public readonly Option rOptionbDebugger = new Option(false, "d", string.Empty, "Debugmodus\n");
            /// <summary>
            /// rOptionbSsl and rOptionSslProtocol share the name SSL, as rOptionCanLog and
            /// rOptionLogFile share log; the constructor reads the bool one as the on/off flag and
            /// the string one as the accompanying text.
            /// </summary>
            public readonly Option rOptionbSsl = new Option(false, "SSL", string.Empty, string.Empty);
            public readonly Option rOptionSslProtocol = new Option(string.Empty, "SSL", string.Empty, string.Empty);

            public readonly Option rOptionbNoActivationKey = new Option(false, "nak", string.Empty, string.Empty);
            public readonly Option rOptionbNoActivationKeyNoLicense = new Option(false, "nakNoLicense", string.Empty, string.Empty);
            public readonly Option rOptionbGetActivationKey = new Option(false, "getActKey", string.Empty, string.Empty);
            public readonly Option rOptionbSetActivationKey = new Option(false, "setActKey", string.Empty, string.Empty);


            public readonly Option rOptionbPortCOM = new Option(false, "com", string.Empty, string.Empty);

            public readonly Option rOptionbNoWindow = new Option(false, "noWin", string.Empty, string.Empty);

            public readonly Option rOptionbRing = new Option(false, "ring", string.Empty, string.Empty);

            public readonly Option rOptionbPortLPT = new Option(false, "lpt", string.Empty, string.Empty);
            public readonly Option rOptionbPics = new Option(false, "pics", string.Empty, string.Empty);

            public readonly Option rOptionszIP = new Option(string.Empty, "ip", "Adresse", "IP-Adresse des Servers");

            public readonly Option rOptionszPT = new Option(string.Empty, "port", "Port", "Portadresse des Servers");

            public readonly Option rOptionszPW = new Option(string.Empty, "pass", "Passwort", "Passwort zur Serververbindung");

            public readonly Option rOptionszDB = new Option(string.Empty, "db", "Name", "Dateiname der Datenbank (Einzelplatz)");
            public readonly Option rOptionszVar = new Option(string.Empty, "var", string.Empty, string.Empty);

            public readonly Option rOptionszSysUCI = new Option(string.Empty, "s", "UCI,VG", "System UCI/VG");

            public readonly Option rOptionbQuestion = new Option(false, "?", string.Empty, "Hilfe");

            /// <summary>
            /// Numeric options carry a double; the constructor truncates ValueAsNumber to int, so
            /// 1.9 becomes 1.
            /// </summary>
            public readonly Option rOptioniAPI = new Option(0d, "api", "<0/1>", "API Version (0=MSM, 1=NORDAZA)\n");
            public readonly Option rOptionhwndBackground = new Option(0d, "background", string.Empty, string.Empty);
            public readonly Option rOptionbStartDev = new Option(false, "dev", string.Empty, string.Empty);

            public readonly Option rOptionbProtocol = new Option(false, "protocol", string.Empty, string.Empty);
            public readonly Option rOptionbProtocolAll = new Option(false, "protocol-all", string.Empty, string.Empty);
            public readonly Option rOptionbProtocolTime = new Option(false, "protocol-time", string.Empty, string.Empty);

            public readonly Option rOptionCanLog = new Option(false, "log", string.Empty, string.Empty);
            public readonly Option rOptionLogFile = new Option(string.Empty, "log", string.Empty, string.Empty);

            public readonly Option rOptionExeRegex = new Option(string.Empty, "er", string.Empty, string.Empty);

            public readonly Option rOptionWorkstation = new Option(string.Empty, "ap", "Arbeitsplatz", "Arbeitsplatz, welcher zur Anmeldung genutzt werden soll.");

        }

        public CmdLineArgs(string cmdlineArgs)
        {
            var option = new CmdLineArgsOption();
            // A null argument string is parsed as an empty command line.
            var memo_cmdlineargs = new OptionParser(option.rOptions, "/").Parse(cmdlineArgs ?? string.Empty, false);
            // ElementAtOrDefault gives null on an empty result; the next line turns that, any
            // blank text or a first element starting with "/" into an empty Memo.
            Memo = memo_cmdlineargs.ElementAtOrDefault(0);
            if (string.IsNullOrWhiteSpace(Memo) || Memo.StartsWith("/")) Memo = string.Empty;
            szAddOn = option.rOptionszAddOn.Value;
            // b wins over u when b was given; the year below follows the same rule, with y winning
            // over j.
            szUser = option.rOptionszUser1.HasRef ? option.rOptionszUser1.Value : option.rOptionszUser.Value;
            szPass = option.rOptionszPass.Value;
            szUCI = option.rOptionszUCI.Value;
            szYear = option.rOptionszYear1.HasRef ? option.rOptionszYear1.Value : option.rOptionszYear.Value;
            szMandant = option.rOptionszMandant.Value;
            bExclusive = option.rOptionbExclusive.ValueAsBool;
            bDebugger = option.rOptionbDebugger.ValueAsBool;
            // SslProtocol stays null unless the SSL flag is set; then the SSL text is converted,
            // and a null or SslProtocols.None result falls back to TLS 1.2.
            if (option.rOptionbSsl.ValueAsBool)
            {
                SslProtocol = option.rOptionSslProtocol.Value.ToSslProtocols();
                if (SslProtocol == null || SslProtocol == SslProtocols.None) SslProtocol = SslProtocols.Tls12;
            }
            bNoActivationKey = option.rOptionbNoActivationKey.ValueAsBool;
            bNoActivationKeyNoLicense = option.rOptionbNoActivationKeyNoLicense.ValueAsBool;
            bGetActivationKey = option.rOptionbGetActivationKey.ValueAsBool;
            bSetActivationKey = option.rOptionbSetActivationKey.ValueAsBool;
            bPortCOM = option.rOptionbPortCOM.ValueAsBool;
            bNoWindow = option.rOptionbNoWindow.ValueAsBool;
            bRing = option.rOptionbRing.ValueAsBool;
            bPortLPT = option.rOptionbPortLPT.ValueAsBool;
            bPics = option.rOptionbPics.ValueAsBool;
            szIP = option.rOptionszIP.Value;
            szPT = option.rOptionszPT.Value;
            szPW = option.rOptionszPW.Value;
            szDB = option.rOptionszDB.Value;
            szVar = option.rOptionszVar.Value;
            szSysUCI = option.rOptionszSysUCI.Value;
            bQuestion = option.rOptionbQuestion.ValueAsBool;
            iAPI = (int)option.rOptioniAPI.ValueAsNumber;
            iAPIHasRef = option.rOptioniAPI.HasRef;
            hwndBackground = (int)option.rOptionhwndBackground.ValueAsNumber;
            bStartDev = option.rOptionbStartDev.ValueAsBool;
            bProtocol = option.rOptionbProtocol.ValueAsBool;
            bProtocolAll = option.rOptionbProtocolAll.ValueAsBool;
            bProtocolTime = option.rOptionbProtocolTime.ValueAsBool;
            CanLog = option.rOptionCanLog.ValueAsBool;
            Workstation = option.rOptionWorkstation.Value;
            // protocol-all implies full logging: it forces CanLog on, supplies a default log path
            // with a {0} placeholder when no log file was given, and widens an empty ExeRegex to
            // .* so every name matches.
            if (bProtocolAll && (!CanLog)) CanLog = true;
            // Trimmed first, so a log value made only of spaces counts as no log file in the
            // checks below.
            LogFile = option.rOptionLogFile.Value.Trim();
            if (bProtocolAll && string.IsNullOrWhiteSpace(LogFile)) LogFile = @"C:\TEMP\protocol({0}).log";
            if (!string.IsNullOrWhiteSpace(LogFile))
            {
                // Any non-blank LogFile, including the protocol-all default, is replaced by the
                // full path FileUtil.ParseFileName resolves, run inside Ex.Try.
                LogFile = Ex.Try<string>(() =>
                {
                    var fi = FileUtil.ParseFileName(LogFile);
                    // A directory path gets the fixed file name GarneNo.log appended.
                    if (fi is DirectoryInfo) return Path.Combine(fi.FullName, "GarneNo.log");
                    return fi.FullName;
                });
            }
            ExeRegex = option.rOptionExeRegex.Value;
            if (bProtocolAll && string.IsNullOrWhiteSpace(ExeRegex)) ExeRegex = ".*";
        }

        /// <summary>
        /// Each call builds a new DuDataCfg from the current server address, derived Port, server
        /// password and system UCI.
        /// </summary>
        public DuDataCfg GetDuDataCfg()
        {
            return new DuDataCfg(szIP, Port, szPW, szSysUCI);
        }
    }
}
