/*
 * Stop disposes the object, which runs the supplied stop action.
 */
using System;

namespace RalvaZo.Models.Data
{
	public class RelayStoppable : RelayDisposable
	{
		public RelayStoppable(Action stopAction) : base(stopAction)
		{
		}

		public void Stop() => this.Dispose();
	}
}
