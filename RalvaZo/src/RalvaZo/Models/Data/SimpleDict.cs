using System;
using System.Collections.Generic;
using System.Linq;

namespace RalvaZo.Models.Data
{
	/// <summary>
	/// Objects by key; with disposeValues set, disposing the dictionary disposes its values.
	/// </summary>
	public class SimpleDict<T> : ADisposable
	{
		private readonly Dictionary<T, object> rItems = new Dictionary<T, object>();
		private readonly bool rDisposeValues;

		public SimpleDict(bool disposeValues) => rDisposeValues = disposeValues;

		/// <summary>
		/// A missing key gives null.
		/// </summary>
		public object this[T key]
		{
			get { lock (rItems) return rItems.TryGetValue(key, out var value) ? value : null; }
			set { lock (rItems) rItems[key] = value; }
		}

		protected override void OnDisposing(bool isDisposingManagedResources)
		{
			object[] values;
			lock (rItems)
			{
				values = rItems.Values.ToArray();
				rItems.Clear();
			}
			if (rDisposeValues) foreach (var value in values.OfType<IDisposable>()) value.Dispose();
		}
	}
}
