using System.Collections.Generic;
using System.Linq;
using RalvaZo.Models;
using RalvaZo.Models.Data;
using RalvaZo.WPF.Models.Platform;
using GarneNo.Models.Data;

namespace GarneNo.Models.Platform
{
    /// <summary>
    /// The TSE (Swissbit WORM) shared by the dialogs that sign their transactions. A dialog needs
    /// it when the server names a drive for it in ^Z("TSE",dialog); the TSE stays open while one
    /// such dialog lives. The server hands a job over in ^QTEMP(%JOB,event,field) and gets the
    /// answer of a transaction in %TSE(field).
    /// </summary>
    public static class Worm
    {
        private static WormAccess access;
        private static readonly List<string> rDns = new List<string>();

        private static string FetchDrive(string dn) => App.Current.DbUsage.Execute($"W $E($G(^Z(\"TSE\",\"{dn.ReplaceQuotationMarks()}\")))", false);

        /// <summary>
        /// Fields of a job, in the order asked, empty where missing.
        /// </summary>
        private static string[] FetchJob(string eventName, params string[] fields)
            => App.Current.DbUsage.Execute("W " + string.Join(",$C(127),", fields.Select(x => $"$G(^QTEMP(%JOB,\"{eventName}\",\"{x}\"))")), false)
                .Split(AppChars.DELIM2);

        public static bool NeedWorm(string dn) => !string.IsNullOrEmpty(FetchDrive(dn));

        public static bool TryInitWorm(string dn) => Ex.Try(() =>
        {
            if (null == access)
                access = new WormAccess(FetchDrive(dn)[0]);
            rDns.Add(dn);
        }, App.Current.MsgBox);

        public static bool TryDeinitWorm(string dn) => Ex.Try(() =>
        {
            rDns.Remove(dn);
            if (rDns.Count < 1)
                DisposeWorm();
        }, App.Current.MsgBox);

        public static void DisposeWorm()
        {
            rDns.Clear();
            ADisposable.Dispose(ref access);
        }

        /// <summary>
        /// Sets the TSE up from job TSE_WORM_SETUP (SEED, PUK, PIN, TIMEPIN, CLIENTID; empty
        /// credentials take the device defaults).
        /// </summary>
        public static void Setup()
        {
            var a = FetchJob("TSE_WORM_SETUP", "SEED", "PUK", "PIN", "TIMEPIN", "CLIENTID");
            access.TseSetup(a[0], a[1], a[2], a[3], a[4]);
        }

        /// <summary>
        /// Signs the transaction of job TSE_WORM (CLIENTID, TYPE, START, UPDATE, FINISH, TIMEPIN)
        /// after the self test a newly opened TSE needs and setting the TSE clock, and answers
        /// number, times, counter and signature in %TSE.
        /// </summary>
        public static void Transact()
        {
            var a = FetchJob("TSE_WORM", "CLIENTID", "TYPE", "START", "UPDATE", "FINISH", "TIMEPIN");
            access.TseRunSelfTest(a[0]);
            access.UserLogin(WormAccess.WormUserId.TimeAdmin, a[5]);
            access.TseUpdateTime();
            var ti = access.Transaction(a[0], a[1], a[2], a[3], a[4]);
            App.Current.DbUsage.Execute($"K %TSE S %TSE(\"NR\")={ti.Finish.TransactionNumber},%TSE(\"START\")={ti.Start.Timestamp},%TSE(\"FINISH\")={ti.Finish.Timestamp}"
                + $",%TSE(\"COUNTER\")={ti.Finish.SignatureCounter},%TSE(\"SIG\")=\"{ti.Finish.Signature}\"", false);
        }
    }
}
