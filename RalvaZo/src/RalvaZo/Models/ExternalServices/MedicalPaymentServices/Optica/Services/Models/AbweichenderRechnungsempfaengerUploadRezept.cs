/*
 * Defines the same name and address fields as AbweichenderRechnungsempfaengerDownloadRezept, plus
 * a required Vorname.
 */
using Newtonsoft.Json;

namespace RalvaZo.Models.ExternalServices.MedicalPaymentServices.Optica.Services.Models
{
    public class AbweichenderRechnungsempfaengerUploadRezept
    {
        /// <summary>
        /// Optional, and the only key here that may be left out.
        /// </summary>
        [JsonProperty("anrede")]
        public string Anrede { get; set; }

        [JsonProperty("nachname", Required = Required.Always)]
        public string Nachname { get; set; }

        /// <summary>
        /// Required, so serializing an instance whose Vorname is null throws. The download
        /// counterpart has no such key.
        /// </summary>
        [JsonProperty("vorname", Required = Required.Always)]
        public string Vorname { get; set; }

        [JsonProperty("strasse", Required = Required.Always)]
        public string Strasse { get; set; }

        [JsonProperty("postleitzahl", Required = Required.Always)]
        public string Postleitzahl { get; set; }

        [JsonProperty("ort", Required = Required.Always)]
        public string Ort { get; set; }

        [JsonProperty("laenderkennzeichen", Required = Required.Always)]
        public string Laenderkennzeichen { get; set; }
    }
}
