/*
 * Repeats an action on a background task for as long as a condition holds and the object is not
 * disposed, allowing at most one loop at a time through a flag guarded by a private lock.
 */
using System;
using System.Threading.Tasks;

namespace RalvaZo.Models.Data
{
	public sealed class LoopTask : ADisposable
	{
		readonly Func<bool> canRun;
		readonly Action run;
		bool isRunning;
		public LoopTask(Func<bool> canRun, Action run) {
		this.canRun = canRun;
		this.run = run;
		}
		protected override void OnDisposing(bool isDisposingManagedResources) { }
		private readonly object Locker = new object();
		public void Run() {
		lock (Locker) {
		if (IsDisposed) throw new ObjectDisposedException("LoopTask");
		if (isRunning) return;
		// The task's first lock waits until Run releases the lock, so isRunning is set to true
		// before the loop can clear it.
		_ = Task.Run(() => {
		try {
		while (true) {
		lock (Locker) {
		if (IsDisposed) {
		isRunning = false;
		break;
		}
		}
		// The condition and the action run outside the lock, so Run and Dispose do not wait for
		// them.
		bool end = !canRun.Invoke();
		lock (Locker) {
		if (end) {
		isRunning = false;
		break;
		}
		}
		run.Invoke();
		}
		}
		finally {
		lock (Locker) { isRunning = false; }
		}
		});
		isRunning = true;
		}
		}
	}
}
