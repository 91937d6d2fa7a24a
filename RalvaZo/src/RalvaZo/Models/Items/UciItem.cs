/*
 * Reads a §-separated entry with up to three pieces and works out its key, falling back to the
 * first bracketed word in the Uci text.
 */
using System;
using System.Text.RegularExpressions;

namespace RalvaZo.Models.Items
{
    /// <summary>
    /// Uci => [0]
    /// Key => [1] or detect from [0]
    /// Exe => [2]
    /// </summary>
    public class UciItem : NordazaItem
    {
        private UciVgItem ucivg;

        public int Id { get; }

        public string Uci => this[0];

        public string Key
        {
            get
            {
                string key = this[1];
                if (string.IsNullOrWhiteSpace(key))
                {
                    // Takes the shortest word in the first pair of brackets. For example,
                    // "ABC[X1]" gives "X1"; with no brackets the key is empty.
                    var match = Regex.Match(Uci, @"\[(\w+?)\]");
                    return match.Success ? match.Groups[1].Value : string.Empty;
                }
                else
                {
                    return key;
                }
            }
        }

        /// <summary>
        /// Built once from the trimmed Key, which is read as a comma-separated pair.
        /// </summary>
        public UciVgItem UciVg => ucivg ?? (ucivg = new UciVgItem(Key.Trim()));

        public string Exe => this[2];

        public bool HasData { get; set; }

        public UciItem(int id, string s) : base(s, 3, '§')
        {
            Id = id;
        }
    }
}
