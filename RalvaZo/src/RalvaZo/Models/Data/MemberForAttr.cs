/*
 * Declares two attributes that tag a field or property with a type, one naming a type the member
 * is for and one naming a type it is not for; both can repeat and are not inherited.
 */
using System;

namespace RalvaZo.Models.Data
{
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = true, Inherited = false)]
	public sealed class MemberFor : Attribute
	{
		public Type Type { get; }
		public MemberFor(Type type) { this.Type = type; }
	}
}
namespace RalvaZo.Models.Data
{
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = true, Inherited = false)]
	public sealed class MemberNotFor : Attribute
	{
		public Type Type { get; }
		public MemberNotFor(Type type) { this.Type = type; }
	}
}
