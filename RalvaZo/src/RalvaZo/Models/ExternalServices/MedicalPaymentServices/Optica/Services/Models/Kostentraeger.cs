/*
 * Holds the IK numbers and names of the Kasse, the Kostentraeger and the Rechnungsempfaenger
 * attached to an AbZusetzungen record. Every key is optional and stays null when absent.
 */
using Newtonsoft.Json;

namespace RalvaZo.Models.ExternalServices.MedicalPaymentServices.Optica.Services.Models
{
    public class Kostentraeger
    {
        [JsonProperty("kassenIK")]
        public string KassenIK { get; set; }

        [JsonProperty("krankenkasse")]
        public string Krankenkasse { get; set; }

        [JsonProperty("kostentraegerIK")]
        public string KostentraegerIK { get; set; }

        [JsonProperty("kostentraeger")]
        public string Kostentraegerr { get; set; }

        [JsonProperty("rechnungsempfaengerIK")]
        public string RechnungsempfaengerIK { get; set; }

        [JsonProperty("rechnungsempfaenger")]
        public string Rechnungsempfaenger { get; set; }
    }
}
