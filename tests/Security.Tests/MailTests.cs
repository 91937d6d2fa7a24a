/*
 * Sends queued mails end to end. It seeds the mail queue global, saves and reloads a mail
 * configuration, then fetches the mails with status new, claims each one by setting it to sending,
 * sends it to the local SMTP fixture and commits it as sent. The fixture keeps each received mail
 * in a file, which is read back to check recipients, subject, body lines and attachment.
 */
using System;
using System.IO;
using System.Linq;
using RalvaZo.Models.Data;
using RalvaZo.Models.DbUsage;
using RalvaZo.Models.Items;
using RalvaZo.Models.Net;
using Xunit;

namespace Security.Tests
{
    [Collection("db")]
    public class MailTests : IClassFixture<SmtpServer>
    {
        private readonly NordazaServer rServer;
        private readonly SmtpServer rSmtp;
        public MailTests(NordazaServer server, SmtpServer smtp) { rServer = server; rSmtp = smtp; }

        [DbFact]
        public void QueuedMailsAreSentAndMarked()
        {
            var file = Path.GetTempFileName();
            File.WriteAllText(file, "Befund 42");
            // Mail 1 has two recipients, a body in two nodes and an attachment file; mail 3 is
            // already sent, so the fetch of new mails must skip it.
            rServer.M("K ^ZMAIL S ^ZMAIL(\"ID\")=3"
                + ",^ZMAIL(1,\"ABSE\")=\"praxis@example.org\",^(\"EMPF\")=\"a@example.org; b@example.org\",^(\"BETR\")=\"Termin\",^(\"STATUS\")=\"Neu\",^(\"NOTSHOWING\")=1,^(\"DATEI\")=\"" + file + "\",^(\"MSGE\")=\"Guten Tag\",^(\"MSGE\",1)=\"bis morgen\""
                + ",^ZMAIL(2,\"ABSE\")=\"praxis@example.org\",^(\"EMPF\")=\"c@example.org\",^(\"BETR\")=\"Rechnung\",^(\"STATUS\")=\"Neu\",^(\"MSGE\")=\"Anbei\""
                + ",^ZMAIL(3,\"ABSE\")=\"praxis@example.org\",^(\"EMPF\")=\"d@example.org\",^(\"BETR\")=\"Alt\",^(\"STATUS\")=\"Gesendet\"", "TAF");

            var cfg = new MailConfig(Path.GetTempFileName()) { SmtpServer = "127.0.0.1", SmtpPort = rSmtp.Port.ToString(), SmtpUser = "praxis", SmtpPassword = "geheim" };
            cfg.Save();
            // The saved file must not contain the password as typed, yet loading a new MailConfig
            // from it restores it.
            Assert.DoesNotContain("geheim", File.ReadAllText(cfg.CfgFilePath));
            cfg = new MailConfig(cfg.CfgFilePath);
            cfg.Load();
            Assert.Equal("geheim", cfg.SmtpPassword);

            var smtp = new NordazaSmtpClient(cfg.SmtpServer, cfg.SmtpPortInt, cfg.SmtpUser, cfg.SmtpPassword, false);
            using (var du = new NordazaMailDbUsage())
            {
                du.LoginDb(rServer.Info());
                var mails = du.GetAllMails(status: MailItem.cStatusNew);
                Assert.Equal(new[] { 1, 2 }, mails.Select(x => x.Id));
                foreach (var mi in mails)
                {
                    // Must return true here, because the status of each mail is still new when it
                    // is claimed.
                    Assert.True(du.UpdateMailStatusIfNotChanged(mi, MailItem.cStatusSending));
                    smtp.Send(mi);
                    mi.Status = MailItem.cStatusSent;
                    mi.SentDate = DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss");
                    mi.Error = "";
                    du.CommitMail(mi);
                    du.CommitDisableShowing(mi);
                }
            }

            // False sorts before true, so the mail without Rechnung, mail 1, comes first and mail
            // 2 second.
            var got = rSmtp.Mails.Select(File.ReadAllText).OrderBy(x => x.Contains("Rechnung")).ToArray();
            Assert.Equal(2, got.Length);
            // Recipients separated by ; in the queue appear comma separated in the header.
            Assert.Contains("To: a@example.org, b@example.org", got[0]);
            Assert.Contains("Subject: Termin", got[0]);
            // The two body nodes are joined by a line break; carriage returns are removed so the
            // check holds for either line ending.
            Assert.Contains("Guten Tag\nbis morgen", got[0].Replace("\r", ""));
            Assert.Contains(Convert.ToBase64String(File.ReadAllBytes(file)), got[0]);
            Assert.Contains("To: c@example.org", got[1]);
            // All three read as sent, mail 3 as seeded; mail 1 keeps its NOTSHOWING flag of 1.
            Assert.Equal("Gesendet,Gesendet,Gesendet,1", rServer.M("W ^ZMAIL(1,\"STATUS\"),\",\",^ZMAIL(2,\"STATUS\"),\",\",^ZMAIL(3,\"STATUS\"),\",\",^ZMAIL(1,\"NOTSHOWING\")", "TAF").Trim());
            File.Delete(file);
            File.Delete(cfg.CfgFilePath);
        }
    }
}
