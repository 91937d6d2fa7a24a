using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using RalvaZo.Models.Data;
using RalvaZo.Models;
using RalvaZo.Models.Platform;
using GarneNo.Models.Platform;
using Xunit;

namespace Security.Tests
{
    /// <summary>Starts the database stand-in (stubs/NordazaServer) on a free port with the UCIs SYS, TAF and L2/L3.</summary>
    public sealed class NordazaServer : IDisposable
    {
        /// <summary>
        /// Walks up from the test assembly to the folder holding Security.sln; null if no ancestor
        /// has it.
        /// </summary>
        public static readonly string Root = FindRoot();
        public static readonly bool Available = Directory.Exists("/usr/lib/x86_64-linux-gnu/fis-gtm");
        public readonly int Port;
        /// <summary>
        /// A fresh GUID per instance keeps separate servers' data apart; Dispose deletes the
        /// folder.
        /// </summary>
        public readonly string DataDir = Path.Combine(Path.GetTempPath(), "nordaza-" + Guid.NewGuid().ToString("N"));
        private readonly Process rProcess;

        public NordazaServer()
        {
            if (!Available) return;
            Port = Ports.Free();
            var psi = new ProcessStartInfo("bash", $"{Root}/stubs/NordazaServer/start {Port} {DataDir} TAF L2 L3") { UseShellExecute = false };
            // Seeds levels L2=2 and L3=3 and user anna with password geheim and device PC1, the
            // defaults that Info uses.
            psi.EnvironmentVariables["NORDAZA_INIT"] = "S ^%NZSRV(\"CFG\",\"LEVEL\",\"L2\")=2,^(\"L3\")=3,^%NZSRV(\"USER\",\"anna\")=\"geheim\",^(\"anna\",\"DEV\",\"PC1\")=\"\"";
            rProcess = Process.Start(psi);
            // Blocks for up to 60 seconds until a TCP connect succeeds; otherwise the
            // TimeoutException fails the fixture.
            Ports.WaitListening(Port, 60, "database stand-in");
        }

        public DbConnectInfo Info(string uci = "TAF", string user = "anna", string password = "geheim", string device = "PC1")
            => new DbConnectInfo("127.0.0.1", Port, uci, "", "", 0, user, password, device);

        /// <summary>
        /// GarneNo's App as the host creates it, with anna's login seeded: SYS lists the module TAF; TAF has clients 101
        /// (years 2023, 2024) and 102 (2024), 102/2024 chosen last. sysSeed and tafSeed add to the seeds.
        /// </summary>
        public App NewApp(string args = "", string sysSeed = "", string tafSeed = "")
        {
            const string cSeed = "S D=$C(167),^Z(\"PC\",\"anna\",4)=\"geheim\",^QSYS(\"QREL\")=\"4.8\",^QME(\"ME\",998)=\"\"";
            // K clears the listed globals first, so every NewApp starts from the same data
            // whatever earlier tests wrote; sysSeed comes last and can overwrite the base values.
            M("K ^Z,^MV,^QSYS,^QME,^ZINFO,^EXTRAS,^TEMPEGK " + cSeed + ",^MV(\"MP\",1)=\"Taf\"_D_\"TAF\"" + sysSeed);
            M("K ^Z,^ZDA,^QSYS,^QME,^QTEMP,^QM " + cSeed + ",^Z(\"MP\",5)=\"S ^QTEMP(%JOB,\"\"MD5\"\")=1\",^Z(\"BDR\",\"KASSE\")=\"\",^ZDA(\"MI\",101)=\"Haupt\",^ZDA(\"MI\",102)=\"Filiale\""
                + ",^ZDA(\"WJ\",101,2023)=\"\",^(2024)=\"\",^ZDA(\"WJ\",102,2024)=\"\",^ZDA(\"MD\",\"anna\")=102_D_2024" + tafSeed, "TAF");
            AApp.Clear();
            return new App($"/ip 127.0.0.1 /port {Port} /s SYS /api 1 {args}");
        }

        /// <summary>Runs one M line on the server's data outside any session (seeding, checks).</summary>
        public string M(string line, string uci = "SYS")
        {
            // The M line travels in the NZ_LINE variable, so its quotes need no escaping inside
            // the bash text; gtmgbldir selects the database file named after the uci in DataDir.
            var psi = new ProcessStartInfo("bash", "-c \". ./env; export gtmgbldir=$PWD/" + uci + ".gld; $gtm_dist/mumps -run %XCMD \\\"$NZ_LINE\\\"\"")
            { UseShellExecute = false, RedirectStandardOutput = true, WorkingDirectory = DataDir };
            psi.EnvironmentVariables["NZ_LINE"] = line;
            using (var p = Process.Start(psi))
            {
                // Reading all output before WaitForExit keeps a full pipe from stalling the child.
                var s = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return s;
            }
        }

        public void Dispose()
        {
            if (!Available) return;
            // The stop script runs to completion before the start process is killed and the data
            // folder is deleted.
            Process.Start("bash", $"{Root}/stubs/NordazaServer/stop {DataDir}").WaitForExit();
            Ex.Try(() => rProcess.Kill());
            Ex.Try(() => Directory.Delete(DataDir, true));
        }

        private static string FindRoot()
        {
            var d = new DirectoryInfo(Path.GetDirectoryName(typeof(NordazaServer).Assembly.Location));
            while (d != null && !File.Exists(Path.Combine(d.FullName, "Security.sln"))) d = d.Parent;
            return d?.FullName;
        }
    }

    /// <summary>Free local ports, and waiting until a stand-in listens on one.</summary>
    internal static class Ports
    {
        public static int Free()
        {
            // Port 0 lets the OS choose; the listener stops at once so the server can bind that
            // port.
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            var port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        public static void WaitListening(int port, int seconds, string what)
        {
            // Retries every 100 ms until a connect succeeds or the deadline passes.
            for (var end = DateTime.Now.AddSeconds(seconds); DateTime.Now < end; Thread.Sleep(100))
                try { using (new TcpClient("127.0.0.1", port)) return; }
                catch (SocketException) { }
            throw new TimeoutException(what + " did not start");
        }
    }

    /// <summary>A test that needs the database stand-in; skipped where GT.M is not installed (Debian serves it for amd64 only).</summary>
    public sealed class DbFactAttribute : FactAttribute
    {
        public DbFactAttribute()
        {
            if (!NordazaServer.Available) Skip = "GT.M (fis-gtm) is not installed: Debian serves it for amd64 only";
        }
    }

    [CollectionDefinition("db")]
    public class DbCollection : ICollectionFixture<NordazaServer> { }
}
