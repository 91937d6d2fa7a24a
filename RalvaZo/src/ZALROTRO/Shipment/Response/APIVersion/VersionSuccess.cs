/*
 * Root of the JSON version response, mapping its amp and backend objects.
 */
using Newtonsoft.Json;

namespace ZALROTRO.Shipment.Response.APIVersion
{
    public class VersionSuccess
    {
        [JsonProperty("amp")]
        public Amp Amp { get; set; }

        [JsonProperty("backend")]
        public Backend Backend { get; set; }
    }
}
