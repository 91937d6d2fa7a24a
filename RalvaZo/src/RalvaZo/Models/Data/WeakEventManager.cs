/*
 * Keeps one list of subscriptions per event name in a dictionary guarded by a lock.
 * AddEventHandler and RemoveEventHandler default the name to the calling member, so an event's add
 * and remove accessors can pass straight through. HandleEvent gathers the live handlers under the
 * lock, then invokes each one by reflection with sender and args.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace RalvaZo.Models.Data
{
	/// <summary>
	/// Event handlers by event name, holding their targets weakly so subscribers can be collected;
	/// handlers whose target is gone are dropped when the event is raised.
	/// </summary>
	public class WeakEventManager : ADisposable
	{
		private sealed class Subscription
		{
			public readonly WeakReference rTarget;
			public readonly MethodInfo rMethod;

			public Subscription(Delegate handler)
			{
				// Static handlers have no target, so they are stored with a null reference and
				// never expire.
				rTarget = handler.Target == null ? null : new WeakReference(handler.Target);
				rMethod = handler.Method;
			}

			public bool Is(Delegate handler) => rMethod == handler.Method && ReferenceEquals(rTarget?.Target, handler.Target);
		}

		private readonly Dictionary<string, List<Subscription>> rSubscriptions = new Dictionary<string, List<Subscription>>();

		public void AddEventHandler(Delegate handler, [CallerMemberName] string eventName = null)
		{
			if (handler == null) return;
			lock (rSubscriptions)
			{
				if (!rSubscriptions.TryGetValue(eventName, out var list)) rSubscriptions[eventName] = list = new List<Subscription>();
				list.Add(new Subscription(handler));
			}
		}

		public void RemoveEventHandler(Delegate handler, [CallerMemberName] string eventName = null)
		{
			if (handler == null) return;
			lock (rSubscriptions)
			{
				if (!rSubscriptions.TryGetValue(eventName, out var list)) return;
				// Only the first match is removed, so a handler added twice needs two removals.
				var index = list.FindIndex(x => x.Is(handler));
				if (index > -1) list.RemoveAt(index);
			}
		}

		public void HandleEvent(object sender, object args, string eventName)
		{
			var calls = new List<(object Target, MethodInfo Method)>();
			lock (rSubscriptions)
			{
				if (!rSubscriptions.TryGetValue(eventName, out var list)) return;
				foreach (var sub in list.ToArray())
				{
					var target = sub.rTarget?.Target;
					// A non-null weak reference whose target is gone marks a collected subscriber.
					// The loop runs over a copy, so removing from the list here is allowed.
					if (sub.rTarget != null && target == null) list.Remove(sub);
					else calls.Add((target, sub.rMethod));
				}
			}
			// Handlers run outside the lock, so they may subscribe or unsubscribe.
			foreach (var call in calls) call.Method.Invoke(call.Target, new[] { sender, args });
		}

		protected override void OnDisposing(bool isDisposingManagedResources)
		{
			lock (rSubscriptions) rSubscriptions.Clear();
		}
	}
}
