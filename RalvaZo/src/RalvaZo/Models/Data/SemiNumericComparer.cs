/*
 * Orders strings that parse as integers numerically and ahead of all other strings. The others
 * compare case-insensitively in the invariant culture, so "2" < "10" < "a".
 */
using System;
using System.Collections.Generic;

namespace RalvaZo.Models.Data
{
	public sealed class SemiNumericComparer : IComparer<string>
	{
		public int Compare(string s1, string s2)
		{
			if (Int32.TryParse(s1, out int i1))
			{
				if (Int32.TryParse(s2, out int i2))
				{
					if (i1 == i2)
					{
						return 0;
					}
					return i1 <= i2 ? -1 : 1;
				}
				return -1;
			}
			return Int32.TryParse(s2, out int _x2)
				? 1
				: String.Compare(s1, s2, ignoreCase: true, culture: System.Globalization.CultureInfo.InvariantCulture);
		}
	}
}
