/*
 * Tests for the database-usage layer above the raw connection: client login, database arrays and
 * item sources, and values bound to globals. TestApp gets the usage object at construction and
 * serves as the application that the tested classes reach through AApp. It records each
 * message-box text in Msgs instead of showing it, and it runs main-thread invocations inline on
 * the calling thread. Each test seeds globals on the server through the fixture, logs in, and then
 * checks both the client-side objects and what ends up stored on the server.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using RalvaZo.Models.Data;
using RalvaZo.Models.DbUsage;
using RalvaZo.Models.DbUsage.Data;
using RalvaZo.Models.Platform;
using Xunit;

namespace Security.Tests
{
    /// <summary>The application the 001 classes reach through AApp.Current: its Du and the message boxes it was asked to show.</summary>
    internal sealed class TestApp : AApp
    {
        /// <summary>
        /// The lock around Add lets message boxes be requested from several threads at once.
        /// </summary>
        public readonly List<string> Msgs = new List<string>();
        public TestApp(NordazaDbUsage du) { Du = du; }
        protected override string Name => "Test";
        public override object Context => null;
        public override NordazaDbUsage Du { get; }
        /// <summary>
        /// Every call answers OK, so code that asks for a confirmation proceeds as if the user had
        /// confirmed.
        /// </summary>
        public override MsgResult MsgBox(string msg, MsgLevel level = MsgLevel.Error, MsgButton? btn = null, string caption = "") { lock (Msgs) Msgs.Add(msg); return MsgResult.OK; }
        public override void LoginDb() { }
        /// <summary>
        /// The action runs at once on the calling thread, so anything posted to the main thread has
        /// finished before the call returns.
        /// </summary>
        protected override void InternalInvokeOnMainThread(Action action) => action();
        protected override void OnDisposing(bool isDisposingManagedResources) { base.OnDisposing(isDisposingManagedResources); Clear(); }
    }

    [Collection("db")]
    public class DbUsageTests
    {
        private readonly NordazaServer rServer;
        public DbUsageTests(NordazaServer server) { rServer = server; }

        [DbFact]
        public void ClientLoginOffersClientsYearsAndWorkstations()
        {
            // Seeds a user with a password, a workstation entry, two module entries that each join
            // a name and a UCI with $C(167), two clients where the first has two years and the
            // second has one, and the user's last client and year joined by the same separator.
            rServer.M("K ^Z,^ZDA,^QSYS,^MV,^QME S D=$C(167),^Z(\"PC\",\"anna\",4)=\"geheim\",^Z(\"MP\",5)=\"S %MP5=1\",^Z(\"BDR\",\"KASSE\")=\"\",^QSYS(\"QREL\")=\"4.8\""
                + ",^MV(\"MP\",1)=\"Taf\"_D_\"TAF\",^MV(\"MP\",2)=\"Leer\"_D_\"L3\",^QME(\"ME\",998)=\"\",^ZDA(\"MI\",101)=\"Haupt\",^ZDA(\"MI\",102)=\"Filiale\""
                + ",^ZDA(\"WJ\",101,2023)=\"\",^(2024)=\"\",^ZDA(\"WJ\",102,2024)=\"\",^ZDA(\"MD\",\"anna\")=101_D_2023", "TAF");
            var du = new ClientDbUsage();
            using (var app = new TestApp(du))
            {
                var failed = new List<string>();
                du.ExecuteFailed += (c, ex) => failed.Add(c + ": " + ex.Message);
                var data = new DuDataClient { Config = new DuDataCfg("127.0.0.1", rServer.Port, "", "TAF") };
                app.AddDuHandler(data);
                // Authenticating runs the whole login sequence; commands that fail during it are
                // reported through ExecuteFailed and collected in failed, which must stay empty.
                data.AuthenticateDb("TAF", new DbAuthenticateInfo("anna", "geheim", "PC1"));

                Assert.Empty(failed);
                Assert.Equal("anna", du.UserId);
                // Only the module whose UCI is TAF is offered, and Uci shows the name part stored
                // before the separator.
                Assert.Equal(new[] { "Taf" }, data.Modules.Select(x => x.Uci));
                Assert.Equal(new[] { "101 (Haupt)", "102 (Filiale)" }, data.Clients.Select(x => x.DisplayName));
                // Years are listed newest first.
                Assert.Equal(new[] { "2024", "2023" }, data.Years);
                Assert.Equal("101§2023", du.FetchClientYear());
                // The list holds the seeded workstation plus this machine, which login registers
                // on the server under its upper-case name, as the next assertion checks.
                Assert.Equal(new[] { "KASSE", app.MachineName }, data.Workstations);
                Assert.Equal("1", rServer.M($"W $D(^Z(\"BDR\",\"{app.MachineName.ToUpper()}\"))", "TAF").Trim());
                // Login records the client IP address under the job number.
                Assert.Equal("127.0.0.1", rServer.M($"W ^Z(\"IP\",{du.JobId})").Trim());
                Assert.Equal("0/TAF", rServer.M("W ^MV(\"anna\",\"MP\"),\"/\",^MV(\"anna\",\"CLIENT\")", "TAF").Trim());

                // Selecting the second client reloads Years to its single year, and
                // StoreClientAndYear writes that client and year back as the user's stored choice.
                data.CurrentClientIndex.Value = "102";
                Assert.Equal(new[] { "2024" }, data.Years);
                du.StoreClientAndYear();
                Assert.Equal("102/2024", rServer.M("W $TR(^ZDA(\"MD\",\"anna\"),$C(167),\"/\")", "TAF").Trim());
            }
        }

        [DbFact]
        public void DbArraysAndItemsSourcesStoreAndFetch()
        {
            // Seeds a two-entry table under ^QTAB and a list under ^NZA("L") whose values join two
            // fields with $C(167).
            rServer.M("K ^NZA,^IMAGE,^QTAB S ^QTAB(\"ANREDE\",\"F\")=\"Frau\",^(\"H\")=\"Herr\",^NZA(\"L\",1)=\"a\"_$C(167)_\"x\",^(2)=\"b\"_$C(167)_\"y\"", "TAF");
            var du = new NordazaDbUsage(false);
            using (var app = new TestApp(du))
            {
                du.LoginDb(rServer.Info());
                // %MI picks the client: the image array below is stored under ^IMAGE(101,...).
                du.QueryDb("S %DL=$C(167),%MI=101");

                var text = new DbArray("^NZA", new[] { "\"T\"" });
                // StoreSource writes one node per line, numbered from 1, and keeps embedded
                // quotes; FetchValues in Both mode returns each index with its value.
                text.StoreSource(new[] { "eins \"zwei\"", "drei" });
                Assert.Equal(new[] { "1=eins \"zwei\"", "2=drei" }, text.FetchValues(DbDataReadMode.Both).Select(x => x.Indice + "=" + x.Value));
                Assert.True(text.HasData());
                text.AppendIndices("3").StoreValue("vier");
                Assert.Equal("vier", text.AppendIndices("3").FetchValue());
                // After Kill the node is undefined, and FetchValue returns null rather than an
                // empty string.
                text.Kill();
                Assert.False(text.IsDefined());
                Assert.Null(text.FetchValue());

                var image = new DbImageArray(new[] { "\"P1\"" });
                // Before anything is stored, the fetch returns an empty array.
                Assert.Empty(image.FetchBase64Source());
                var bytes = Enumerable.Range(0, 2000).Select(i => (byte)(i * 7)).ToArray();
                image.StoreBase64Source(bytes);
                Assert.Equal(bytes, image.FetchBase64Source());
                // The encoded source is split over numbered nodes, and the highest subscript under
                // ^IMAGE(101,"P1") is 4.
                Assert.Equal("4", rServer.M("W $O(^IMAGE(101,\"P1\",\"\"),-1)", "TAF").Trim());

                var table = DbItemsSource.New("ANREDE", 2, null, null);
                // A plain table name such as ANREDE makes New return the table variant, which
                // reads from ^QTAB.
                Assert.IsType<DbTableItemsSource>(table);
                Assert.True(table.FetchMore(1));
                Assert.True(table.FetchMore(1));
                // Each FetchMore(1) adds one row and reports whether a row was added: two rows
                // give true, true, then false.
                Assert.False(table.FetchMore(1));
                Assert.Equal(new[] { "F§Frau", "H§Herr" }, table.Select(x => x[0] + "§" + x[1]));

                // The selector gets the running index from 0 and the row text, and here it
                // replaces the separator with bars.
                var rows = DbItemsSource<string>.New((i, s, sp, n) => i + ":" + s.Replace(sp, "|"), "^NZA(\"L\")", 1, null, new[] { "\"!\"" });
                Assert.True(rows.FetchAll());
                Assert.Equal(new[] { "0:1|a|!", "1:2|b|!" }, rows);
                // A UI thread that adds the batches later still gets indexes that go on.
                var posted = new List<Action>();
                var later = DbItemsSource<string>.New((i, s, sp, n) => i + ":" + s.Replace(sp, "|"), "^NZA(\"L\")", 1, null, new[] { "\"!\"" });
                // This overload hands each batch to the given callback instead of adding it, so
                // nothing is added until the posted actions run.
                Assert.True(later.FetchMore(posted.Add, 1));
                Assert.True(later.FetchMore(posted.Add, 1));
                posted.ForEach(x => x());
                Assert.Equal(rows, later);
            }
        }

        [DbFact]
        public void MultiBindingValueMirrorsAllPaths()
        {
            var du = new NordazaDbUsage(false);
            using (var app = new TestApp(du))
            {
                du.LoginDb(rServer.Info());
                // Two paths, keyed a and b, bound to one value; writing the value stores it at
                // every path.
                var paths = new[] { new OneWayKeyValue<string, string>("a", "^NZM(\"a\")"), new OneWayKeyValue<string, string>("b", "^NZM(\"b\")") };
#pragma warning disable CS0618
                // CS0618 is the warning for obsolete members, and it is silenced for the
                // construction of the converter and the binding.
                var tc = new RelayTypeConverter(s => int.Parse(s), o => o.ToString());
                var v = new MultiBindingDbValue(paths, tc, "1");
#pragma warning restore CS0618
                Assert.Equal(1, v.Value);
                v.Value = 5;
                Assert.Equal("5/5", du.QueryDb("W ^NZM(\"a\"),\"/\",^NZM(\"b\")"));
                du.QueryDb("S ^NZM(\"b\")=9");
                // NotifyValueChanged for b is raised from another thread; the value re-reads b,
                // gets 9 and copies it to a as well.
                var worker = new Thread(() => v.NotifyValueChanged("b"));
                worker.Start();
                worker.Join();
                Assert.Equal(9, v.Value);
                Assert.Equal("9", du.QueryDb("W ^NZM(\"a\")"));

                // A value bound to one path reads what is stored rather than its fallback, and what it wrote.
                var one = new DbBindingValue("^NZM(\"a\")", (object)1, tc);
                Assert.Equal(9, one.Value);
                one.Value = 4;
                Assert.Equal(4, one.Value);
                // No message box was requested in the whole sequence, so no step reported an error
                // through the application.
                Assert.Empty(app.Msgs);
            }
        }
    }
}
