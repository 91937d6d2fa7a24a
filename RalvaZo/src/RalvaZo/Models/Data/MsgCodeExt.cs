/*
 * Turns message codes into text and exceptions. GetMessage takes the code's text from LangForExt
 * and fills its {n} placeholders. TryGetException builds the exception type named by the first
 * MemberFor attribute on the code's enum field. Every Throw and ThrowIf helper goes through
 * TryGetException, so that attribute decides what callers catch.
 */
using RalvaZo.Models.Extensions;
using RalvaZo.Models.Platform;
using System;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

namespace RalvaZo.Models.Data
{
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true, Inherited = false)]
	public sealed class MsgCodeAttribute : Attribute
	{
		public MsgCode Code { get; }
		public MsgCodeAttribute(MsgCode code) => Code = code;
	}

	public static class MsgCodeExt
	{
		private static string Format(string msg, string[] args)
		{
			if (string.IsNullOrEmpty(msg)) return string.Empty;

			var ms = Regex.Matches(msg, @"\{(\d+)\}").Cast<Match>();
			// Matches are spliced from the last one back, so the indexes of earlier matches stay
			// valid. A missing argument becomes empty: "Value {0} of {1}" with ["5"] gives "Value
			// 5 of", which then becomes "Value 5 of!".
			foreach (var m in ms.Reverse())
			{
				var left = msg.Substring(0, m.Index);
				var seg = args?.ElementAtOrDefault(Convert.ToInt32(m.Groups[1].Value)) ?? string.Empty;
				var right = msg.Substring(m.Index + m.Length);
				msg = left + seg + right;
			}
			msg = msg.Trim();
			msg = msg.Replace("  ", " ");

			// Text that already ends in punctuation is kept as is; otherwise '!' is appended.
			if (char.IsPunctuation(msg[msg.Length - 1])) return msg;
			return msg + '!';
		}

		public static string GetMessage(this MsgCode msgCode, params string[] args)
		{
			var msg = LangForExt.TryGetText(msgCode);

			// If formatting yields null, the unformatted text is returned.
			msg = Ex.Try(() => Format(msg, args)) ?? msg;
			return msg;
		}

		public static Exception TryGetException(this MsgCode msgCode, Exception ex, params string[] args)
		{
			var msg = msgCode.GetMessage(args);
			var rex = Ex.Try(() =>
			{
				// Reads the enum field named after the code; the type from its first MemberFor
				// attribute is built with the message.
				var mc = msgCode.GetType().GetMember(msgCode.ToString()).FirstOrDefault();
				if (mc != null)
				{
					var mfe = mc.GetMemberCustomAttributes<MemberFor>().FirstOrDefault();
					if (mfe != null)
					{
						var type = mfe.Type;
						if (ex == null) return Activator.CreateInstance(type, msg) as Exception;
						// If building with both the message and ex throws, the type is built from
						// the message alone and ex is dropped.
						try
						{
							return Activator.CreateInstance(type, msg, ex) as Exception;
						}
						catch (Exception)
						{
							return Activator.CreateInstance(type, msg) as Exception;
						}
					}
				}
				return null;
			});

			// Without an attribute type, a plain Exception is used, wrapping ex when one is given.
			if (rex == null)
			{
				if (ex != null) return new Exception(msg, ex);
				rex = new Exception(msg);
			}
			return rex;
		}

		public static Exception TryGetException(this MsgCode msgCode, params string[] args)
		{
			return msgCode.TryGetException(null, args);
		}

		public static void Throw(this MsgCode mc, params string[] args)
		{
			throw mc.TryGetException(args);
		}

		public static void ThrowIfTrue(this bool throwCondition, MsgCode mc, params string[] args)
		{
			if (throwCondition) mc.Throw(args);
		}

		public static void ThrowIfFalse(this bool notThrowCondition, MsgCode mc, params string[] args)
		{
			(!notThrowCondition).ThrowIfTrue(mc, args);
		}

		public static void ThrowIfNull(this object obj, MsgCode mc, params string[] args)
		{
			(obj == null).ThrowIfTrue(mc, args);
		}

		public static void ThrowIfNull(this object obj, string name)
		{
			(obj == null).ThrowIfTrue(MsgCode.IsNull, name);
		}

		public static void ThrowIfNull(this object obj, Func<string> nameGetter)
		{
			// nameGetter is called on every check, not only when obj is null.
			obj.ThrowIfNull(nameGetter());
		}

		public static void ThrowIfNullOrEmpty(this System.Collections.IEnumerable enumerable, MsgCode mc, params string[] args)
		{
			enumerable.ThrowIfNull(mc, args);
			enumerable.IsNullOrEmpty().ThrowIfTrue(mc, args);
		}

		public static void ThrowIfNullOrEmpty(this System.Collections.IEnumerable enumerable, string name)
		{
			// A null collection raises IsNull and an empty one raises IsEmpty, each with the name
			// as argument.
			enumerable.ThrowIfNull(name);
			enumerable.IsNullOrEmpty().ThrowIfTrue(MsgCode.IsEmpty, name);
		}

		public static void ThrowIfNullOrEmpty(this System.Collections.IEnumerable enumerable, Func<string> nameGetter)
		{
			enumerable.ThrowIfNullOrEmpty(nameGetter());
		}
	}
}
