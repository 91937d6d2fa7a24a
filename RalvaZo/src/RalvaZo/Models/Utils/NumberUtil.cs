using System.Globalization;

namespace RalvaZo.Models.Utils
{
    public static class NumberUtil
    {
        /// <summary>
        /// M numbers use '.' as decimal point; null when the text is empty or no number.
        /// </summary>
        public static double? ParseNumber(string s)
        {
            if (string.IsNullOrWhiteSpace(s)) return null;
            return double.TryParse(s.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out var d) ? d : null;
        }

        public static int ParseId(string s, int def)
        {
            if (string.IsNullOrWhiteSpace(s)) return def;
            return int.TryParse(s.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out var id) ? id : def;
        }

        /// <summary>
        /// Ids are indexes: negative values (-2 for none) are invalid.
        /// </summary>
        public static bool IsIdValid(int id) => 0 <= id;
    }
}
