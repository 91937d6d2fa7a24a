/*
 * Sends mail through System.Net.Mail.SmtpClient, configured once from the server, port,
 * credentials and SSL flag. Each Send overload builds a MailMessage from strings or from a
 * MailItem, adds the instance-wide Cc and Bcc lists, sends it and disposes it. Test sends a fixed
 * message to check a server's settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Mail;
using RalvaZo.Models.Data;
using RalvaZo.Models.Items;

namespace RalvaZo.Models.Net
{
    public class NordazaSmtpClient
    {
        private readonly SmtpClient roSmtp;

        /// <summary>
        /// Shared by every message this instance sends, until the caller changes the lists.
        /// </summary>
        public readonly List<string> rCc = new List<string>();
        public readonly List<string> rBcc = new List<string>();

        public NordazaSmtpClient(string server, int port, string user, string pass, bool enableSsl = true)
        {
            server.ThrowIfNullOrEmpty("Smtp server");
            (1 > port || 65535 < port).ThrowIfTrue("Invalid Smtp port");

            roSmtp = new SmtpClient(server, port);
            roSmtp.EnableSsl = enableSsl;
            roSmtp.DeliveryMethod = SmtpDeliveryMethod.Network;
            // A user or a password on its own is enough to switch to explicit credentials; with
            // both empty, the process's default credentials are used.
            if (!String.IsNullOrEmpty(user) || !String.IsNullOrEmpty(pass))
            {
                roSmtp.Credentials = new NetworkCredential(user, pass);
            }
            else
            {
                roSmtp.UseDefaultCredentials = true;
            }
        }

        private MailMessage ToMailMessage(MailItem mi)
        {
            var mm = ToMailMessage(mi.From, mi.To, mi.Attachments, mi.Subject, mi.Body);
            mm.IsBodyHtml = mi.IsBodyHtml;
            return mm;
        }

        private MailMessage ToMailMessage(string fr, string to, string[] attachments, string subject, string body)
        {
            // This constructor takes a recipient, so a fixed one is passed here and removed on the
            // next line.
            var mailMsg = new MailMessage(fr, "smtp-test@mailcheck.example", subject, body);

            mailMsg.To.Clear();
            // Recipients are separated by semicolons. For example, a value with three segments,
            // one of them blank or only spaces, yields two recipients.
            to
                .Split(';')
                .Select(x => x.Trim())
                .Where(x => !String.IsNullOrEmpty(x))
                .ToList()
                .ForEach(mailMsg.To.Add);

            rCc.ForEach(mailMsg.CC.Add);
            rBcc.ForEach(mailMsg.Bcc.Add);

            // A null array means no attachments. Blank entries are skipped, and every other entry
            // is trimmed and opened as a file path.
            if (null == attachments) { return mailMsg; }

            foreach (var x in attachments
                .Select(x => x.Trim())
                .Where(x => !String.IsNullOrEmpty(x))
            )
            {
                mailMsg.Attachments.Add(new Attachment(x));
            }

            return mailMsg;
        }

        /// <summary>
        /// The caller keeps ownership of mailMsg; this overload does not dispose it.
        /// </summary>
        public void Send(MailMessage mailMsg)
        {
            roSmtp.Send(mailMsg);
        }

        public void Send(string fr, string to, string[] attachments, string subject, string body)
        {
            // Disposing the message also releases the attachment files it opened.
            using (var mailMsg = ToMailMessage(fr, to, attachments, subject, body)) { Send(mailMsg); }
        }

        public void Send(MailItem mi)
        {
            using (var mailMsg = ToMailMessage(mi)) { Send(mailMsg); }
        }

        public static void Test(string server, int port, string user, string pass, string fr = null, string to = null)
        {
            var smtpClient = new NordazaSmtpClient(server, port, user, pass);

            // Without a recipient, the fixed test recipient is used and the sender defaults to the
            // recipient; SSL stays enabled.
            if (String.IsNullOrWhiteSpace(to)) { to = "smtp-test@mailcheck.example"; }
            if (String.IsNullOrWhiteSpace(fr)) { fr = to; }

            smtpClient.Send(fr, to, null, "Test Smtp Server", "Hi,\n\tThis is a test mail from NordazaMail.\n\tPlease do not reply.\n\tThanks.");
        }
    }
}
