/*
 * One-shot timer: Feed restarts the countdown at Interval plus an optional extra, Cancel stops it,
 * and ElapsedHandler subscribes directly to the timer's Elapsed event. With AutoReset false the
 * timer disables itself when it elapses, so IsFired is true from Feed until the timer elapses or
 * is cancelled.
 */
using System.Timers;

namespace RalvaZo.Models.Timers
{
    public class WatchDog
    {
        private readonly double Interval;
        private readonly Timer Timer;

        public WatchDog(double interval)
        {
            Interval = interval;
            Timer = new Timer();
            Timer.AutoReset = false;
            SetEnable(false);
        }

        public bool IsFired { get { return Timer.Enabled; } }

        private void SetEnable(bool enable, double extraInterval = 0)
        {
            Timer.Enabled = enable;
            if (Timer.Enabled)
            {
                // Stopping before setting Interval restarts the countdown from full, so an
                // Interval of 1000 with Feed(500) fires 1500 ms after the last Feed.
                Timer.Stop();
                Timer.Interval = Interval + extraInterval;
                Timer.Start();
            }
            else
            {
                Timer.Stop();
            }
        }

        public void Cancel()
        {
            SetEnable(false);
        }

        public void Feed(double extraInterval = 0)
        {
            SetEnable(true, extraInterval);
        }

        public event ElapsedEventHandler ElapsedHandler
        {
            add { Timer.Elapsed += value; }
            remove { Timer.Elapsed -= value; }
        }
    }
}
