/*
 * Holds the name and address block nested as AbweichenderRechnungsEmpfaenger inside
 * DownloadRezept. Unlike AbweichenderRechnungsempfaengerUploadRezept, it has no Vorname.
 */
using Newtonsoft.Json;

namespace RalvaZo.Models.ExternalServices.MedicalPaymentServices.Optica.Services.Models
{
    public class AbweichenderRechnungsempfaengerDownloadRezept
    {
        /// <summary>
        /// Only Anrede may be missing or null; every other key is Required.Always.
        /// </summary>
        [JsonProperty("anrede")]
        public string Anrede { get; set; }

        [JsonProperty("nachname", Required = Required.Always)]
        public string Nachname { get; set; }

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
