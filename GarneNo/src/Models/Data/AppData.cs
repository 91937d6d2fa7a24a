/*
 * Holds session-wide state for the app: login flags and the last entered credentials, two system
 * values parsed from one comma-separated reply, the language id and client as shared values that
 * raise change events, a message checker, and a reference counter used to wait for pending UI data
 * work.
 */
using RalvaZo.Models.Data;
using RalvaZo.WPF.Models.Data;
using RalvaZo.Models.Items;
using RalvaZo.Models.Platform;
using System;
using RalvaZo.Models.Utils;
using RalvaZo.Models.Status;
using RalvaZo.Models.Diagnostics;
using GarneNo.Models.Utils;

namespace GarneNo.Models.Data
{
  public class AppData : AppDataClient
  {
    public string WaitingForJob => "W $$WAITING^QCC(\"" + AApp.Current.Du.JobId + "\")";
    public bool IsLoggingIn { get; set; }
    public string SysUci { get; private set; }  // DUZ(25)  // SysVgと一緒に取得されるためデータ更新の分岐不要
    public void SetSysUciVg(string sysUciVg) {
      // The input is trimmed and split on commas: "A,B" sets SysUci to "A" and SysVg to "B", while
      // "A" sets only SysUci and leaves SysVg as it was.
      var sa = sysUciVg.Trim().Split(',');
      if (sa.Length > 1) {
        SysVg = sa[1];
      }
      SysUci = sa[0];
    }
    public string SysVg { get; private set; }   // DUZ(26)
    public bool IsAdminUser { get; set; }
    public string LastUser { get; set; }
    public string LastPass { get; set; }

    #region IPsode5.0の設定対応
    public SharedEventValue<int> LanguageId { get; } = new SharedEventValue<int>(-2);
    #endregion
    public SharedEventValue<string> Client { get; } = new SharedEventValue<string>(string.Empty);
    public MsgChecker MsgChecker { get; } = new MsgChecker();
    /// <summary>UIデータ処理の入出力などの処理中の参照数を数えて処理の待ち合せに使う</summary>
    public CountReference BusyRef { get; } = new CountReference();

    public override bool NeedParameter => false;
  }
}
