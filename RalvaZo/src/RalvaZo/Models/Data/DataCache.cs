/*
 * Caches one value per key, loading a missing value through the supplied getter on its first Get.
 * With a positive delay, each loaded key gets a deadline in TicksDict, and a LoopTask built from
 * CanRemove and Remove evicts entries whose deadline has passed. Dict and TicksDict are shared
 * between Get and that task, so all access to them happens under lock (this). Clear, which
 * disposal also calls, drops the task and every entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RalvaZo.Models.Data
{
    public sealed class DataCache<TKey, TValue> : ADisposable
    {
        private readonly Dictionary<TKey, TValue> Dict = new Dictionary<TKey, TValue>();

        private readonly Func<TKey, TValue> ValueGetter;
        /// <summary>
        /// -1 means entries never expire; only a positive delay passed to the second constructor
        /// replaces it.
        /// </summary>
        private readonly long AutoRemoveDelayTicks = -1;
        private Dictionary<TKey, long> TicksDict;

        private LoopTask AutoRemoveTask;

        public DataCache(Func<TKey, TValue> valueGetter)
        {
            ValueGetter = valueGetter;
        }

        public DataCache(Func<TKey, TValue> valueGetter, int autoRemoveDelayMs) : this(valueGetter)
        {
            if (0 < autoRemoveDelayMs)
            {
                // Converted to 100 ns ticks, e.g. 1500 ms gives 15,000,000 ticks.
                AutoRemoveDelayTicks = new TimeSpan(0, 0, 0, 0, autoRemoveDelayMs).Ticks;
            }
        }

        private void AutoRemove(TKey key)
        {
            if (0 < AutoRemoveDelayTicks)
            {
                if (TicksDict == null)
                {
                    TicksDict = new Dictionary<TKey, long>();
                    AutoRemoveTask = new LoopTask(CanRemove, Remove);
                }
                // The deadline is set only when a value is loaded, since Get returns early on a
                // hit, so an entry expires a fixed delay after loading however often it is read.
                TicksDict[key] = DateTime.Now.Ticks + AutoRemoveDelayTicks;
                AutoRemoveTask.Run();
            }
        }

        private bool CanRemove()
        {
            lock (this)
            {
                return 0 < TicksDict.Count;
            }
        }

        private void Remove()
        {
            long minTicks = 0;
            lock (this)
            {
                minTicks = TicksDict.Select(x => x.Value).Min();
            }
            // Sleeps until the earliest deadline outside the lock, so Get calls are not blocked
            // while waiting.
            var time = minTicks - DateTime.Now.Ticks;
            if (0 < time)
            {
                var ms = (int)new TimeSpan(time).TotalMilliseconds;
                if (0 < ms) System.Threading.Thread.Sleep(ms);
            }
            var nowTicks = DateTime.Now.Ticks;
            lock (this)
            {
                // Clear may have run during the sleep and set TicksDict to null.
                if (TicksDict == null) return;
                // Keys are copied with ToArray first because both dictionaries change inside the
                // loop.
                foreach (var key in TicksDict.Where(x => x.Value < nowTicks).Select(x => x.Key).ToArray())
                {
                    Dict.Remove(key);
                    TicksDict.Remove(key);
                }
            }
        }

        public TValue Get(TKey key)
        {
            lock (this)
            {
                if (Dict.ContainsKey(key)) return Dict[key];
                // The getter runs inside the lock, so concurrent Gets for any key wait until it
                // returns.
                var value = ValueGetter(key);
                Dict[key] = value;
                AutoRemove(key);
                return value;
            }
        }

        /// <summary>
        /// Returns a snapshot of the values taken under the lock, so later changes do not affect
        /// a caller reading it.
        /// </summary>
        public System.Collections.Generic.ICollection<TValue> Values
        {
            get
            {
                lock (this)
                {
                    return Dict.Values.ToArray();
                }
            }
        }

        public void Clear()
        {
            lock (this)
            {
                AutoRemoveTask?.Dispose();
                AutoRemoveTask = null;
                TicksDict?.Clear();
                TicksDict = null;
                Dict.Clear();
            }
        }

        protected override void OnDisposing(bool isDisposingManagedResources)
        {
            Clear();
        }
    }
}
