/*
 * Polls database message tables in a loop and runs optional timer routines. Setting IsTimerRunning
 * to true enables every table, points the tables at the system UCI, reloads the timer settings and
 * starts CheckingTask, which calls CheckMessage every cMsgTimerResolution seconds while the flag
 * stays true. Each tick counts down the timer routines, then reads each table's indexes, fetches
 * only the new messages and passes them to NewMessageHandler. Nothing runs until Reset(1) arms the
 * counter.
 */
using RalvaZo.Models;
using RalvaZo.Models.Data;
using RalvaZo.Models.Database;
using RalvaZo.Models.Items;
using RalvaZo.Models.Utils;
using GarneNo.Models.Platform;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace GarneNo.Models.Data {
  public class MsgChecker {
    public const int cMsgTimerResolution = 5;

    private string m_szTimerGlobalCONTROL { get; set; } = null;
    public int m_nMsgCount { get; set; } = 0;
    public int m_nTimCount { get; set; } = 0;
    public int m_nSysTimCount { get; set; } = 0;
    public int m_nResCount { get; set; } = 0;
    public int m_nSysResCount { get; set; } = 0;
    public string m_szTimRout { get; set; } = null;
    public string m_szSysTimRout { get; set; } = null;
    private readonly LoopTask CheckingTask;
    public MsgTable[] MessageTables { get; } = new MsgTable[] {
      new MsgTable(MsgType.Global,  "%AP",         "%AP"),
      new MsgTable(MsgType.Local,   "0,0,%USER",   "%USER"),
      new MsgTable(MsgType.System,  "0,1,%USER",   "%USER"),
      new MsgTable(MsgType.Shared,  "0,2,%USER",   "%USER")
    };
    public Action<List<MsgItem>> NewMessageHandler;

    public bool IsTimerRunning {
      get => isTimerRunning;
      set {
        isTimerRunning = value;
        foreach (var e in MessageTables) e.IsEnabled = isTimerRunning;
        if (isTimerRunning) { UpdateGlobal(App.Current?.Data.SysUci); CheckingTask.Run(); }
      }
    }
    public MsgChecker() {
      // Only CheckMessage is wrapped in Ex.Try, so a failed check is still followed by the sleep.
      CheckingTask = new LoopTask(() => IsTimerRunning, () => { Ex.Try(() => { CheckMessage(); }); Thread.Sleep(cMsgTimerResolution * 1000); });
    }
    private bool isTimerRunning;
    private void UpdateGlobal(string sysUci) {
      m_szTimerGlobalCONTROL = "S ^%CONTROL($JOB)=$H";
      foreach (var e in MessageTables) { e.Module = sysUci; e.ClearMessages(); }
      Update();
    }
    /// <summary>
    /// A c of 1 arms message checks. Any other value zeroes the counter, which also halts the timer
    /// routines because CheckMessage returns first. A c of 2 or more also stops the application
    /// routine, and 3 or more stops the system routine, until Update reloads them.
    /// </summary>
    public void Reset(int c) {
      if (1 == c) m_nMsgCount = cMsgTimerResolution;
      else m_nMsgCount = 0;
      if (c > 1) m_nResCount = 0;
      if (c > 2) m_nSysResCount = 0;
    }
    private void Update() {
      var da = App.Current?.DbUsage; if (null == da) return;
      string sz = da.G("^Z(\"TIMER\")");
      if (!string.IsNullOrEmpty(sz)) {
        string[] ss = sz.Split('§');
        // The stored value has the form count§routine; for example, "3§X" runs X every third tick,
        // about every 15 seconds.
        m_nTimCount = (int)(ss.Length < 1 ? 0 : NumberUtil.ParseNumber(ss[0]) ?? 0);
        m_nResCount = m_nTimCount;
        m_szTimRout = ss.Length > 1 ? ss[1] : string.Empty;
      }
      sz = da.Execute("W:$G(%SYS)'=\"\" $G(^[%SYS]Z(\"SYSTIMER\"))");
      if (!string.IsNullOrEmpty(sz)) {
        string[] ss = sz.Split('§');
        m_nSysTimCount = (int)(ss.Length < 1 ? 0 : NumberUtil.ParseNumber(ss[0]) ?? 0);
        m_nSysResCount = m_nSysTimCount;
        m_szSysTimRout = ss.Length > 1 ? ss[1] : string.Empty;
      }
    }
    private void CheckMessage() {
      if (0 == m_nMsgCount) return;
      var da = App.Current?.DbUsage; if (null == da) return;
      // Each counter drops by one per tick. On reaching 0 it runs its routine and reloads from its
      // Res value; a Res of 0 disables that routine.
      if (0 != m_nResCount) { if (0 == --m_nTimCount) { if (!string.IsNullOrEmpty(m_szTimRout)) da.Execute(m_szTimRout); m_nTimCount = m_nResCount; } }
      if (0 != m_nSysResCount) { if (0 == --m_nSysTimCount) { if (!string.IsNullOrEmpty(m_szSysTimRout)) da.Execute(m_szSysTimRout); m_nSysTimCount = m_nSysResCount; } }
      // From the reset value of 5 the counter reaches 4 and the checks below run. Only a counter
      // of 1 reaches 0 here, which stops checking until Reset(1).
      if (0 == --m_nMsgCount) return;
      da.Execute(m_szTimerGlobalCONTROL);
      foreach (var x in MessageTables) CheckMessage(x);
      m_nMsgCount = cMsgTimerResolution;
    }
    private void CheckMessage(MsgTable mt) {
      var da = App.Current?.DbUsage; if (null == da || null == mt) return;

      string gb = mt.Table;
      // A table is cleared when it has no module or when the database reports its global as
      // undefined. With a DependVar set, the table is also cleared when that variable is empty.
      if (string.IsNullOrEmpty(mt.Module) ||
          new string[] { "0", string.Empty }.Contains(da.Execute((string.IsNullOrEmpty(mt.DependVar) ? string.Empty : $"I \"\"'=$G({mt.DependVar}) ") + $"W:$D({gb})) 1"))) {
        mt.ClearMessages(); return;
      }

      string[] ss = da.Execute(Mumps.Instance.CmdFetchDatas("Q", $"$O({gb},Q))", null, '\u007F')).TrimSplit('\u007F', true, false);
      if (ss.Length < 1) { mt.ClearMessages(); return; }
      mt.ClearMessages(ss);
      // Keeps only the indexes not already held, so each message is fetched and reported once.
      ss = ss.Where(x => null == mt.Messages.FirstOrDefault(y => y.Index.Equals(x))).ToArray();
      if (ss.Length < 1) return;
      string[] infos = new[] { "SENDER", "BETREFF", "TEXT", "DIALOG" };
      ss = da.Execute(ss.Select(x => "W \"" + x + "\"" + Mumps.cCommaSplitterString + string.Join(Mumps.cCommaSplitterString, infos.Select(y => $"$G({gb},\"{x}\",\"{y}\"))"))));
      var ll = ss.Select(x => {
        var m = new MsgItem(mt.Type, gb, x);
        // An empty TEXT node falls back to the TEXT sub-nodes, joined by newlines.
        if (string.IsNullOrEmpty(m.Content)) m.Content = string.Join("\n", da.Execute(Mumps.Instance.CmdFetchDatas(gb + "," + m.Index + ",\"TEXT\",Q)", $"$O({gb},{m.Index},\"TEXT\",Q))", null, '\u007F')).TrimSplit('\u007F', true, false));
        return m;
      }).ToList();
      mt.AddMessages(ll);
      NewMessageHandler?.Invoke(ll);
    }
  }
}
