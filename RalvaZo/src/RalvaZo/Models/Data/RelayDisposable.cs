/*
 * Obsolete disposable that runs the supplied action in OnDisposing, whatever the disposing flag
 * says; a null action does nothing.
 */
using RalvaZo.Models.Extensions;
using RalvaZo.Models.Platform;
using System;

namespace RalvaZo.Models.Data
{
	[Obsolete("deprecated, not good")]
	public class RelayDisposable : ADisposable
	{
		private readonly Action rDisposingHandler;

		public RelayDisposable(Action disposingHandler)
		{
			rDisposingHandler = disposingHandler;
		}

		protected override void OnDisposing(bool isDisposingManagedResources)
		{
			rDisposingHandler?.Invoke();
		}
	}
}
