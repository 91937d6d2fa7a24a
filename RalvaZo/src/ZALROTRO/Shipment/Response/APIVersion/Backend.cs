/*
 * Maps the backend object of a JSON version response: version and env.
 */
using Newtonsoft.Json;

namespace ZALROTRO.Shipment.Response.APIVersion
{
    public class Backend
    {
        [JsonProperty("version")]
        public string Version { get; set; }

        [JsonProperty("env")]
        public string Environment { get; set; }
    }
}
