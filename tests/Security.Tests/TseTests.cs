using System;
using System.IO;
using System.Linq;
using System.Text;
using GarneNo.Models.Data;
using GarneNo.Models.Platform;
using GarneNo.ViewModels;
using RalvaZo.Models.Data;
using RalvaZo.Models.Platform;
using Xunit;

namespace Security.Tests
{
    /// <summary>TSE jobs the server posts in ^QTEMP(%JOB,event), done on the native WormAPI32 stand-in whose TSE lives in $WORM_TSE_DIR.</summary>
    [Collection("db")]
    public class TseTests : IDisposable
    {
        private readonly NordazaServer rServer;
        private readonly string rDir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "tse-" + Guid.NewGuid().ToString("N"))).FullName;
        private readonly App rApp;

        /// <summary>Logs in on SYS, where ^Z("TSE","KASSE") names drive E for the dialog KASSE.</summary>
        public TseTests(NordazaServer server)
        {
            rServer = server;
            Environment.SetEnvironmentVariable("WORM_TSE_DIR", rDir);
            rApp = rServer.NewApp(sysSeed: ",^Z(\"TSE\",\"KASSE\")=\"E\"");
            rApp.Login("anna", "geheim");
        }

        public void Dispose()
        {
            Worm.DisposeWorm();
            rApp.Dispose();
            AApp.Clear();
            Directory.Delete(rDir, true);
        }

        /// <summary>
        /// Every post first sets CLIENTID to KASSE1. The fields passed in must be naked references
        /// like ^("PIN"), which after that first SET resolve under ^QTEMP(%JOB,ev).
        /// </summary>
        private void Post(string ev, string fields) => rApp.DbUsage.QueryDb($"S ^QTEMP(%JOB,\"{ev}\",\"CLIENTID\")=\"KASSE1\"," + fields);

        /// <summary>The dialog KASSE opens the TSE and the server's setup job (PIN, time-admin PIN, client) sets it up.</summary>
        private VmChildDialog SetUp()
        {
            var dialog = new VmChildDialog();
            Assert.True(dialog.Create("KASSE", "KASSE"));
            Assert.True(dialog.IsWormInited);
            Post("TSE_WORM_SETUP", "^(\"PIN\")=\"11111\",^(\"TIMEPIN\")=\"22222\"");
            dialog.CheckDbEvents();
            return dialog;
        }

        [DbFact]
        public void TransactionIsSignedAfterSetup()
        {
            // Setup runs in its own dialog, which is destroyed first. The transaction is then done
            // by a fresh dialog on a TSE that is already set up.
            SetUp().Destroy();
            var dialog = new VmChildDialog();
            dialog.Create("KASSE", "KASSE");
            Post("TSE_WORM", "^(\"TYPE\")=\"Kassenbeleg-V1\",^(\"FINISH\")=\"Beleg^75.33_7.99\",^(\"TIMEPIN\")=\"22222\"");
            dialog.CheckTseDbEvent();
            dialog.Destroy();

            // Reads %TSE number and counter plus $D of the job's ^QTEMP node, which must be 0 once
            // the event has been consumed.
            Assert.Equal("1/2/0", rApp.DbUsage.QueryDb("W %TSE(\"NR\"),\"/\",%TSE(\"COUNTER\"),\"/\",$D(^QTEMP(%JOB))"));
            var signed = File.ReadLines(Path.Combine(rDir, "worm_tse.log")).Last().Split(' ');
            // Field 6 of the last log line holds the signed data in hex. The FINISH value is
            // hex-encoded here to compare against it, with case made equal by ToUpper.
            Assert.Equal(BitConverter.ToString(Encoding.UTF8.GetBytes("Beleg^75.33_7.99")).Replace("-", ""), signed[6].ToUpper());
            // Field 7 of that line must equal the signature the server stored in %TSE("SIG").
            Assert.Equal(signed[7].ToUpper(), rApp.DbUsage.QueryDb("W %TSE(\"SIG\")"));
        }

        [DbFact]
        public void TransactionWithWrongTimeAdminPinIsRefused()
        {
            var dialog = SetUp();
            Post("TSE_WORM", "^(\"TYPE\")=\"Kassenbeleg-V1\",^(\"TIMEPIN\")=\"99999\"");
            // CheckTse is called on DbEvents directly so the exception reaches the test instead of
            // being handled by the dialog.
            var ex = Assert.Throws<NotSupportedException>(() => new DbEvents(dialog).CheckTse());
            dialog.Destroy();

            Assert.Equal(MsgCode.ErrorCodeOccurred.GetMessage("TSE (Authentication failed.)", "4352"), ex.Message);
            Assert.Equal("0/0", rApp.DbUsage.QueryDb("W $D(%TSE),\"/\",$D(^QTEMP(%JOB))"));
        }
    }
}
