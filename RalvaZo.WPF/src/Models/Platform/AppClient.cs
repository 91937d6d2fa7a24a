using RalvaZo.Models.Data;
using RalvaZo.WPF.Models.Data;

namespace RalvaZo.WPF.Models.Platform
{
    /// <summary>
    /// Application that signs in to the database through its AppDataClient. Du is a ClientDbUsage.
    /// </summary>
    public abstract class AppClient : AApp
    {
        public static new AppClient Current => RalvaZo.Models.Platform.AApp.Current as AppClient;

        public AppDataClient Data { get; }

        protected AppClient(AppDataClient data)
        {
            Data = data;
        }

        /// <summary>
        /// Takes a parameter set in command line form: server, port, system UCI, API and SSL switches
        /// become the connection config. Throws when the set names no system UCI.
        /// </summary>
        public void ChangeParameter(string parameter)
        {
            var args = new CmdLineArgs(parameter);
            Du.SslProtocol = args.SslProtocol;
            if (args.iAPIHasRef)
                Du.Api = args.Api;
            Data.Config = args.GetDuDataCfg();
            Data.Parameters = args;
        }
    }
}
