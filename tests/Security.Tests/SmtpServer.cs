/*
 * Runs a throwaway SMTP receiver. The constructor takes a free port, starts aiosmtpd writing into
 * a fresh temp maildir, and waits until the port listens. Dispose kills the process and deletes
 * the directory.
 */
using System;
using System.Diagnostics;
using System.IO;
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
            Port = Ports.Free();
            rProcess = Process.Start(new ProcessStartInfo("/usr/bin/python3",
                $"-m aiosmtpd -n -l 127.0.0.1:{Port} -c aiosmtpd.handlers.Mailbox {MailDir}") { UseShellExecute = false });
            Ports.WaitListening(Port, 10, "aiosmtpd");
        }

        /// <summary>
        /// The maildir's new folder can be absent before any delivery, so this yields an empty
        /// array instead of throwing.
        /// </summary>
        public string[] Mails => Directory.Exists(MailDir + "/new") ? Directory.GetFiles(MailDir + "/new") : new string[0];

        public void Dispose()
        {
            Ex.Try(() => rProcess.Kill());
            Ex.Try(() => Directory.Delete(MailDir, true));
        }
    }
}
