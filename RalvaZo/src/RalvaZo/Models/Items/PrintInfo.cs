/*
 * Reads port, printer, location and paper format from pieces 0 to 3 of a §-separated string given
 * to NordazaItem.
 */
namespace RalvaZo.Models.Items
{
    public class PrintInfo : NordazaItem
    {
        public string Port => this[0];

        public string Printer => this[1];

        public string Location => this[2];

        public string PaperFormat => this[3];

        public PrintInfo(string s) : base(s, 4, '§')
        {
        }
    }
}
