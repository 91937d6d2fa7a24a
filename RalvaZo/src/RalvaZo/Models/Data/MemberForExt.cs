/*
 * Decides whether a member applies to a type: some MemberFor attribute must name that type or a
 * subtype, and no MemberNotFor attribute may.
 */
using RalvaZo.Models.Extensions;
using System;
using System.Linq;
using System.Reflection;

namespace RalvaZo.Models.Data
{
	public static class MemberForExt
	{
		public static bool IsFor(this MemberInfo mi, Type type)
		{
			return mi.GetMemberCustomAttributes<MemberFor>().Any(x => type.IsAssignableFrom(x.Type))
				&& mi.GetMemberCustomAttributes<MemberNotFor>().All(x => !type.IsAssignableFrom(x.Type));
		}
	}
}
