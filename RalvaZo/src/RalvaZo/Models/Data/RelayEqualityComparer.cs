/*
 * Equality comes from the delegate but hashing comes from each object's own GetHashCode, so items
 * the delegate calls equal must also hash alike.
 */
using System;
using System.Collections.Generic;

namespace RalvaZo.Models.Data
{
	public class RelayEqualityComparer<T> : IEqualityComparer<T>
	{
		private readonly Func<T, T, bool> rComparer;

		public RelayEqualityComparer(Func<T, T, bool> comparer) => rComparer = comparer;

		public bool Equals(T x, T y)
		{
			return rComparer(x, y);
		}

		public int GetHashCode(T obj)
		{
			return obj.GetHashCode();
		}
	}
}
