/*
 * Describes a person block read from incoming JSON and is stricter than VersicherterUploadRezept:
 * names, numbers, KassenIk and a DateTime Geburtsdatum are Required.Always, so deserialization
 * throws a JsonSerializationException when any of them is missing or null.
 */
using Newtonsoft.Json;
using System;

namespace RalvaZo.Models.ExternalServices.MedicalPaymentServices.Optica.Services.Models
{
    public class VersicherterDownloadRezept
    {
        [JsonProperty("versicherungsart", Required = Required.Always)]
        public string Versicherungsart { get; set; }
        /// <summary>
        /// Nullable, so an absent key stays null and is distinguishable from an explicit false.
        /// </summary>
        [JsonProperty("kennzeichenPflegeversicherung")]
        public bool? KennzeichenPflegeversicherung { get; set; }
        /// <summary>
        /// Required.Always also rejects an explicit JSON null, not just a missing key.
        /// </summary>
        [JsonProperty("versichertenstatus", Required = Required.Always)]
        public string Versichertenstatus { get; set; }
        [JsonProperty("versichertennummer", Required = Required.Always)]
        public string Versichertennummer { get; set; }
        [JsonProperty("kassenIk", Required = Required.Always)]
        public string KassenIk { get; set; }
        [JsonProperty("titel")]
        public string Titel { get; set; }
        [JsonProperty("anrede")]
        public string Anrede { get; set; }
        [JsonProperty("nachname", Required = Required.Always)]
        public string Nachname { get; set; }
        [JsonProperty("vorname", Required = Required.Always)]
        public string Vorname { get; set; }
        [JsonProperty("geschlecht")]
        public string Geschlecht { get; set; }
        /// <summary>
        /// Parsed as DateTime, whereas the upload counterpart keeps Geburtsdatum as a string.
        /// </summary>
        [JsonProperty("geburtsdatum", Required = Required.Always)]
        public DateTime Geburtsdatum { get; set; }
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
        /// <summary>
        /// If the key is absent this stays 0, indistinguishable from a sent 0.
        /// </summary>
        [JsonProperty("rechnungsnummerPrivat")]
        public int RechnungsnummerPrivat { get; set; }
        [JsonProperty("rechnungsArtPrivat")]
        public string RechnungsArtPrivat { get; set; }
    }
}
