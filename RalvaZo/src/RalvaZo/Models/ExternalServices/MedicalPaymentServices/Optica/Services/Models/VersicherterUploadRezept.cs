/*
 * Describes the person block sent inside UploadRezept; only Versicherungsart and KassenIk are
 * Required.Always, so serialization throws only if either is null, and every other property may be
 * left null.
 */
using Newtonsoft.Json;

namespace RalvaZo.Models.ExternalServices.MedicalPaymentServices.Optica.Services.Models
{
    public class VersicherterUploadRezept
    {
        /// <summary>
        /// Compared with VersicherterDownloadRezept, the names, number and status are optional
        /// here.
        /// </summary>
        [JsonProperty("versicherungsart", Required = Required.Always)]
        public string Versicherungsart { get; set; }
        [JsonProperty("versichertenstatus")]
        public string Versichertenstatus { get; set; }
        [JsonProperty("versichertennummer")]
        public string Versichertennummer { get; set; }
        [JsonProperty("kassenIk", Required = Required.Always)]
        public string KassenIk { get; set; }
        [JsonProperty("titel")]
        public string Titel { get; set; }
        [JsonProperty("anrede")]
        public string Anrede { get; set; }
        [JsonProperty("nachname")]
        public string Nachname { get; set; }
        [JsonProperty("vorname")]
        public string Vorname { get; set; }
        [JsonProperty("geschlecht")]
        public string Geschlecht { get; set; }
        /// <summary>
        /// Kept as a string, so its text format is whatever the caller sets, with no DateTime
        /// conversion by the serializer.
        /// </summary>
        [JsonProperty("geburtsdatum")]
        public string Geburtsdatum { get; set; }
        [JsonProperty("strasse")]
        public string Strasse { get; set; }
        [JsonProperty("postleitzahl")]
        public string Postleitzahl { get; set; }
        [JsonProperty("ort")]
        public string Ort { get; set; }
        [JsonProperty("laenderkennzeichen")]
        public string Laenderkennzeichen { get; set; }
        [JsonProperty("externeKundenIdLeistungserbringer")]
        public string ExterneKundenIdLeistungserbringer { get; set; }
    }
}
