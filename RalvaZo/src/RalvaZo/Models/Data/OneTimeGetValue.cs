/*
 * Runs the supplied getter only on the first read of Value and caches the result, even when it is
 * null or default.
 */
using System;

namespace RalvaZo.Models.Data
{
	public class OneTimeGetValue<TValue>
	{
		private readonly Func<TValue> ValueGetter;
		bool isSet;
		TValue value;
		public TValue Value
		{
			get
			{
				if (isSet) return this.value;
				value = ValueGetter();
				isSet = true;
				return this.value;
			}
		}

		public OneTimeGetValue(Func<TValue> valueGetter)
		{
			this.ValueGetter = valueGetter;
		}
	}
}
