/*
 * Checks with a single query which named filings have a node under ^QTEMP(%JOB,name) and keeps the
 * answers in rTestResults. Test must run before IsFilingDefined returns true for any name, and
 * KillFiling removes a filing's node.
 */
using RalvaZo.Models;
using RalvaZo.Models.Data;
using RalvaZo.Models.Database;
using RalvaZo.Models.DbUsage;
using GarneNo.Models.Platform;
using System.Collections.Generic;
using System.Linq;

namespace GarneNo.Models.Data
{
  public class FilingTest
  {
    public static readonly FilingTest Instance = new FilingTest();
    public const string Table = "^QTEMP";
    public readonly string rTestCmd;
    public readonly string[] rFilings = new string[] {
      "%SQL",
      "%ZIP3DES",
      "POCKET",
      "%EXCEL",
      "KODIP",
      "%DRG",
      "QSMED",
      "QS-FILTER",
      "EKV",
      "QR-CODE",
      "DATAMATRIX",
      "MD5",
      "USYS10",
      "SOUND",
      "COMPORT",
      "%FILE",
      "%MESSAGE",
      "KLICKBUTTON",
      "%CLIPBOARD",
      "DHL_DRUCKEN",
      "OPTICA",
      "FILESORT",
    };
    public readonly Dictionary<string, bool> rTestResults = new Dictionary<string, bool>();
    public FilingTest()
    {
      // For each name, the command writes the quoted name, the splitter string, $D of its node and
      // the array splitter, all in one W command built once per instance.
      rTestCmd = "W " + string.Join(",", rFilings.Select(x => $"\"{x}\"," + Mumps.cQuotSplitterString + $",$D({Table}(%JOB,\"{x}\"))," + Mumps.cQuotSplitterStringArray));
    }
    public void Test()
    {
      rTestResults.Clear();
      // Records with fewer than two fields are ignored. Any $D result other than "0" counts as
      // defined. Clear comes first because Add throws on a key already present.
      App.Current.DbUsage.Execute(rTestCmd, false)
        .TrimSplit(AppChars.ESC).Select(x => x.Split(AppChars.DELIM2)).Where(x => x.Length > 1)
        .Select(x => new KeyValuePair<string, bool>(x[0], !"0".Equals(x[1]))).ToList().ForEach(x => rTestResults.Add(x.Key, x.Value));

    }

    public bool IsFilingDefined(string filingName)
    {
      // Names that were never tested count as undefined.
      return rTestResults.Keys.Contains(filingName) && rTestResults[filingName];
    }
    public void KillFiling(string filingName)
    {
      App.Current.DbUsage.K(Table + "(%JOB,\"" + filingName + "\")");
    }
  }

}
