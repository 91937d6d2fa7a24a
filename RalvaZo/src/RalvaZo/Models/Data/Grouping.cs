/*
 * Pairs a key with a sequence as an IGrouping; enumerating it simply enumerates the given
 * sequence.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace RalvaZo.Models.Data
{
	public class Grouping<TKey, TElement> : IGrouping<TKey, TElement>
	{
		private readonly IEnumerable<TElement> rElements;

		public TKey Key { get; }

		public Grouping(TKey key, IEnumerable<TElement> elements)
		{
			Key = key;
			// A null sequence becomes an empty group.
			rElements = elements ?? Enumerable.Empty<TElement>();
		}

		public IEnumerator<TElement> GetEnumerator() => rElements.GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}
}
