using System;
using System.Globalization;
using System.Linq;

namespace RalvaZo.Models.Data
{
	/// <summary>
	/// One text of an enum member in one language, given by its two-letter name, e.g. "de".
	/// </summary>
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true, Inherited = false)]
	public sealed class LangForAttribute : Attribute
	{
		public string Lang { get; }
		public string Text { get; }
		public LangForAttribute(string lang, string text)
		{
			Lang = lang;
			Text = text;
		}
	}

	public static class LangForExt
	{
		private const string cFallbackLang = "en";

		/// <summary>
		/// The text for CultureInfo.CurrentUICulture, else the English one, else the first; a member
		/// without any LangFor gives its name.
		/// </summary>
		public static string TryGetText(Enum value)
		{
			var attrs = value?.GetType().GetField(value.ToString())?.GetCustomAttributes(typeof(LangForAttribute), false).Cast<LangForAttribute>().ToArray();
			if (attrs == null || attrs.Length < 1) return value?.ToString();
			var lang = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
			return (attrs.FirstOrDefault(x => string.Equals(x.Lang, lang, StringComparison.OrdinalIgnoreCase))
				?? attrs.FirstOrDefault(x => string.Equals(x.Lang, cFallbackLang, StringComparison.OrdinalIgnoreCase))
				?? attrs[0]).Text;
		}
	}
}
