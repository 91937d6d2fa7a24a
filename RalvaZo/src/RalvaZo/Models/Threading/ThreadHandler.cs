/*
 * Runs delegates one at a time, in queue order, on one background thread started by the
 * constructor. Run enqueues under a lock on the queue and sets rReseter to wake the worker, and
 * the worker dequeues under the same lock, runs the task and waits on rReseter again. Abort ends
 * the loop, drops pending tasks and aborts the thread. Wait blocks on Await, which is set when the
 * loop ends or on Abort.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using RalvaZo.Models.Data;

namespace RalvaZo.Models.Threading
{
    public sealed class ThreadHandler : ADisposable
    {
        private class ThreadTask
        {
            private readonly Delegate rTask;
            private readonly object[] rParameters;

            public ThreadTask(Delegate task, object[] parameters)
            {
                this.rTask = task;
                this.rParameters = parameters;
            }

            public void Invoke()
            {
                this.rTask?.DynamicInvoke(this.rParameters);
            }
        }

        private readonly Thread rThread;
        private readonly Queue<ThreadTask> rTasks;
        private readonly ManualResetEvent rReseter;
        private readonly ManualResetEvent Await;
        private bool IsRunning = true;

        public ThreadHandler()
        {
            this.rThread = new Thread(new ThreadStart(this.Task));
            this.rTasks = new Queue<ThreadTask>();
            this.rReseter = new ManualResetEvent(false);
            this.Await= new ManualResetEvent(false);
            this.rThread.IsBackground = true;
            this.rThread.Start();
        }

        private void Task()
        {
            while (this.IsRunning)
            {
                ThreadTask task;
                lock (this.rTasks)
                    if (this.rTasks.Count > 0) task = this.rTasks.Dequeue();
                    else
                    {
                        task = null;
                        // The reset happens under the queue lock, so a Run that enqueues
                        // afterwards also sets the event after it, and the worker cannot sleep
                        // past a queued task. While tasks remain, the event stays set and WaitOne
                        // returns at once.
                        this.rReseter.Reset();
                    }
                // Ex.Try keeps an exception from one task from ending the loop.
                if (task != null) Ex.Try(task.Invoke);
                this.rReseter.WaitOne();
            }
            Await.Set();
        }

        public void Run(Delegate task, params object[] parameters)
        {
            // A call made from the worker thread itself runs the task inline and synchronously,
            // ahead of any tasks still queued.
            if (Thread.CurrentThread.ManagedThreadId == this.rThread.ManagedThreadId) task?.DynamicInvoke(parameters);
            else lock (this.rTasks)
                    if (IsRunning)
                    {
                        this.rTasks.Enqueue(new ThreadTask(task, parameters));
                        this.rReseter.Set();
                    }
                    else throw new InvalidOperationException("Can not run task because thread is already stopped.");
        }

        public void Run(Action task)
        {
            this.Run(task as Delegate);
        }

        public void Wait(int milliseconds = -1)
        {
            // The default of -1 waits without a time limit.
            this.Await.WaitOne(milliseconds);
        }

        public void Abort()
        {
            lock (this.rTasks)
            {
                this.IsRunning = false;
                this.rTasks.Clear();
                this.rReseter.Set();
                this.Await.Set();
                this.rThread.Abort();
            }
        }

        protected override void OnDisposing(bool disposingManagedResources)
        {
            Ex.Try(this.Abort);
            this.rReseter.Dispose();
            this.Await.Dispose();
        }
    }
}
