/*
 * Runs an action on a thread-pool task, optionally after a delay that each new Run call pushes
 * back, so a burst of calls collapses into one execution. Run works under Locker: it resets the
 * deadline and starts waitAndRun only when no wait is pending. waitAndRun sleeps until the
 * deadline stops moving, clears isWaiting, then invokes the action while RunningRef counts it as
 * running. An action that returns true schedules itself again. After disposal, pending waits end
 * without running and later Run calls throw.
 */
using System;
using System.Threading.Tasks;

namespace RalvaZo.Models.Data
{
    /// <summary>
    /// Run the task after delay
    /// 延时执行动作，可取消
    /// </summary>
    public sealed class DelayTask : ADisposable
    {
        private readonly object Locker = new object();
        private readonly Func<bool> run;
        private readonly CountReference RunningRef = new CountReference();
        /// <summary>
        /// A value of -1 means no delay, and it stays -1 when delayMs is zero or negative;
        /// otherwise it holds ticks, at 10,000 per millisecond.
        /// </summary>
        private readonly long DelayTicks = -1;
        private bool isWaiting;
        /// <summary>
        /// The absolute deadline in DateTime.Now ticks, read and written only under Locker.
        /// </summary>
        private long runTicks;

        /// <summary>
        /// 是否正在等待运行状态
        /// </summary>
        public bool IsWaiting => isWaiting;

        /// <summary>
        /// 是否正在运行状态
        /// </summary>
        private bool isRunning => RunningRef.RefCount > 0;

        /// <summary>
        /// 是否正在等待或者运行状态(不是运行结束后通常才是准备好下一次运行状态)
        /// </summary>
        public bool IsWaitingOrRunning => !IsDisposed && (isWaiting || isRunning);

        /// <summary>
        /// 运行一个不等待任何时间的动作
        /// </summary>
        /// <param name="run">运行动作， 如果返回true, 将再次等待新动作</param>
        public DelayTask(Func<bool> run)
        {
            this.run = run;
        }

        /// <summary>
        /// 运行一个不等待任何时间的动作
        /// </summary>
        /// <param name="run">运行动作</param>
        public DelayTask(Action run)
            : this(() => { run(); return false; })
        {
        }


        /// <summary>
        /// 运行一个延迟一段时间的动作
        /// </summary>
        /// <param name="run">运行动作， 如果返回true, 将再次等待新动作</param>
        /// <param name="delayMs">延迟时间（ms毫秒为单位)</param>
        public DelayTask(Func<bool> run, int delayMs)
            : this(run)
        {
            if (delayMs > 0)
                this.DelayTicks = new TimeSpan(0, 0, 0, 0, delayMs).Ticks;
        }

        /// <summary>
        /// 运行一个延迟一段时间的动作
        /// </summary>
        public DelayTask(Action run, int delayMs)
            : this(() => { run(); return false; }, delayMs)
        { }
        /// <summary>
        /// 添加运行任务，异步运行
        /// </summary>
        public void Run()
        {
            lock (Locker)
            {
                if (IsDisposed) throw new ObjectDisposedException(nameof(DelayTask));


                // Each call moves the deadline even while a wait is pending: with a 500 ms delay,
                // calls at 0 and 300 ms give a single run near 800 ms.
                if (DelayTicks > 0) runTicks = DateTime.Now.Ticks + DelayTicks;
                if (isWaiting)
                    return;

                Task.Run(waitAndRun);

                isWaiting = true;
            }
        }


        private void waitAndRun()
        {
            if (IsDisposed)
            {
                return;
            }

            if (DelayTicks > 0)
            {
                long t;
                while (!IsDisposed)
                {
                    lock (Locker)
                    {
                        // The remaining time is recomputed on every pass because Run may have
                        // pushed runTicks later during the last sleep.
                        if ((t = runTicks - DateTime.Now.Ticks) < 1)
                        {
                            // isWaiting is cleared before run executes, so a Run call made during
                            // execution starts a new wait instead of being ignored.
                            isWaiting = false;
                            break;
                        }
                    }

                    var sp = new TimeSpan(t);
                    // Less than 1 ms remaining truncates to 0, so the loop rechecks at once
                    // without sleeping.
                    int delayMs = (int)sp.TotalMilliseconds;
                    //for on slower machine
                    if (delayMs > 0)
                        System.Threading.Thread.Sleep(delayMs);
                }
            }
            else
                lock (Locker)
                    isWaiting = false;

            if (IsDisposed)
            {
                return;
            }

            bool isExecTodo = false;
            RunningRef.Increment();
            try
            {
                isExecTodo = run();
            }
            finally
            {
                RunningRef.Decrement();
            }

            // Rescheduling goes through Run, so the repeat waits a full delay again.
            if (isExecTodo && !IsDisposed)
                Run();

        }



        /// <summary>
        /// A waitAndRun that is still sleeping notices IsDisposed after its current sleep and
        /// returns without calling run.
        /// </summary>
        protected override void OnDisposing(bool isDisposingManagedResources)
        {
            isWaiting = false;
        }
    }
}
