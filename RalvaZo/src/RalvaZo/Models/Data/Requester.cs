using RalvaZo.Models.Platform;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RalvaZo.Models.Data
{
	//a man in the middle that forwards requests
	//  a use case: some handlers want to exit immidiately without the other handlers reacting, 
	//and the requester tructure make the integration logical, there's no coupling between specific reaction 
	//and its source, and thus a boss class is no needed for this MITM job.
	public sealed class Requester : ADisposable
	{
		/// <summary>
		/// Handlers are kept in subscription order, and adding one twice makes it vote twice.
		/// </summary>
		private readonly List<Func<bool>> rRequestHandlers = new List<Func<bool>>();

		public event Func<bool> Requested
		{
			add
			{
				// A plain list is used so votes can be run in order and stop at the first refusal.
				rRequestHandlers.Add(value);
			}

			remove
			{
				rRequestHandlers.Remove(value);
			}
		}

		public event Action RequestPassed;

		private bool SendRequest(IEnumerable<Func<bool>> requests)
		{
			// All stops at the first handler returning false, so later handlers are never asked.
			if (requests.All(x => x()))
			{
				// Raised only when every handler agrees; with no handlers the request always
				// passes.
				RequestPassed?.Invoke();
				return true;
			}
			return false;
		}

		/// <summary>
		/// send request in the order of request subscription.
		/// every request handler has a chance to reject the upcoming request, and vote is the chance.
		/// </summary>
		/// <returns></returns>
		public bool SendRequest() => SendRequest(rRequestHandlers);

		/// <summary>
		/// send request in a reverse order of request subscription & returns true if all handlers pass the their votes.
		/// use this method for the case that some handler must block the upcoming requests.
		/// </summary>
		[Obsolete("deprecated, no longer needed")]
		public bool SendRequestReversely() => SendRequest(rRequestHandlers.AsEnumerable().Reverse());

		/// <summary>
		/// try to send request, like SendRequest.
		/// </summary>
		/// <returns></returns>
		public bool TrySendRequest() => Ex.Try(() => SendRequest(), false, AApp.Current.MsgBox);

		/// <summary>
		/// try to send request reversely, like SendRequestReversely.
		/// </summary>
		/// <returns></returns>
		[Obsolete("deprecated, no longer needed")]
		public bool TrySendRequestReversely() => Ex.Try(() => SendRequestReversely(), false, AApp.Current.MsgBox);

		protected override void OnDisposing(bool isDisposingManagedResources)
		{
			// Dropping the handlers and listeners releases references the subscribers would keep
			// alive.
			rRequestHandlers.Clear();
			RequestPassed = null;
		}
	}
}
