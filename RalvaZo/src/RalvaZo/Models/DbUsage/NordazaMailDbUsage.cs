/*
 * Manages a mail queue kept in the ^ZMAIL global, where each numeric id holds field subnodes named
 * by roMailInfos and the "ID" node holds the last id given out. Reads build one MUMPS query that
 * writes the id followed by every field, which MailItem parses, and then fetch the body lines from
 * the message subnode separately. Status changes use compare-and-set, duplicates get a fresh id
 * with status "Neu", and commits batch their field writes into one call. A lock flag in ^TEMPXTAB
 * and an optional error notice to users complete the processing cycle.
 */
using System.Collections.Generic;
using System.Linq;
using RalvaZo.Models.Extensions;
using RalvaZo.Models.Items;
using System;
using RalvaZo.Models.Database;
using RalvaZo.Models.Data;

namespace RalvaZo.Models.DbUsage
{
    public sealed class NordazaMailDbUsage : NordazaDbUsage
    {
        public const string cTable = "^ZMAIL";
        /// <summary>
        /// These ids are positions in roMailInfos: 6 is SENDDATE, 8 is STATUS and 10 is ERROR.
        /// </summary>
        public const int cSentDateId = 6;
        public const int cStatusId = 8;
        public const int cErrorId = 10;

        public const string cMailMsg = "MSGE";

        /// <summary>
        /// All mails info
        /// </summary>
        public readonly string[] roMailInfos = new string[] {
            "%MI", "ABSE", "BETR", "CONT-TYPE", "DATEI", "EMPF",
            "SENDDATE", "ENCODEING", "STATUS", cMailMsg, "ERROR",
            "SENDING", "NOTSHOWING"};

        /// <summary>
        /// The lock is a flag value of 1 under this node; UnlockMails clears it by killing the
        /// node.
        /// </summary>
        const string LockerGlobal = "^TEMPXTAB(\"" + cTable + "\",\"ISLOCKED\")";

        public NordazaMailDbUsage() : base(false)
        { }

        /// <summary>
        /// Doubles quotes so the value can be placed inside a MUMPS string literal.
        /// </summary>
        private static string MumpsStr(string value)
        {
            return value?.Replace("\"", "\"\"");
        }

        public int GetLastMailId()
        {
            int rc;
            // A missing or non-numeric counter returns 0.
            if (int.TryParse(G("^ZMAIL(\"ID\")"), out rc))
                return rc;
            return 0;
        }

        public void LockMails()
        {
            QueryDb("S " + LockerGlobal + "=1");
        }

        public bool IsMailsLocked()
        {
            return Equals(QueryDb("W $G(" + LockerGlobal + ")"), "1");
        }

        public void UnlockMails()
        {
            QueryDb("K " + LockerGlobal);
        }

        public string[] FetchAllMailIds(string status = "Neu")
        {
            string global = "^ZMAIL(Q,\"" + roMailInfos[8] + "\")";
            // $O walks every first-level subscript of ^ZMAIL and writes each id whose status
            // equals the given one, followed by $C(127), the same character the split uses.
            return QueryDb("S Q=\"\" F  S Q=$O(^ZMAIL(Q)) Q:\"\"=Q  W:\"" + MumpsStr(status) + "\"=$G(" + global + ") Q,$C(127)")
                .TrimSplit('\u007F', true);
        }

        public MailItem FetchMail(string id)
        {
            // The query writes the id, $C(127), then each field of roMailInfos in order.
            MailItem rc = new MailItem(QueryDb("W \"" + id + "\",$C(127)," +
                string.Join("," + Mumps.cQuotSplitterString + ",", roMailInfos.Select(x => "$G(^ZMAIL(" + id + ",\"" + x + "\"))"))
                ));
            // Body lines are read from the message subnode in a second query.
            rc.Bodys = QueryDb(Mumps.Instance.
                CmdGetDatas(cTable, 1, -1, new object[] { rc.Id, cMailMsg })).TrimSplit('\u007F', true);
            return rc;
        }

        public bool UpdateMailStatusIfNotChanged(MailItem mi, string newStatus)
        {
            var mailStatusGlobal = $"{cTable}({mi.Id},\"{roMailInfos[8]}\")";
            // Compare-and-set in one command: the new status is stored and "1" written only if the
            // stored status still equals mi.Status. Example: another process already changed it,
            // so nothing is written, false is returned and mi keeps its old status.
            if ("1".Equals(QueryDb($"I \"{MumpsStr(mi.Status)}\"={mailStatusGlobal} S {mailStatusGlobal}=\"{MumpsStr(newStatus)}\" W 1")))
            {
                mi.Status = newStatus;
                return true;
            }
            return false;
        }
        public void DuplicateMail(MailItem mi)
        {
            // Increments the ID counter, merges the whole mail subtree into the new id and resets
            // its status to "Neu".
            QueryDb($"S Q=$G({cTable}(\"ID\"))+1 S {cTable}(\"ID\")=Q M {cTable}(Q)={cTable}({mi.Id}) S {cTable}(Q,\"{roMailInfos[8]}\")=\"{"Neu"}\"");
        }
        public List<int> FetchAllMailIds(int endId, int startId = 0, string status = "Neu")
        {
            var rc = new List<int>();
            // endId is exclusive here: startId 3 and endId 6 check ids 3, 4 and 5.
            if (startId >= endId || string.IsNullOrEmpty(status)) return rc;
            List<string> cmds = new List<string>();
            string tmpGlobal;
            for (var i = startId; i < endId; ++i)
            {
                tmpGlobal = $"{cTable}({i},\"{roMailInfos[8]}\")";
                cmds.Add($"W:$G({tmpGlobal})=\"{MumpsStr(status)}\" {i}");
            }

            var resStrArr = Execute(cmds, false);
            var count = endId - startId;
            // Results are matched to ids by position; if the batch does not return one entry per
            // id, nothing is returned.
            if (resStrArr.Length == count)
            {
                for (int i = 0; i < resStrArr.Length; i++)
                {
                    if (!string.IsNullOrEmpty(resStrArr[i]))
                        rc.Add(startId + i);
                }
            }
            return rc;
        }

        public List<MailItem> GetAllMails(int startId = 0, string status = null)
        {
            var endId = GetLastMailId();
            // Here endId is inclusive, because the FOR loop below runs from startId to endId.
            if (startId > endId) return new List<MailItem>() { };

            // With a status, the write is guarded so only mails in that status produce output;
            // without one, every id is written.
            string cmd = "W" + (status == null ? " " : ":$G(" + cTable + "(i,\"" + roMailInfos[8] + "\"))=\"" + MumpsStr(status) + "\" ")
                + "i," + Mumps.cQuotSplitterString + "," +
                string.Join("," + Mumps.cQuotSplitterString + ",", roMailInfos.Select(x => "$G(" + cTable + "(i,\"" + x + "\"))"));
            List<MailItem> rc = Execute(string.Format("F i={0}:1:{1} {2},{3}",
                    startId, endId, cmd, Mumps.cQuotSplitterStringArray)).TrimSplit('\u001B', true)
                .Select(x => new MailItem(x)).Where(x => x.Id != -2 && !string.IsNullOrEmpty(x.Status)).ToList();
            foreach (var tmpMailItem in rc)
            {
                // Bodies are fetched with one query per mail.
                tmpMailItem.Bodys = Execute(Mumps.Instance
                    .CmdGetDatas(cTable, 1, -1, new object[] { tmpMailItem.Id, cMailMsg })).TrimSplit('\u007F', true);
            }
            return rc;
        }

        public void CommitMail(MailItem mi, bool cmtStatus = true, bool cmtDate = true, bool cmtError = true, IEnumerable<string> msgUsers = null)
        {
            var cmds = new List<string>();
            if (cmtStatus)
                cmds.Add($"S {cTable}({mi.Id},\"{roMailInfos[8]}\")=\"{MumpsStr(mi.Status)}\"");
            if (cmtDate)
                cmds.Add($"S {cTable}({mi.Id},\"{roMailInfos[6]}\")=\"{MumpsStr(mi.SentDate)}\"");
            if (cmtError)
            {
                // The error field is always written when cmtError is set; a notification command
                // is added only for a non-blank error.
                cmds.Add($"S {cTable}({mi.Id},\"{roMailInfos[cErrorId]}\")=\"{MumpsStr(mi.Error)}\"");
                if (!string.IsNullOrWhiteSpace(mi.Error))
                {
                    var cmdMsg = GetCmdMessage(msgUsers, mi);
                    if(!string.IsNullOrWhiteSpace(cmdMsg))
                        cmds.Add(cmdMsg);
                }
            }

            // All selected writes are sent together in one QueryDb call.
            QueryDb(cmds, '\b');
        }
        public void CommitDisableShowing(MailItem mi)
        {
            var disableShowingGlobal = string.Format("{0}({1},\"{2}\")", cTable, mi.Id, roMailInfos[12]);
            // Showing is disabled by storing 1 under the NOTSHOWING field and enabled again by
            // killing that node.
            if (mi.IsDisabledShowing)
                S(disableShowingGlobal, "1");
            else
                K(disableShowingGlobal);
        }
        
        public string GetCmdMessage(IEnumerable<string> msgUsers, MailItem mi)
        {
            // No recipients gives an empty command, which CommitMail skips.
            if (msgUsers == null || msgUsers.Count() < 1) return string.Empty;

            var cTmpGlobal = "^[\"SYS\"]ZINFO(0,0";
            // Fills a local array Q with sender, subject, text and dialog fields; date spaces are
            // replaced with the separator used in the sender line.
            var content = "N Q S" +
                " Q(\"SENDER\")=\"NordazaMail (BM) (" + MumpsStr(Environment.MachineName) + ")" + "§" + MumpsStr(mi.SentDate.Replace(" ", "§")) + "\"" +
                ",Q(\"BETREFF\")=\"E-Mail(id=" + mi.Id + ") von " + MumpsStr(mi.From) + " nach " + MumpsStr(mi.To) + " nicht gesendet\"" +
                ",Q(\"TEXT\")=\"" + MumpsStr(mi.Error) + "\"" +
                ",Q(\"DIALOG\")=\"\"" + " ";
            // For each user, $O with -1 finds the highest existing index, and Q is merged at the
            // next number, appending without overwriting.
            content += string.Join(" ", msgUsers.Select(x => "N T S T=$O(" + cTmpGlobal + ",\"" + MumpsStr(x) + "\",\"\"),-1)+1 M " + cTmpGlobal + ",\"" + MumpsStr(x) + "\",T)=Q"));
            return content;
        }

    }
}
