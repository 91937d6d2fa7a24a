/*
 * Runs one action at each listed time of day, using a single one-shot timer armed for the next due
 * time. Alarm times are offsets added to a base date taken at construction. They are turned into
 * absolute ticks, moved forward past the present, sorted, and walked in order as the timer fires.
 * Any change to Alarms rebuilds the schedule from the current time. Each firing either advances to
 * the next entry that is already due or rebuilds the schedule.
 */
using RalvaZo.Models.Data;
using RalvaZo.Models.Utils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Timers;

namespace RalvaZo.Models.Utils
{
    /// <summary>
    /// 매일 정해진 시간마다 하나씩 있는 알림
    /// </summary>
    public class AlarmClock : ADisposable
    {
        readonly Action Action;
        public ObservableCollection<TimeSpan> Alarms { get; } = new ObservableCollection<TimeSpan>();
        readonly Timer Timer = new Timer();

        /// <summary>
        /// Base for all alarm offsets, computed once at construction by GetDateTime0, so it does
        /// not move while the clock runs.
        /// </summary>
        private readonly DateTime DtAc0 = Data.Extensions.GetDateTime0(DateTime.Now);
        /// <summary>
        /// Sorted absolute alarm times and the entry the timer is armed for; only SetTimer changes
        /// them, under the lock on Timer.
        /// </summary>
        long[] AlarmTicks;
        IntIndex AlarmTicksIndex = IntIndex.Invalid;

        public AlarmClock(Action action)
        {
            this.Action = action;
            Timer.AutoReset = false;
            Timer.Elapsed += Timer_Elapsed;
            Alarms.CollectionChanged += Alarms_CollectionChanged;
        }
        /// <summary>
        /// Lazy sequence; each offset is advanced from DtAc0 until it is not before dtNowTicks.
        /// Example: offset 08:00 with the present two days after DtAc0 at 10:00 steps one day at a
        /// time to day 3 at 08:00.
        /// </summary>
        IEnumerable<long> GetAlarmTicks(IEnumerable<TimeSpan> alarms, long dtNowTicks)
        {
            return alarms.Select(x =>
            {
                long dtTicks = DtAc0.Ticks + x.Ticks;
                int? nTryCount = null;
                while (dtTicks < dtNowTicks)
                {
                    if (!nTryCount.HasValue)
                    {
                        // The step is the whole days in the offset plus one, so offsets under a
                        // day advance one day per loop.
                        nTryCount = (int)(x.Ticks / TimeSpan.TicksPerDay) + 1;
                    }
                    dtTicks += nTryCount.Value * TimeSpan.TicksPerDay;
                }
                return dtTicks;
            });
        }
        void SetTimer(bool isTimerElapsed)
        {
            // Elapsed runs on a pool thread while Alarms changes come from the caller's thread, so
            // scheduling is serialized here.
            lock (Timer)
            {
                Timer.Stop();
                // With no alarms the timer stays stopped and the schedule is cleared.
                if (0 >= Alarms.Count)
                {
                    AlarmTicks = null;
                    AlarmTicksIndex = (IntIndex)(-1);
                    return;
                }
                var dtNow = DateTime.Now;
                long[] alarmTicks = null;
                if (isTimerElapsed)
                {
                    // Looks at the entry after the one just fired and reuses it only if it exists
                    // and is already due. Without this, the rebuild below would move alarms that
                    // fell due during the action to a later day.
                    var alarmTicksIndex = AlarmTicks.Skip((int)AlarmTicksIndex + 1).Cast<long?>().FirstOrDefault();
                    if ((alarmTicksIndex != null) && (alarmTicksIndex < dtNow.Ticks))
                    {
                        alarmTicks = AlarmTicks;
                        AlarmTicksIndex = (IntIndex)((int)AlarmTicksIndex + 1);
                    }
                }
                // Otherwise every alarm is recomputed from now and the earliest one is taken.
                if (alarmTicks == null)
                {
                    alarmTicks = GetAlarmTicks(Alarms, dtNow.Ticks).OrderBy(x => x).ToArray();
                    AlarmTicks = alarmTicks;
                    AlarmTicksIndex = (IntIndex)0;
                }
                // Waits until the chosen time, but at least 1 ms, so an overdue entry fires almost
                // at once.
                Timer.Interval = Math.Max(1.0, new TimeSpan(AlarmTicks[(int)AlarmTicksIndex] - dtNow.Ticks).TotalMilliseconds);
                Timer.Start();
            }
        }
        void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // AutoReset is false, so each firing is one-shot and the timer is rearmed only here.
            // The disposal checks around the action stop rearming once the clock is disposed,
            // including when the action itself disposed it.
            if (IsDisposed)
            {
                return;
            }
            (Action)?.Invoke();
            if (IsDisposed)
            {
                return;
            }
            SetTimer(true);
        }
        void Alarms_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            SetTimer(false);
        }
        protected override void OnDisposing(bool isDisposingManagedResources)
        {
            // Clear runs while the CollectionChanged handler is still attached, so SetTimer stops
            // the timer and drops the schedule before the timer is released.
            Alarms.Clear();
            Timer.Stop();
            Timer.Elapsed -= Timer_Elapsed;
            Timer.Close();
            Timer.Dispose();
            Alarms.CollectionChanged -= Alarms_CollectionChanged;
        }
    }
}
