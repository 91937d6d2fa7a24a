/*
 * Holds a single optional answer string, which is null if the key is absent.
 */
using Newtonsoft.Json;

namespace RalvaZo.Models.ExternalServices.MedicalPaymentServices.Optica.Services.Models
{
    public class PingPong200Response
    {
        [JsonProperty("answer")]
        public string Answer { get; set; }
    }
}
