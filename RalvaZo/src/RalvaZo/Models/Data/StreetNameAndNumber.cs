using System.Text.RegularExpressions;

namespace RalvaZo.Models.Data
{
    /// <summary>
    /// A street line split into the street name and the house number with its suffix, e.g.
    /// "Am Markt 12 a" into "Am Markt" and "12 a".
    /// </summary>
    public class StreetNameAndNumber
    {
        private static readonly Regex rRegex = new Regex(@"^(?<name>.*?)\s*(?<nr>\d\S*(\s+[a-zA-Z])?)$");

        public string Name { get; }
        public string FullNumber { get; }

        private StreetNameAndNumber(string name, string fullNumber)
        {
            Name = name;
            FullNumber = fullNumber;
        }

        /// <summary>
        /// A line without a trailing number is all name.
        /// </summary>
        public static StreetNameAndNumber Parse(string s)
        {
            s = (s ?? string.Empty).Trim();
            var m = rRegex.Match(s);
            return m.Success && m.Groups["name"].Length > 0
                ? new StreetNameAndNumber(m.Groups["name"].Value, m.Groups["nr"].Value)
                : new StreetNameAndNumber(s, string.Empty);
        }
    }
}
