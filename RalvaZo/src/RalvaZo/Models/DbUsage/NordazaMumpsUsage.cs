/*
 * Builds MUMPS commands and runs them through an abstract executor, rejecting empty or listed
 * commands before they are sent. ExecuteHandler is raised for every result that comes back, and
 * ExecuteFailHandler optionally for failures. Lists of commands are joined into one command that
 * writes a separator char between outputs. When the joined text exceeds CmdMaxLen, the list is
 * split into sequential batches. Another overload packs variable names into as few commands as fit
 * that limit. Two activation checks use locked global entries to count concurrent users against a
 * limit, one blocking through QueryDb and one through chained callbacks.
 */
using RalvaZo.Models.Data;
using RalvaZo.Models.Database;
using RalvaZo.Models.Status;
using System;
using System.Collections.Generic;
using System.Linq;
using RalvaZo.Models.Utils;

namespace RalvaZo.Models.DbUsage
{
    public abstract class NordazaMumpsUsage
    {
        /// <summary>
        /// Compared against the whole command text only, so "K X" is not rejected.
        /// </summary>
        readonly string[] ForbiddenCmds = { "D ^%G", "K", "k", "H", "h" };
        
        public abstract int CmdMaxLen { get; }
        public abstract string QueryDb(string cmd);
        protected abstract void AExecute(Action<Result> cb, string cmd);

        public event Action<string, Result> ExecuteFailHandler;
        public event Action<string, Result> ExecuteHandler;

        /// <summary>
        /// ExecuteHandler sees every result, and ExecuteFailHandler is raised for a failure only
        /// when handlingIfFail is true, while callbackIfFail is called on every failure; an empty
        /// or forbidden command reports ForbiddenCmd without reaching AExecute or raising either
        /// event.
        /// </summary>
        public void Execute(Action<string> cbSucess, string cmd, Action<Result> callbackIfFail = null, bool handlingIfFail = true)
        {
            if (string.IsNullOrEmpty(cmd) || ForbiddenCmds.Contains(cmd))
            {
                callbackIfFail?.Invoke(new Result(NordazaStatus.ForbiddenCmd));
                return;
            }

            AExecute(delegate (Result rs) {
                ExecuteHandler?.Invoke(cmd, rs);
                if (rs.Succeeded)
                {
                    cbSucess?.Invoke(rs.Message);
                    
                }
                else
                {
                    if (handlingIfFail)
                    { 
                        ExecuteFailHandler?.Invoke(cmd, rs);
                    } 
                    callbackIfFail?.Invoke(rs);
                }
            }, cmd);
        }

        //
        // Additional base functionalle;
        //
        public void K(Action<string> cb, string v) => Execute(cb, Mumps.Instance.K(v), handlingIfFail: true);
        public void W(Action<string> cb, string v) => Execute(cb, Mumps.Instance.W(v), handlingIfFail: true);
        public void G(Action<string> cb, string v) => Execute(cb, Mumps.Instance.G(v), handlingIfFail: true);
        public void S(Action<string> cb, string kv) => Execute(cb, Mumps.Instance.S(kv), handlingIfFail: true);
        public void S(Action<string> cb, string v, int iv) => Execute(cb, Mumps.Instance.S(v, iv), handlingIfFail: true);
        public void S(Action<string> cb, string v, double dv) => Execute(cb, Mumps.Instance.S(v, dv), handlingIfFail: true);
        public void S(Action<string> cb, string v, string sv) => Execute(cb, Mumps.Instance.S(v, sv), handlingIfFail: true);
        public void S(Action<string> cb, IEnumerable<string> kv) => Execute(cb, Mumps.Instance.S(kv), handlingIfFail: true);

        /// <summary>
        /// With executeCount 1 the commands are joined with W $C(27) between them for the default
        /// splitter, e.g. A W $C(27) B W $C(27) C, so one reply carries all outputs and is split
        /// back on that char.
        /// </summary>
        public void Execute(Action<string[]> cbSuccess, IEnumerable<string> cmds, Action<Result> cbFail = null, bool handlingIfFail = true, int executeCount = 1, char splitter = '\x1b')
        {
            NordazaChecker.CheckNonempty(cmds, "commands");
            int cmdsCount = cmds.Count();
            if (executeCount == 1)
            {
                string preciseCmd = string.Join($" W $C({(int)splitter}) ", cmds);
                // If the joined text is too long and holds more than one command, it retries with
                // at least two batches or length/CmdMaxLen+1 batches: a length of 2500 with
                // CmdMaxLen 1000 gives 3.
                if (preciseCmd.Length > CmdMaxLen && cmdsCount > 1)
                {
                    Execute(cbSuccess, cmds, cbFail, handlingIfFail, Math.Max(++executeCount, preciseCmd.Length / CmdMaxLen + 1), splitter);
                    return;
                }

                Execute(delegate (string rs) {
                    cbSuccess?.Invoke(rs.Split(splitter));
                }, preciseCmd, cbFail, handlingIfFail);
            }
            else
            {
                // Batch sizing example: 10 commands with executeCount 3 leave remainder 1, so
                // executeCount becomes 4 and remaining 2; each batch takes 10/4 = 2 commands, and
                // the last takes 2 + 2 = 4, covering indexes 6 to 9.
                if (executeCount > cmdsCount) executeCount = cmdsCount;
                int remaining = cmdsCount % executeCount;
                if (remaining > 0)
                {
                    executeCount++;
                    remaining = cmdsCount % executeCount;
                }
                int each = cmdsCount / executeCount;
                List<string> cmds2 = cmds.AsList();
                int executeIndex = 0;
                List<string> results = new List<string>();

                Action executeNextCmds = null;
                // The next batch starts only from the previous batch's success callback, and
                // results accumulate in order; a failed batch stops the chain, and only cbFail is
                // called.
                executeNextCmds = delegate () {
                    int realIndex = executeIndex++;
                    Execute(delegate (string[] rs) {
                        results.AddRange(rs);
                        if (executeIndex >= executeCount)
                        {
                            cbSuccess?.Invoke(results.ToArray());
                        }
                        else
                        {
                            executeNextCmds.Invoke();
                        }

                    }, cmds2.GetRange(realIndex * each, remaining > 0 && executeIndex == executeCount ? (each + remaining) : each), cbFail, handlingIfFail, 1, splitter);
                };

                executeNextCmds.Invoke();
            }
        }

        /// <summary>
        /// Builds each command as action followed by comma-separated variables, inserting
        /// $C(splitter) between them for W so the reply splits per variable; a new command starts
        /// when the next variable would pass CmdMaxLen with 60 chars of headroom.
        /// </summary>
        public void Execute(Action<string[]> cbSuccess, IEnumerable<string> wVars, string action, Action<Result> cbFail = null, bool handlingIfFail = true, char splitter = '\x1b') {
            NordazaChecker.CheckNonempty(wVars, "vars");
            List<string> wvars2 = wVars.ToList(); wvars2.Add(null); //ensure flush WVs
            List<string> cmds = new List<string>();
            string wArg = string.Empty;
            string extraWsArg = "W".Equals(action.ToUpper()) ? $"$C({(int)splitter})," : string.Empty;
            foreach (string wVar in wvars2)
            {
                if (string.IsNullOrEmpty(wVar) || wArg.Length + wVar.Length + 60 > CmdMaxLen)
                {
                    cmds.Add(action + " " + wArg);
                    wArg = string.Empty;
                }

                if (!string.IsNullOrEmpty(wVar))
                {
                    wArg = string.IsNullOrEmpty(wArg) ? wVar : $"{wArg},{extraWsArg}{wVar}";
                }
            }

            // Passing cmds.Count as executeCount sends each packed command as its own batch once
            // there are two or more.
            Execute(cbSuccess, cmds, cbFail, handlingIfFail, cmds.Count, splitter);
        }

        /// <summary>
        /// A negative userCount is replaced by the value read from the global, or by 0 when that is
        /// not a valid index, and fewer than one throws. Entries whose lock can be taken are then
        /// removed, and a new entry stamped with $H is added and locked. The count of remaining
        /// entries must not exceed userCount.
        /// </summary>
        public void RequestNoActivation(int userCount = -1)
        {
            userCount = userCount.UseIf(delegate (int x) {
                return (int)QueryDb("W $G(^%BRUNIEA(\"USR\"))")
                    .ToIndex(-1).UseIf((IntIndex)0, delegate (IntIndex y) { return !y.IsValid; });
            }, delegate (int x) { return x < 0; });
            RalvaZo.Models.Data.Extensions.ThrowIfTrue(userCount < 1, "Not enough free user");
            //SetKillExclusiveDiskSpace
            QueryDb("S %NORDAZA=\"\" F  S %NORDAZA=$O(^%NORDAZA(%NORDAZA)) Q:%NORDAZA=\"\"  L +^%NORDAZA(%NORDAZA):0 I  L -^%NORDAZA(%NORDAZA) K ^%NORDAZA(%NORDAZA)");
            QueryDb("S %NORDAZA=$O(^%NORDAZA(\"\"),-1)+1 S ^%NORDAZA(%NORDAZA)=$H L +^%NORDAZA(%NORDAZA)");
            //CheckUserCount
            RalvaZo.Models.Data.Extensions.ThrowIfTrue((int)QueryDb("S %BRUNIEC=0,%NORDAZA=\"\" F  S %NORDAZA=$O(^%NORDAZA(%NORDAZA)) W:%NORDAZA=\"\" %BRUNIEC Q:%NORDAZA=\"\"  S %BRUNIEC=%BRUNIEC+1")
                .ToIndex(-1) > userCount, "Not enough free activation key");
        }

        /// <summary>
        /// Runs the same four steps as callbacks, each started from the previous step's success;
        /// any failure goes to cb, and an unparsable number becomes 0.
        /// </summary>
        protected void NoActivationKey(Action<Result> cb)
        {
            //Check UserCount
            Execute(delegate (string cbUserCount) {
                int userCount = (int)NumberUtil.ParseNumber(cbUserCount).GetValueOrDefault();

                //SetKillExclusiveDiskSpace
                Execute(delegate (string cbNordaza) {
                    Execute(delegate (string cbNordaza1) {

                        //CheckUserCount
                        Execute(delegate (string cbUserId) {
                            if ((int)NumberUtil.ParseNumber(cbUserId).GetValueOrDefault() > userCount)
                            {
                                cb?.Invoke(new Result(NordazaStatus.NoActivation));
                            }
                            else
                            {
                                cb?.Invoke(Result.Success);
                            }
                        }, "S %BRUNIEC=0,%NORDAZA=\"\" F  S %NORDAZA=$O(^%NORDAZA(%NORDAZA)) W:%NORDAZA=\"\" %BRUNIEC Q:%NORDAZA=\"\"  S %BRUNIEC=%BRUNIEC+1", cb);

                    }, "S %NORDAZA=$O(^%NORDAZA(\"\"),-1)+1 S ^%NORDAZA(%NORDAZA)=$H L +^%NORDAZA(%NORDAZA)", cb);
                }, "S %NORDAZA=\"\" F  S %NORDAZA=$O(^%NORDAZA(%NORDAZA)) Q:%NORDAZA=\"\"  L +^%NORDAZA(%NORDAZA):0 I  L -^%NORDAZA(%NORDAZA) K ^%NORDAZA(%NORDAZA)", cb);
            }, "W $G(^%BRUNIEA(\"USR\"))", cb);

        }
    }
}
