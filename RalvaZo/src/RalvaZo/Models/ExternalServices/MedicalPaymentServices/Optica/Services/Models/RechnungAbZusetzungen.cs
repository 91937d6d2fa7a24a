/*
 * Identifies the Rechnung nested in an AbZusetzungen record by number, month and year. All three
 * are required, so a missing one fails deserialization.
 */
using Newtonsoft.Json;

namespace RalvaZo.Models.ExternalServices.MedicalPaymentServices.Optica.Services.Models
{
    public class RechnungAbZusetzungen
    {
        [JsonProperty("rechnungsnummer", Required = Required.Always)]
        public string Rechnungsnummer { get; set; }

        [JsonProperty("abrechnungsmonat", Required = Required.Always)]
        public int Abrechnungsmonat { get; set; }

        [JsonProperty("abrechnungsjahr", Required = Required.Always)]
        public int Abrechnungsjahr { get; set; }
    }
}
