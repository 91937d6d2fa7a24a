/*
 * Reads and writes a dialog's stored layout in an M database by building M command strings for the
 * NordazaDbUsage. The live design sits under ^QMM, subscripted by dialog name, Platform and
 * ViewMode. Numbered backups sit under ^ZMM with the same subscripts plus a version, each holding
 * Data, Date, Time and User. Store and Delete back up before overwriting, and Platform and
 * ViewMode must be set first because they shape every global reference.
 */
using RalvaZo.Models.Data;
using RalvaZo.Models.Design.Ctrl;
using RalvaZo.Models.Items;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace RalvaZo.Models.Page
{
    public class PageDu
    {
        public readonly RalvaZo.Models.DbUsage.NordazaDbUsage Du;
        public readonly string DlgName;
        public RalvaZo.Models.Items.UciVgItem DlgModule { get; private set; }
        public MobilePlatform Platform { get; set; }
        public LayoutViewMode ViewMode { get; set; } = LayoutViewMode.Normal;

        private const string cQmm = "^QMM";
        private const string cZmm = "^ZMM";

        public PageDu(RalvaZo.Models.DbUsage.NordazaDbUsage du, string dn)
        {
            if (string.IsNullOrWhiteSpace(dn))
                throw new ArgumentException("Dialog name can not be empty");

            Du = du;
            ChangeModule();

            DlgName = dn.Trim();
        }

        public void ChangeModule() { DlgModule = new UciVgItem(Du.Module.Value); }

        private string GetGlobalName(string glb, string postfix)
        {
            return $@"{glb}(""{DlgName}"",""{Platform}"",""{ViewMode}""{postfix.PrependIfNotNullOrEmpty(",")})";
        }

        public string GetGlobalName(string postfix = null)
        {
            return GetGlobalName(cQmm, postfix);
        }

        public string GetBakGlobalName(string postfix)
        {
            return GetGlobalName(cZmm, postfix);
        }

        private string GetGlobalName(IntIndex version, string postfix)
        {
            // A valid version points at the backup copy, for example version 3 reads
            // ^ZMM(...,3,"Data",postfix); otherwise the live ^QMM node is read.
            return version.IsValid ? GetBakGlobalName($@"{version.Value},""Data""{postfix.PrependIfNotNullOrEmpty(",")}") : GetGlobalName(postfix);
        }

        public void Store(List<string> cmds)
        {
            // Reverse $ORDER finds the highest backup number, so with versions 1 to 3 stored the
            // live tree is merged into version 4, or into version 1 when none exist; the command
            // writes 1 only if it reaches its end.
            if (!"1".Equals(Du.QueryDb(@"N Q S Q=$O(" + GetBakGlobalName("\"\"") + @",-1)+1 M " + GetBakGlobalName("Q,\"Data\"") + "=" + GetGlobalName() + @" S %H=$H D ^QDT S " + GetBakGlobalName("Q,\"Date\"") + "=%DT," + GetBakGlobalName("Q,\"Time\"") + "=%UZ," + GetBakGlobalName("Q,\"User\"") + "=$G(%USER) W 1")))
                throw new SyntaxErrorException("Can not backup");

            // The kill is inserted into the caller's list so the old tree is removed before the
            // new commands run; the reply count is then checked against the list including that
            // kill.
            cmds.Insert(0, "K " + GetGlobalName());
            if (Du.QueryDb(cmds, '\b').Length != cmds.Count)
            {
                // On a short reply, the newest backup, just written above, is merged back over the
                // live node before throwing.
                _ = Du.QueryDb(@"N Q S Q=$O(" + GetBakGlobalName("\"\"") + @",-1) K " + GetGlobalName() + " M " + GetGlobalName() + "=" + GetBakGlobalName("Q,\"Data\""));
                throw new SyntaxErrorException("Can not save");
            }
        }

        public List<ViewItem> Fetch(IntIndex versionIdx, string prefix = "")
        {
            prefix = prefix.AppendIfNotNullOrEmpty(",");
            // For each first-level subscript the command writes a backspace, the name, ESC, its
            // value and ESC. Then, for each second-level subscript, it writes the name, DEL, its
            // $DATA flag, DEL, its value and ESC. The next line splits on these same characters to
            // build ViewItem and ViewPropItem.
            var cmd = @"N Q1,Q2 S Q1="""" F  S Q1=$O(" + GetGlobalName(versionIdx, prefix + "Q1") + @") Q:Q1=""""  W $C(8),Q1,$C(27),$G("
                + GetGlobalName(versionIdx, prefix + "Q1") + @"),$C(27) S Q2="""" F  S Q2=$O("
                + GetGlobalName(versionIdx, prefix + "Q1,Q2") + @") Q:Q2=""""  W Q2,$C(127),$D("
                + GetGlobalName(versionIdx, prefix + "Q1,Q2") + "),$C(127),$G("
                + GetGlobalName(versionIdx, prefix + "Q1,Q2") + "),$C(27)";
            var items = Du.QueryDb(cmd).TrimSplit('\b', false, true).Select(x => { return x.TrimSplit('\u001B', true, false); }).Select(x => { return new ViewItem(x[0], x[1], x.Skip(2).Select(y => { return new ViewPropItem(y, '\u007F'); })); }).ToList();
            // Collection properties keep nested items under the subscripts item name, property
            // name, so each one triggers another Fetch with that prefix, one database round trip
            // per collection at every depth.
            foreach (var item in items)
                foreach (var item1 in item.Properties.Where(x1 => { return x1.IsCollection; }))
                    item1.Children.AddRange(Fetch(versionIdx, $@"""{item.Name}"",""{item1.Name}"""));
            return items;
        }

        public List<ViewItem> Fetch()
        {
            return Fetch(IntIndex.Invalid);
        }

        public void Delete()
        {
            // An empty list still gets a backup and the inserted kill, which erases the live
            // design.
            Store(new List<string>());
        }

        [Obsolete("deprecated, no longer needed")]
        public List<NordazaItem> FetchNordazaItems(string cmd, int datasCount, char splitterItem = '\u007F', char splitterArray = '\u001B')
        {
            return Du.QueryDb(cmd).TrimSplit(splitterArray, true, false).Select(x => { return new NordazaItem(x, datasCount, splitterItem); }).ToList();
        }

        [Obsolete("deprecated, no longer needed")]
        public List<NordazaItem> FetchViewAttrs(string postfix)
        {
            var glbName = GetGlobalName(postfix + ",Q");
            return FetchNordazaItems("N Q S Q=\"\" F  S Q=$O(" + glbName + ") Q:Q=\"\"  W:$D(" + glbName + ")'=10 Q," + RalvaZo.Models.Database.Mumps.cQuotSplitterString + "," + glbName + "," + RalvaZo.Models.Database.Mumps.cQuotSplitterStringArray, 2);
        }

        [Obsolete("deprecated, no longer needed")]
        public List<NordazaItem> FetchCollectionPostfixs(string postfix)
        {
            return FetchNordazaItems(@"N Q1,Q2 S Q1="""" F  S Q1=$O(" + GetGlobalName(postfix.AppendIfNotNullOrEmpty(",") + "Q1") + @") Q:Q1=""""  S Q2="""" F  S Q2=$O(" + GetGlobalName(postfix.AppendIfNotNullOrEmpty(",") + "Q1,Q2") + @") Q:Q2=""""  W Q1_%DL_Q2," + RalvaZo.Models.Database.Mumps.cQuotSplitterStringArray, 2, '§');
        }

        public List<KeyValueItem> FetchVersions()
        {
            // Writes the version, date and time and, when a user is stored, that user's
            // ^Z("PC",user,2) value. Records are split on ESC and fields on DEL; the version
            // becomes the key and the remaining fields are joined with spaces.
            return Du.QueryDb(@"N Q S Q="""" F  S Q=$O(" + GetBakGlobalName("Q") + @") Q:Q=""""  W Q,"
                + RalvaZo.Models.Database.Mumps.cQuotSplitterString + @",$G(" + GetBakGlobalName("Q,\"Date\"") + "),"
                + RalvaZo.Models.Database.Mumps.cQuotSplitterString + @",$G(" + GetBakGlobalName("Q,\"Time\"") + "),"
                + RalvaZo.Models.Database.Mumps.cQuotSplitterString + @" S T=$G(" + GetBakGlobalName("Q,\"User\"") + @") W:T'="""" $G(^Z(""PC"",T,2)) W "
                + RalvaZo.Models.Database.Mumps.cQuotSplitterStringArray).TrimSplit('\u001B', true, false).Select(x => { return x.Split('\u007F'); }).Select(x => { return new KeyValueItem(x[0], string.Join(" ", x.Skip(1)), "{0}\t{1}"); }).ToList();
        }

        public List<LayoutViewMode> FetchViewModes()
        {
            var mgr = new RalvaZo.Models.Data.DbGlobalItemsSource(cQmm, $@"""{DlgName}"",""{Platform}""");
            mgr.FetchAll();
            return mgr.Select(x => x[0].ToEnum<LayoutViewMode>()).ToList();
        }

        public bool HasDesign(MobilePlatform platform, LayoutViewMode? viewMode = null)
        {
            // $DATA returns 0 only when neither a value nor descendants exist; the view mode
            // subscript is added only when given, so without it any mode counts.
            return !"0".Equals(Du.QueryDb($@"W $D({cQmm}(""{DlgName}"",""{platform}""" + (viewMode.HasValue ? viewMode.Value.ToString() : null).UseIf(x => { return ",\"" + x + "\""; }, x => { return !string.IsNullOrEmpty(x); }) + "))"));
        }
    }
}
