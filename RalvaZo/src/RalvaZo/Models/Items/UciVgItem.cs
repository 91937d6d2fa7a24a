/*
 * Holds a comma-separated pair of values, with both pieces trimmed when read.
 */
namespace RalvaZo.Models.Items
{
    public class UciVgItem : NordazaItem
    {
        public string Uci => this[0].Trim();
        public string Vg => this[1].Trim();

        public UciVgItem(string s) : base(s, 2, ',')
        {
        }

        /// <summary>
        /// Starts from an empty string, then writes both pieces explicitly with DataAt.
        /// </summary>
        public UciVgItem(string uci, string vg) : this(string.Empty)
        {
            DataAt(0, uci);
            DataAt(1, vg);
        }

        public UciVgItem(UciVgItem uv) : base(uv)
        {
        }

        public UciVgItem() : this(string.Empty, string.Empty)
        {
        }
    }
}
