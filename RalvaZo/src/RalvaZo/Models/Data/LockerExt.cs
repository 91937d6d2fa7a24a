/*
 * Runs an action while holding the monitor of a Locker instance, retrying in timed attempts so
 * that a cancellation token can stop the wait.
 */
using System;
using System.Dynamic;
using System.Threading;
using System.Timers;

namespace RalvaZo.Models.Data
{
    public static class LockerExt
    {
        public static void Lock(this Locker locker, Action action, CancellationToken? ct = null, int millisecondsTimeout = 100)
        {
            // Each failed TryEnter waits up to millisecondsTimeout before cancellation is checked
            // again, so a cancellation is noticed within about one timeout; with a null token the
            // loop waits without limit.
            do { ct?.ThrowIfCancellationRequested(); } while (!Monitor.TryEnter(locker, millisecondsTimeout));
            try { action(); }
            finally { Monitor.Exit(locker); }
        }
    }
}
