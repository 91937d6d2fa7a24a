using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using RalvaZo.Models;

namespace Security.Tests
{
    /// <summary>Starts Debian's aiosmtpd on a free port; each received mail lands as a file in the maildir MailDir/new.</summary>
    public sealed class SmtpServer : IDisposable
    {
        public readonly int Port;
        public readonly string MailDir = Path.Combine(Path.GetTempPath(), "smtp-" + Guid.NewGuid().ToString("N"));
        private readonly Process rProcess;

        public SmtpServer()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            Port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            rProcess = Process.Start(new ProcessStartInfo("/usr/bin/python3",
                $"-m aiosmtpd -n -l 127.0.0.1:{Port} -c aiosmtpd.handlers.Mailbox {MailDir}") { UseShellExecute = false });
            for (var i = 0; i < 100; i++)
            {
                try { using (new TcpClient("127.0.0.1", Port)) return; }
                catch (SocketException) { Thread.Sleep(100); }
            }
            throw new TimeoutException("aiosmtpd did not start");
        }

        public string[] Mails => Directory.Exists(MailDir + "/new") ? Directory.GetFiles(MailDir + "/new") : new string[0];

        public void Dispose()
        {
            Ex.Try(() => rProcess.Kill());
            Ex.Try(() => Directory.Delete(MailDir, true));
        }
    }
}
