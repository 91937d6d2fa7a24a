/*
 * Converts between DbBinding objects and binding text shaped like {Binding
 * path,Mode=m,FallbackValue=f}. Parse reads the text with one regular expression, and ToString
 * writes it back, leaving out Mode and FallbackValue when they are empty.
 */
using System.Text.RegularExpressions;

namespace RalvaZo.Models.DbUsage
{
    public sealed class DbBinding
    {
        public string Path { get; }
        public string Mode { get; }
        public string FallbackValue { get; }

        /// <summary>
        /// A null or empty path throws; the path and mode are trimmed, and a null mode or fallback
        /// becomes an empty string.
        /// </summary>
        public DbBinding(string path, string mode = null, string fallbackValue = null)
        {
            if (string.IsNullOrEmpty(path)) throw new System.ArgumentException("The binding path can not be empty");
            this.Path = path.Trim();
            this.Mode = (mode ?? string.Empty).Trim();
            this.FallbackValue = fallbackValue ?? string.Empty;
        }

        public override string ToString()
        {
            string result = "{Binding " + this.Path;
            if (!string.IsNullOrEmpty(this.Mode)) result += ",Mode=" + this.Mode;
            if (!string.IsNullOrEmpty(this.FallbackValue)) result += ",FallbackValue=" + this.FallbackValue;
            result += "}";
            return result;
        }

        private static Regex bindingValueRegex = null;
        private static readonly Regex rBindingValueRegex = DbBinding.bindingValueRegex
            ?? (DbBinding.bindingValueRegex = new Regex(@"\s*\{\s*(?:Binding\s+(\S+?))\s*(?:,\s*Mode\s*=\s*(\S+?))?\s*(?:,\s*FallbackValue\s*=\s*(.*?))?\s*\}\s*"));

        public static DbBinding Parse(string binding)
        {
            Match m = rBindingValueRegex.Match(binding);
            if (!m.Success) throw new System.NotSupportedException("\"" + binding + "\" is not a valid binding");
            // Optional groups that did not match give empty strings, so "{Binding A.B,
            // Mode=TwoWay}" yields Path "A.B", Mode "TwoWay" and an empty FallbackValue.
            return new DbBinding(m.Groups[1].Value, m.Groups[2].Value, m.Groups[3].Value);
        }
    }
}
