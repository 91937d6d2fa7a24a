/*
 * Holds connection settings as a four-field item: host, port, activation code and system UCI, kept
 * positionally at indexes 0 to 3.
 */
using RalvaZo.Models.Items;

namespace RalvaZo.Models.DbUsage.Data
{
    public class DuDataCfg : NordazaItem
    {
        public string Host => this[0];
        public int Port => DataAsIntAt(1);
        public string Code => this[2];
        public string SysUci => this[3];

        public DuDataCfg(string host, int port, string code, string sysUci)
            : base(string.Empty, 4)
        {
            DataAt(0, host);
            DataAt(1, port);
            DataAt(2, code);
            DataAt(3, sysUci);
        }
    }
}
