/*
 * Describes one item in a DownloadRezept's Leistungen array: position numbers, product
 * identifiers, amounts, Mehrwertsteuer data, service dates and staff shares. Required keys must be
 * present and non-null. Optional value-type properties fall back to their defaults when absent,
 * which the comments below spell out where it matters.
 */
using Newtonsoft.Json;
using System;

namespace RalvaZo.Models.ExternalServices.MedicalPaymentServices.Optica.Services.Models
{
    public class DownloadLeistungen
    {
        [JsonProperty("laufendeNummer", Required = Required.Always)]
        public int LaufendeNummer { get; set; }

        [JsonProperty("hilfsmittelIdentifikationsnummer", Required = Required.Always)]
        public int HilfsmittelIdentifikationsnummer { get; set; }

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

        /// <summary>
        /// Faktor and the amount fields are decimal, so base-10 values such as 0.10 stay exact
        /// instead of picking up binary rounding.
        /// </summary>
        [JsonProperty("faktor", Required = Required.Always)]
        public decimal Faktor { get; set; }

        [JsonProperty("bruttoPosition", Required = Required.Always)]
        public decimal BruttoPosition { get; set; }

        [JsonProperty("zuzahlungPosition", Required = Required.Always)]
        public decimal ZuzahlungPosition { get; set; }

        [JsonProperty("zuzahlungsart", Required = Required.Always)]
        public string Zuzahlungsart { get; set; }

        /// <summary>
        /// Not required and non-nullable: an absent key reads as 0, which cannot be told apart from
        /// a sent 0.
        /// </summary>
        [JsonProperty("eigenanteilPosition")]
        public decimal EigenanteilPosition { get; set; }

        [JsonProperty("leistungserbringungDatum", Required = Required.Always)]
        public DateTime LeistungserbringungDatum { get; set; }

        [JsonProperty("kennzeichenMehrwertsteuerPosition")]
        public string KennzeichenMehrwertsteuerPosition { get; set; }

        [JsonProperty("mehrwertsteuersatzPosition", Required = Required.Always)]
        public decimal MehrwertsteuersatzPosition { get; set; }

        [JsonProperty("mehrwertsteuerBetrag", Required = Required.Always)]
        public decimal MehrwertsteuerBetrag { get; set; }

        [JsonProperty("anwendungsort")]
        public string Anwendungsort { get; set; }

        /// <summary>
        /// Both are optional. An absent key yields DateTime.MinValue, not null, so callers can tell
        /// a missing period apart only by checking for that value.
        /// </summary>
        [JsonProperty("versorgungszeitraumVon")]
        public DateTime VersorgungszeitraumVon { get; set; }

        [JsonProperty("versorgungszeitraumBis")]
        public DateTime VersorgungszeitraumBis { get; set; }

        [JsonProperty("leistungserbringergruppenschluessel")]
        public string Leistungserbringergruppenschluessel { get; set; }

        [JsonProperty("begruendungstext")]
        public string Begruendungstext { get; set; }

        /// <summary>
        /// Holds an array of MitarbeiterLeistungsanteil objects, each pairing a MitarbeiterNummer
        /// with an Anzahl. It is null when the key is absent.
        /// </summary>
        [JsonProperty("idMitarbeiterLeistungserbringer")]
        public MitarbeiterLeistungsanteil[] IdMitarbeiterLeistungserbringer { get; set; }

        [JsonProperty("warengruppeIdLeistungserbringer")]
        public string WarengruppeIdLeistungserbringer { get; set; }

        [JsonProperty("handelsgruppeIdLeistungserbringer")]
        public string HandelsgruppeIdLeistungserbringer { get; set; }
    }
}
