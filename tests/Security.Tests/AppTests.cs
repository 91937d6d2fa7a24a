/*
 * Drives the application object against the shared database server. Each test builds an App
 * through the fixture and signs in, then checks the result in two ways: through the App's own
 * state, and by running M code on the server with rServer.M. LoginApp and Ok replay the two stages
 * of the login window, so tests that need the user online call Ok(LoginApp()) in that order.
 * Dispose clears AApp after every test.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using GarneNo.Models.Data;
using GarneNo.Models.Platform;
using GarneNo.ViewModels;
using RalvaZo.Models.Data;
using RalvaZo.Models.DbUsage;
using RalvaZo.Models.Items;
using RalvaZo.Models.Platform;
using Xunit;

namespace Security.Tests
{
    /// <summary>
    /// The "db" collection gives every test the same NordazaServer through the constructor. It also
    /// keeps these tests from running in parallel with the other classes in that collection.
    /// </summary>
    [Collection("db")]
    public class AppTests : IDisposable
    {
        private readonly NordazaServer rServer;
        public AppTests(NordazaServer server) { rServer = server; }
        /// <summary>
        /// xUnit disposes each test instance after its test, so AApp.Clear runs after every test,
        /// including one whose assertion failed.
        /// </summary>
        public void Dispose() => AApp.Clear();

        /// <summary>
        /// The host's App with anna signed in on the system UCI SYS and the module TAF (clients 101 and 102) opened,
        /// as the Login window's handlers do it.
        /// </summary>
        private App LoginApp(string args = "")
        {
            var app = NewApp(args);
            app.Login("anna", "geheim");
            app.ChangeUci(app.Ucis[0]);
            return app;
        }

        /// <summary>
        /// Every App here gets this TAF seed, a ^ZDA("WJ",102,2025) node: the same client and year
        /// that Ok later chooses.
        /// </summary>
        private App NewApp(string args = "") => rServer.NewApp(args, tafSeed: ",^ZDA(\"WJ\",102,2025)=\"\"");

        /// <summary>What Login.Ok does with workstation KASSE, client 102 and year 2025 chosen.</summary>
        private static App Ok(App app)
        {
            app.DbUsage.SaveWorkstation("KASSE");
            // The IP and port saved with client and year come from the App's command-line
            // arguments; the login test finds that port again under ^Z("PORT",job).
            app.DbUsage.SaveClientAndYear("102", "2025", app.CmdLineArgs.szIP, app.CmdLineArgs.szPT);
            app.Data.Client.Value = "102";
            app.CurrentUciIndex.Value = 0;
            return app;
        }

        [DbFact]
        public void WinLoginModelSignsInToTheWishedModule()
        {
            using (var app = NewApp())
            using (var vm = new RalvaZo.WPF.ViewModels.Windows.VmWinLogin())
            {
                // The view model is never handed app, yet the checks read module and
                // authentication back through app.DbUsage, so TryLoginDb acts on the App just
                // created.
                vm.UpdateData12("anna", "geheim", "TAF");
                Assert.True(vm.TryLoginDb());
                Assert.Equal("TAF", app.DbUsage.Module.Value.Uci);
                Assert.True(app.DbUsage.HasAuthentication);
            }
        }

        [DbFact]
        public void LoginBringsUserOnlineInClientYearAndFilings()
        {
            using (var app = LoginApp())
            {
                Assert.Equal(new[] { "Taf" }, app.Ucis.Select(x => x.Uci));
                Assert.Equal(new[] { "101", "102" }, app.DbUsage.FetchClients().Select(x => x.Index));
                Assert.Equal("102", app.Data.CurrentClientIndex.Value);
                // Before Ok the user is signed in but not online. The handler is attached only now
                // so that it counts just the changes made by Ok, which must be exactly one.
                Assert.False(app.IsUserOnline.Value);
                var states = 0;
                app.LoginStateChanged += () => states++;
                Ok(app);

                Assert.True(app.IsUserOnline.Value);
                Assert.Equal(1, states);
                Assert.Equal("2025", app.Data.CurrentYear.Value);
                // anna's client and year sit under ^ZDA("MD") joined by a separator character,
                // which $TR turns into "/" for the comparison.
                Assert.Equal("102/2025", rServer.M("W $TR(^ZDA(\"MD\",\"anna\"),$C(167),\"/\")", "TAF").Trim());
                Assert.Equal(rServer.Port.ToString(), rServer.M($"W ^Z(\"PORT\",{app.DbUsage.JobId})").Trim());
                // Filing MD5 must be defined after Ok, and %SQL must not.
                Assert.True(FilingTest.Instance.IsFilingDefined("MD5"));
                Assert.False(FilingTest.Instance.IsFilingDefined("%SQL"));
            }
        }

        [DbFact]
        public void NoActivationKeyTakesTheOnlySeatUntilTheAppEnds()
        {
            // Resets the licence globals so that ^%NORDAZA holds only node 7 and ^%BRUNIEA("USR")
            // is 1; the next check sees exactly what the first login writes.
            rServer.M("K ^%NORDAZA S ^%BRUNIEA(\"USR\")=1,^%NORDAZA(7)=\"\"");
            // first is not in a using block because it has to be disposed in the middle of the
            // test, while second is still alive.
            var first = LoginApp("/nak");
            Assert.Equal("0/1", rServer.M("W $D(^%NORDAZA(7)),\"/\",$D(^%NORDAZA(1))").Trim());
            using (var second = NewApp("/nak"))
            {
                var ex = Assert.ThrowsAny<Exception>(() => second.Login("anna", "geheim"));
                Assert.Equal(MsgCode.LicenceCheckFailed.GetMessage(), ex.Message);
                Assert.False(second.DbUsage.IsDbConnected.Value);
                // Disposing the first App is what lets the same login on second succeed
                // afterwards.
                first.Dispose();
                second.Login("anna", "geheim");
                Assert.True(second.DbUsage.HasAuthentication);
            }
        }

        [DbFact]
        public void MsgCheckerFetchesMessageOfFailedMail()
        {
            using (var got = new ManualResetEventSlim())
            using (var app = LoginApp())
            {
                // The failed mail is committed through a separate mail connection, closed before
                // Ok, and routed to anna through msgUsers.
                using (var mail = new NordazaMailDbUsage())
                {
                    mail.LoginDb(rServer.Info());
                    var mi = new MailItem("7\u007f101\u007fpraxis@example.org\u007fTermin\u007f\u007f\u007fa@example.org") { Status = MailItem.cStatusFailed, SentDate = "01.02.2025 10:00:00", Error = "Relay verweigert" };
                    mail.CommitMail(mi, msgUsers: new[] { "anna" });
                }
                // The handler is attached before Ok so that a notification raised as soon as the
                // user goes online is not missed; the wait allows ten seconds.
                app.Data.MsgChecker.NewMessageHandler += x => got.Set();
                Ok(app);
                Assert.True(got.Wait(10000));

                var msg = app.Data.MsgChecker.MessageTables.Single(x => x.Type == MsgType.Local).Messages.Single();
                Assert.Equal("E-Mail(id=7) von praxis@example.org nach a@example.org nicht gesendet", msg.Subject);
                Assert.Equal("Relay verweigert", msg.Content);
                Assert.Equal("^[\"SYS\"]ZINFO(0,0,%USER,\"1\")", msg.Table);
                Assert.All(app.Data.MsgChecker.MessageTables.Where(x => x.Type != MsgType.Local), x => Assert.Empty(x.Messages));
            }
        }

        [DbFact]
        public void ImageResizeEventShrinksImageIntoFolder()
        {
            var dir = Path.Combine(Path.GetTempPath(), "nz-" + Guid.NewGuid().ToString("N"));
            var source = Path.Combine(Directory.CreateDirectory(dir).FullName, "bild.jpg");
            // A 40x30 JPEG is the source, so the 20x15 target halves each side.
            using (var bmp = new Bitmap(40, 30))
                bmp.Save(source, System.Drawing.Imaging.ImageFormat.Jpeg);
            using (var app = Ok(LoginApp()))
            {
                var job = app.DbUsage.JobId;
                // Writes the resize request under ^QTEMP for this App's job in TAF. RMSOURCE=1 is
                // checked below by the source file being gone, and the request node must be killed
                // afterwards.
                rServer.M($"S Q=$NA(^QTEMP({job},\"IMAGE_RESIZE\")),@Q@(\"SOURCE\")=\"{source}\",@Q@(\"WIDTH\")=20,@Q@(\"HEIGHT\")=15,@Q@(\"SAVETO\")=\"{dir}/klein/\",@Q@(\"RMSOURCE\")=1", "TAF");
                var dialog = new VmChildDialog();
                dialog.CheckDbEvents();
                dialog.Destroy();

                // The image is disposed before the folder is deleted, because Image.FromFile keeps
                // its file open.
                using (var small = Image.FromFile(Path.Combine(dir, "klein", "bild.jpg")))
                    Assert.Equal((new Size(20, 15), System.Drawing.Imaging.ImageFormat.Jpeg), (small.Size, small.RawFormat));
                Assert.False(File.Exists(source));
                Assert.Equal("0", rServer.M($"W $D(^QTEMP({job},\"IMAGE_RESIZE\"))", "TAF").Trim());
            }
            Directory.Delete(dir, true);
        }
    }
}
