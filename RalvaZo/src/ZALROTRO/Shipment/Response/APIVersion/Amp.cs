/*
 * Maps the amp object of a JSON version response; its rev field is read into Reversion and env
 * into Environment.
 */
using Newtonsoft.Json;

namespace ZALROTRO.Shipment.Response.APIVersion
{
    public class Amp
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("version")]
        public string Version { get; set; }

        [JsonProperty("rev")]
        public string Reversion { get; set; }

        [JsonProperty("env")]
        public string Environment { get; set; }
    }
}
