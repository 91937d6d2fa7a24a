/*
 * Integration tests for the database client, run against the server fixture that the "db"
 * collection hands to each test class. They cover connecting at each security level, refused
 * logins, query output and errors, the NordazaDbUsage wrapper, and the callback-based client and
 * stream. Each test opens its own connection through DbApi.Nordaza.NewDb, NordazaDbUsage,
 * NordazaCbDb or a raw TcpClient, using connection info from the fixture. StallingStream wraps the
 * socket stream so that two concurrent writes happen in a known order, which lets the stream test
 * check that each reply reaches its own request.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using RalvaZo.Models;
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
            // Each pair is a UCI and the security level the server must report right after
            // Connect; only levels above 1 are followed by an Authenticate with the same info.
            foreach (var (uci, level) in new[] { ("TAF", 1), ("L2", 2), ("L3", 3) })
            {
                using (var db = DbApi.Nordaza.NewDb())
                {
                    db.Connect(rServer.Info(uci));
                    Assert.Equal(level, db.SecurityLevel);
                    if (level > 1) db.Authenticate(rServer.Info(uci));
                    // W 1+2 writes 3, and Query returns the written text as its reply.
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
                // A wrong password for L2 may fail with any exception type, but it must leave the
                // usage disconnected.
                Assert.ThrowsAny<Exception>(() => du.LoginDb(rServer.Info("L2", password: "falsch")));
                Assert.False(du.IsDbConnected.Value);
            }
            using (var db = DbApi.Nordaza.NewDb())
            {
                var ex = Assert.Throws<NordazaException>(() => db.Connect(rServer.Info("NOSUCH")));
                Assert.Equal(NordazaStatus.NoUci, ex.Status);
                // Passing "CODE" as the fifth argument, where the other connects pass an empty
                // string, makes the connect to TAF fail with NoActivation.
                Assert.Equal(NordazaStatus.NoActivation, Assert.Throws<NordazaException>(() => db.Connect(new DbConnectInfo("127.0.0.1", rServer.Port, "TAF", "", "CODE", 0))).Status);
            }
        }

        [DbFact]
        public void QueryOutputLocalsAndErrors()
        {
            using (var db = DbApi.Nordaza.NewDb())
            {
                db.Connect(rServer.Info());
                // The local holds non-ASCII letters, so reading it back with W checks that the
                // text encoding keeps them in both directions.
                db.Query("S X=\"Grüße\"");
                Assert.Equal("Grüße", db.Query("W X"));
                // W 1 writes output and then W Y references an undefined local; the whole query
                // fails with NordazaInternalDbException carrying UNDEF instead of returning the
                // partial output.
                var ex = Assert.Throws<NordazaInternalDbException>(() => db.Query("W 1 W Y"));
                Assert.Contains("UNDEF", ex.Message);
                // Change moves the open connection to UCI L2 with an empty password, and
                // SecurityLevel follows the new UCI.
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
                // $J is the server job number, so the reply must equal the JobId the usage
                // recorded at login.
                Assert.Equal(du.QueryDb("W $J"), du.JobId);
                du.ChangeDb("TAF");
                du.QueryDb("S ^NZT=7");
                // The global set through the usage after ChangeDb is read back through the fixture
                // in TAF, which shows that the switch reached the server session.
                Assert.Equal("7", rServer.M("W ^NZT", "TAF").Trim());

                var calls = 0;
                du.Executed += (c, r) => calls++;
                // Each command is W, a space and a quoted string of CmdMaxLen/2 copies of one
                // letter ('a', then 'b'), so it has CmdMaxLen/2 + 4 characters; with a CmdMaxLen
                // of 100, two commands of 54 characters give 108, more than CmdMaxLen together.
                var cmds = Enumerable.Range(0, 2).Select(i => $"W \"{new string((char)('a' + i), du.CmdMaxLen / 2)}\"").ToList();
                var res = du.Execute(cmds);
                // Executed fires once per command, and the second reply is exactly the second
                // string.
                Assert.Equal(2, calls);
                Assert.Equal(du.CmdMaxLen / 2, res[1].Length);
                // Execute returns one reply per command, in command order.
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
                // Both the success and the failure callback set the event, so the wait ends either
                // way; a failure is kept in error for the assertion after the wait.
                db.Connect(() => done.Set(), ex => { error = ex; done.Set(); }, "127.0.0.1", rServer.Port, "TAF", "", "", 0);
                done.WaitOne(10000);
            }
            Assert.Null(error);
            // Replies are matched to the requests in order; their callbacks run on the thread pool.
            var replies = new string[2];
            using (var both = new CountdownEvent(2))
            {
                // H 1 makes the first query wait one second before it writes, so the second
                // request is sent while the first is still pending. Each error callback also
                // signals, so the countdown always reaches zero.
                db.Query(r => { replies[0] = r; both.Signal(); }, ex => both.Signal(), "H 1 W \"erste\"");
                db.Query(r => { replies[1] = r; both.Signal(); }, ex => both.Signal(), "W \"zweite\"");
                both.Wait(10000);
            }
            Assert.Equal(new[] { "erste", "zweite" }, replies);
            // The overload without callbacks reports the server error for undefined Z by throwing.
            Assert.Throws<NordazaInternalDbException>(() => db.Query("W Z"));
            db.Disconnect(null, null);
        }

        /// <summary>The socket's stream; the first CanWrite after Stall waits up to two seconds for another write.</summary>
        private sealed class StallingStream : Stream
        {
            private readonly Stream rInner;
            /// <summary>
            /// Every Write sets this event; CanWrite resets it and then waits on it, so a stalled
            /// caller resumes as soon as another thread writes, or after two seconds.
            /// </summary>
            private readonly ManualResetEventSlim rWritten = new ManualResetEventSlim();
            /// <summary>
            /// Volatile because the test thread sets it while the writing thread reads it in
            /// CanWrite.
            /// </summary>
            public volatile bool Stall;
            public StallingStream(Stream inner) { rInner = inner; }
            public override bool CanWrite
            {
                get
                {
                    // Clearing Stall first limits the stall to one CanWrite call, and the reset
                    // discards earlier writes, so only a write made after this point ends the
                    // wait.
                    if (Stall) { Stall = false; rWritten.Reset(); rWritten.Wait(2000); }
                    return rInner.CanWrite;
                }
            }
            public override void Write(byte[] buffer, int offset, int count) { rInner.Write(buffer, offset, count); rWritten.Set(); }
            public override int Read(byte[] buffer, int offset, int count) => rInner.Read(buffer, offset, count);
            public override bool CanRead => rInner.CanRead;
            public override bool CanSeek => false;
            public override void Flush() => rInner.Flush();
            /// <summary>
            /// The socket stream has no length or position, so only reading, writing and flushing
            /// are passed through.
            /// </summary>
            public override long Length => throw new NotSupportedException();
            public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
            public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
            public override void SetLength(long value) => throw new NotSupportedException();
        }

        [DbFact]
        public void CbStreamPairsRepliesInWriteOrderAndClosesOnStrayReply()
        {
            using (var client = new TcpClient("127.0.0.1", rServer.Port))
            {
                var raw = new StallingStream(client.GetStream());
                var stream = new NordazaDbStream(raw, true);
                var replies = new string[2];
                // Three signals: the connect and both queries.
                using (var all = new CountdownEvent(3))
                {
                    stream.WriteAndRead(DBEnums.NordazaDbCsIaOp.Connect, "TAF/", r => all.Signal(), ex => all.Signal());
                    // The first query stalls between queueing and writing while the second one is sent.
                    raw.Stall = true;
                    // On its own thread the first query reaches the stall, and the 300 ms sleep
                    // gives it time to get there. The second query's write then ends the stall, so
                    // the requests go out in the reverse of their queueing order, and each reply
                    // must still reach its own callback.
                    new Thread(() => stream.WriteAndRead(DBEnums.NordazaDbCsIaOp.Query, "W 1", r => { replies[0] = r; all.Signal(); }, ex => all.Signal())).Start();
                    Thread.Sleep(300);
                    stream.WriteAndRead(DBEnums.NordazaDbCsIaOp.Query, "W 2", r => { replies[1] = r; all.Signal(); }, ex => all.Signal());
                    Assert.True(all.Wait(10000));
                }
                Assert.Equal(new[] { "1", "2" }, replies);

                // A reply that no request waits for closes the stream.
                using (var closed = new ManualResetEvent(false))
                {
                    stream.ClosedHandler = () => closed.Set();
                    var buf = new ByteBuffer();
                    // BuildCmdBuffer encodes a query the way the stream does; writing it directly
                    // to the raw stream skips the stream's record of pending requests, so the
                    // reply arrives with no request waiting for it.
                    stream.rCmdBuilder.BuildCmdBuffer(DBEnums.NordazaDbCsIaOp.Query, "W 3", buf);
                    raw.Write(buf.Buffer, buf.Offset, buf.Size);
                    Assert.True(closed.WaitOne(10000));
                }
            }
        }
    }
}
