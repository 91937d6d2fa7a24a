/*
 * Describes one line item as a Newtonsoft.Json contract, mapping each property to a camelCase key,
 * and serves as an element of UploadRezept.Leistungen. Properties marked Required.Always make the
 * serializer throw a JsonSerializationException when the key is missing on reading or the value is
 * null on writing; the rest are optional in the JSON.
 */
using Newtonsoft.Json;
using System;

namespace RalvaZo.Models.ExternalServices.MedicalPaymentServices.Optica.Services.Models
{
    public class UploadLeistung
    {
        // Allgemeine Leistungsangaben
        [JsonProperty("laufendeNummer", Required = Required.Always)]
        public int LaufendeNummer { get; set; }
        /// <summary>
        /// For int and decimal properties, Required.Always can only fail on reading, since a value
        /// type is never null when writing.
        /// </summary>
        [JsonProperty("hilfsmittelIdentifikationsnummer", Required = Required.Always)]
        public int HilfsmittelIdentifikationsnummer { get; set; }
        /// <summary>
        /// Required strings such as this one must be set before serialization, or Newtonsoft.Json
        /// throws.
        /// </summary>
        [JsonProperty("abrechnungspositionsnummer", Required = Required.Always)]
        public string Abrechnungspositionsnummer { get; set; }
        [JsonProperty("hilfsmittelKennzeichen", Required = Required.Always)]
        public string HilfsmittelKennzeichen { get; set; }
        [JsonProperty("produktbesonderheiten")]
        public string Produktbesonderheiten { get; set; }
        [JsonProperty("bezeichnung")]
        public string Bezeichnung { get; set; }
        [JsonProperty("inventarnummer")]
        public string Inventarnummer { get; set; }
        [JsonProperty("faktor", Required = Required.Always)]
        public decimal Faktor { get; set; }
        /// <summary>
        /// Amounts use decimal, so values such as 0.10 round-trip exactly rather than through
        /// binary floating point.
        /// </summary>
        [JsonProperty("bruttoPosition", Required = Required.Always)]
        public decimal BruttoPosition { get; set; }
        [JsonProperty("zuzahlungPosition", Required = Required.Always)]
        public decimal ZuzahlungPosition { get; set; }
        /// <summary>
        /// Optional but non-nullable: an unset value is written as 0 under default serializer
        /// settings, not omitted.
        /// </summary>
        [JsonProperty("eigenanteilPosition")]
        public decimal EigenanteilPosition { get; set; }
        [JsonProperty("leistungserbringungDatum", Required = Required.Always)]
        public DateTime LeistungserbringungDatum { get; set; }
        [JsonProperty("kennzeichenMehrwertsteuerPosition", Required = Required.Always)]
        public string KennzeichenMehrwertsteuerPosition { get; set; }
        [JsonProperty("mehrwertsteuersatzPosition", Required = Required.Always)]
        public int MehrwertsteuersatzPosition { get; set; }
        [JsonProperty("anwendungsort")]
        public string Anwendungsort { get; set; }
        /// <summary>
        /// Unset, this DateTime is written as DateTime.MinValue rather than left out, unless
        /// serializer settings ignore defaults.
        /// </summary>
        [JsonProperty("versorgungszeitraumVon")]
        public DateTime VersorgungszeitraumVon { get; set; }
        [JsonProperty("versorgungszeitraumBis")]
        public DateTime VersorgungszeitraumBis { get; set; }
        [JsonProperty("versorgungszeitraum")]
        public int Versorgungszeitraum { get; set; }
        // Leistungserbringergruppenschluessel
        [JsonProperty("leistungserbringergruppenschluessel")]
        public string Leistungserbringergruppenschluessel { get; set; }
        [JsonProperty("begruendungstext")]
        public string Begruendungstext { get; set; }
        /// <summary>
        /// Null by default, which default serializer settings write as a JSON null.
        /// </summary>
        [JsonProperty("idMitarbeiterLeistungserbringer")]
        public MitarbeiterLeistungsanteil[] IdMitarbeiterLeistungserbringer { get; set; }
        [JsonProperty("warengruppeIdLeistungserbringer")]
        public string WarengruppeIdLeistungserbringer { get; set; }
        [JsonProperty("handelsgruppeIdLeistungserbringer")]
        public string HandelsgruppeIdLeistungserbringer { get; set; }
    }
}
