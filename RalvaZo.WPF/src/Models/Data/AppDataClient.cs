using RalvaZo.Models.Data;
using RalvaZo.Models.DbUsage.Data;

namespace RalvaZo.WPF.Models.Data
{
    /// <summary>
    /// Sign-in data of an AppClient plus the parameter set it was configured from.
    /// </summary>
    public class AppDataClient : DuDataClient
    {
        /// <summary>
        /// Null until a parameter set was applied.
        /// </summary>
        public CmdLineArgs Parameters { get; set; }

        /// <summary>
        /// True when the login needs a stored parameter set to know the server.
        /// </summary>
        public virtual bool NeedParameter => true;
    }
}
