/*
 * Abstract base for a database connection whose subclasses supply the raw query and socket upload,
 * while this class serializes every call on DbLocker. A reference count of queries in progress
 * drives the public IsQuerying value through its Changed event. Batch queries join several
 * commands into one request and split the reply on a separator character, halving the batch
 * recursively whenever the joined text would exceed CmdMaxLen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RalvaZo.Models.Data;
using RalvaZo.Models.Platform;

namespace RalvaZo.Models.DbUsage
{
    public abstract class BaseDbUsage : ADisposable
    {
        /// <summary>
        /// Length limit used by the batch overload to decide when to split a batch.
        /// </summary>
        public abstract int CmdMaxLen { get; }

        public readonly EventValue<bool> IsQuerying;
        private readonly Action<bool> IsQueryingSetter;

        protected readonly object DbLocker = new object();

        // Can be accessed from multithreads, so must use property to read it.
        private readonly SharedEventValue<long> QueryingDbRefCount;

        public BaseDbUsage()
        {
            IsQuerying = new EventValue<bool>(false, ref IsQueryingSetter);
            QueryingDbRefCount = new SharedEventValue<long>(default);
            // IsQuerying becomes true while at least one query is in progress and false once the
            // count returns to zero.
            QueryingDbRefCount.Changed += () => IsQueryingSetter(0L < QueryingDbRefCount.Value);
        }

        protected abstract string ProtectedQueryDb(string cmd);
        public string QueryDb(string cmd)
        {
            lock (DbLocker)
            {
                // The count is raised before the call and lowered in finally, so it returns to its
                // previous value even when ProtectedQueryDb throws.
                QueryingDbRefCount.Value++;
                try
                {
                    return ProtectedQueryDb(cmd);
                }
                finally
                {
                    QueryingDbRefCount.Value--;
                }
            }
        }

        protected abstract string ProtectedSocketUpload(string cmd);
        public string SocketUpload(string data)
        {
            lock (DbLocker)
            {
                try
                {
                    return ProtectedSocketUpload(data);
                }
                catch (Exception)
                {
                    // Any exception from the upload is swallowed, so callers cannot tell a failure
                    // apart from an empty reply.
                    return string.Empty;
                }
            }
        }

        public string DoIfDefined(string func) => QueryDb($@"I """"'=$T({func}) D {func} ");

        protected IEnumerable<string> QueryDb(IEnumerable<string> cmds, char splitter, Func<string, string> queryDbHandler)
        {
            if (!cmds.IsNullOrEmpty())
            {
                var cmdsc = cmds as ICollection<string> ?? cmds.ToArray();

                // The joined text embeds the splitter's character code, and the reply is later
                // split on that same character.
                var cat = $" W $C({(int)splitter}) ";
                // Example: CmdMaxLen 100, three 40-character commands and splitter '\b' give a
                // 9-character cat; 120 + 27 = 147 exceeds 100, so the batch becomes one command
                // plus a pair that fits (98).
                if (cmdsc.Count > 1 && CmdMaxLen < cmdsc.Select(x => x.Length).Sum() + cat.Length * cmdsc.Count)
                {
                    var half = cmdsc.Count / 2;
                    // The lock and the raised count stay held across every yield until enumeration
                    // ends; the nested calls take the same lock again on the same thread.
                    lock (DbLocker)
                    {
                        QueryingDbRefCount.Value++;
                        try
                        {
                            foreach (var x in QueryDb(cmdsc.Take(half), splitter, queryDbHandler))
                                yield return x;

                            foreach (var x in QueryDb(cmdsc.Skip(half), splitter, queryDbHandler))
                                yield return x;
                        }
                        finally
                        {
                            QueryingDbRefCount.Value--;
                        }
                    }
                    yield break;
                }

                // A null handler falls back to the single-command QueryDb, which locks and counts
                // again.
                if (queryDbHandler == null)
                    queryDbHandler = QueryDb;
                var ret = queryDbHandler(string.Join(cat, cmdsc)).Split(splitter);
                for (var i = 0; i < ret.Length; i++)
                    yield return ret[i];
            }
        }

        /// <summary>
        /// ToArray runs the whole enumeration, so the lock is released before this returns.
        /// </summary>
        public string[] QueryDb(IEnumerable<string> cmds, char splitter = '\b') => QueryDb(cmds, splitter, null).ToArray();

        public string TryQueryDb(string cmd, Action<Exception> exHandler = null)
            => Ex.Try(() => QueryDb(cmd), string.Empty, exHandler);

        public string MsgBoxTryQueryDb(string cmd) => TryQueryDb(cmd, AApp.Current.MsgBox);

        public string Pop(string v) => QueryDb($"W $G({v}) K {v}");
        public string[] Pop(IEnumerable<string> vs)
        {
            vs.ThrowIfNullOrEmpty("Vars");
            // Each value is followed by character 127 in one combined command, and the reply is
            // split on that character.
            return QueryDb(string.Join(" ", vs.Select(x => $@"W $G({x}),$C(127) K {x}"))).TrimSplit('\x7F', true, false);
        }

        protected override void OnDisposing(bool isDisposingManagedResources)
        {
            QueryingDbRefCount.Dispose();
            IsQuerying.Dispose();
        }
    }
}
