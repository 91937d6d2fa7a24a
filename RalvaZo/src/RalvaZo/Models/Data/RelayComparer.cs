/*
 * IComparer adapter that passes both arguments straight to the supplied comparison delegate.
 */
using System;
using System.Collections.Generic;

namespace RalvaZo.Models.Data
{
	public sealed class RelayComparer<T> : IComparer<T>
	{
		private readonly Func<T, T, int> rComparer;

		public RelayComparer(Func<T, T, int> comparer) => rComparer = comparer;

		public int Compare(T x, T y)
		{
			return rComparer(x, y);
		}
	}
}
