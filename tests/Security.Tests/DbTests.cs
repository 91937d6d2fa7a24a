/*
 * Exercises the database layer against the shared server at three levels. These are raw
 * connections from DbApi.Nordaza.NewDb, NordazaDbUsage with login, UCI change and command lists,
 * and the callback-based NordazaCbDb. Connection details come from rServer.Info, which takes a UCI
 * name and optionally a password. Data written on one connection is checked through rServer.M.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using RalvaZo.Models.Data;
using RalvaZo.Models.Database;
using RalvaZo.Models.DbUsage;
using RalvaZo.Models.Interface;
using RalvaZo.Models.Status;
using Xunit;

namespace Security.Tests
{
    [Collection("db")]
    public class DbTests
    {
        private readonly NordazaServer rServer;
        public DbTests(NordazaServer server) { rServer = server; }

        [DbFact]
        public void ConnectsAtEachSecurityLevel()
        {
            // Each UCI reports its own security level; only levels above 1 need Authenticate
            // before a query.
            foreach (var (uci, level) in new[] { ("TAF", 1), ("L2", 2), ("L3", 3) })
            {
                using (var db = DbApi.Nordaza.NewDb())
                {
                    db.Connect(rServer.Info(uci));
                    Assert.Equal(level, db.SecurityLevel);
                    if (level > 1) db.Authenticate(rServer.Info(uci));
                    Assert.Equal("3", db.Query("W 1+2"));
                    db.Disconnect();
                    Assert.False(db.Connected.Value);
                }
            }
        }

        [DbFact]
        public void WrongPasswordIsRefused()
        {
            using (var du = new NordazaDbUsage(true))
            {
                // A refused login must leave the usage disconnected.
                Assert.ThrowsAny<Exception>(() => du.LoginDb(rServer.Info("L2", password: "falsch")));
                Assert.False(du.IsDbConnected.Value);
            }
            using (var db = DbApi.Nordaza.NewDb())
            {
                var ex = Assert.Throws<NordazaException>(() => db.Connect(rServer.Info("NOSUCH")));
                Assert.Equal(NordazaStatus.NoUci, ex.Status);
                Assert.Equal(NordazaStatus.NoActivation, Assert.Throws<NordazaException>(() => db.Connect(new DbConnectInfo("127.0.0.1", rServer.Port, "TAF", "", "CODE", 0))).Status);
            }
        }

        [DbFact]
        public void QueryOutputLocalsAndErrors()
        {
            using (var db = DbApi.Nordaza.NewDb())
            {
                db.Connect(rServer.Info());
                // A local set by one Query stays on the connection for the next, and non-ASCII
                // text comes back unchanged.
                db.Query("S X=\"Grüße\"");
                Assert.Equal("Grüße", db.Query("W X"));
                // The first W runs before Y fails, but the call throws as a whole, with UNDEF in
                // the message.
                var ex = Assert.Throws<NordazaInternalDbException>(() => db.Query("W 1 W Y"));
                Assert.Contains("UNDEF", ex.Message);
                // Change moves the open connection to another UCI, after which L2 reports level 2.
                db.Change("L2", "");
                Assert.Equal(2, db.SecurityLevel);
            }
        }

        [DbFact]
        public void DbUsageLoginChangeQueryAndExecute()
        {
            using (var du = new NordazaDbUsage(true))
            {
                du.LoginDb(rServer.Info("L2"));
                Assert.Equal("L2", du.Module.Value.Uci);
                Assert.Equal(du.QueryDb("W $J"), du.JobId);
                du.ChangeDb("TAF");
                du.QueryDb("S ^NZT=7");
                Assert.Equal("7", rServer.M("W ^NZT", "TAF").Trim());

                var calls = 0;
                du.Executed += (c, r) => calls++;
                // Each command is W, a quote, CmdMaxLen/2 letters and a quote, so two of them
                // exceed CmdMaxLen: with CmdMaxLen 100 they are 54 characters each, 108 together.
                // Executed must still fire once per command.
                var cmds = Enumerable.Range(0, 2).Select(i => $"W \"{new string((char)('a' + i), du.CmdMaxLen / 2)}\"").ToList();
                var res = du.Execute(cmds);
                Assert.Equal(2, calls);
                Assert.Equal(du.CmdMaxLen / 2, res[1].Length);
                Assert.Equal(new[] { "1", "2" }, du.Execute(new[] { "W 1", "W 2" }));
            }
        }

        [DbFact]
        public void CbDbAnswersPipelinedQueriesInOrder()
        {
            var db = new NordazaCbDb();
            Exception error = null;
            using (var done = new ManualResetEvent(false))
            {
                db.Connect(() => done.Set(), ex => { error = ex; done.Set(); }, "127.0.0.1", rServer.Port, "TAF", "", "", 0);
                // Connect reports through either callback, so the wait ends on whichever runs;
                // error stays null on success.
                done.WaitOne(10000);
            }
            Assert.Null(error);
            // Replies are matched to the requests in order; their callbacks run on the thread pool.
            var replies = new string[2];
            using (var both = new CountdownEvent(2))
            {
                // H 1 holds the first reply back for a second, so the second query is already
                // pending when it arrives. The error callbacks signal too, so a failure ends the
                // wait early instead of at the timeout.
                db.Query(r => { replies[0] = r; both.Signal(); }, ex => both.Signal(), "H 1 W \"erste\"");
                db.Query(r => { replies[1] = r; both.Signal(); }, ex => both.Signal(), "W \"zweite\"");
                both.Wait(10000);
            }
            Assert.Equal(new[] { "erste", "zweite" }, replies);
            // The overload without callbacks throws NordazaInternalDbException for the undefined
            // Z.
            Assert.Throws<NordazaInternalDbException>(() => db.Query("W Z"));
            db.Disconnect(null, null);
        }
    }
}
