/*
 * Models one element of MetadatenAbrechnungen.Rezepte. It combines invoice and document
 * identifiers, status, amounts, flags and approval data with nested objects for the Versicherter,
 * the AbweichenderRechnungsEmpfaenger, the Verordner, an optional Unfall and the required
 * Leistungen array. Nullable types mark values the JSON may omit or send as null; non-nullable
 * required ones must be present with a value.
 */
using Newtonsoft.Json;
using System;

namespace RalvaZo.Models.ExternalServices.MedicalPaymentServices.Optica.Services.Models
{
    public class DownloadRezept
    {
        /// <summary>
        /// Declared as int? so that a missing or null number stays null instead of becoming 0.
        /// RechnungsnummerKostentraeger follows the same pattern.
        /// </summary>
        [JsonProperty("rechnungsnummerAbrechnungszentrum")]
        public int? RechnungsnummerAbrechnungszentrum { get; set; }

        [JsonProperty("rechnungsdatumAbrechnungszentrum")]
        public DateTime? RechnungsdatumAbrechnungszentrum { get; set; }

        [JsonProperty("abrechnungsArt")]
        public string AbrechnungsArt { get; set; }

        [JsonProperty("belegIdAbrechnungszentrum", Required = Required.Always)]
        public string BelegIdAbrechnungszentrum { get; set; }

        [JsonProperty("belegIdLeistungserbringer")]
        public string BelegIdLeistungserbringer { get; set; }

        [JsonProperty("rechnungIdLeistungserbringer")]
        public string RechnungIdLeistungserbringer { get; set; }

        [JsonProperty("rechnungsnummerKostentraeger")]
        public int? RechnungsnummerKostentraeger { get; set; }

        [JsonProperty("abrechnungsstatus", Required = Required.Always)]
        public string Abrechnungsstatus { get; set; }

        [JsonProperty("abrechungsstatusDetail")]
        public string AbrechnungsstatusDetail { get; set; }

        [JsonProperty("abrechnungsparagraphSgbV")]
        public string AbrechnungsparagraphSgbV { get; set; }

        [JsonProperty("auftragIdLeistungserbringer")]
        public string AuftragIdLeistungserbringer { get; set; }

        /// <summary>
        /// The bool? flags here and below keep three states: true, false, and null when the key is
        /// absent or null in the JSON.
        /// </summary>
        [JsonProperty("kennzeichenAuftragMitMehrerenRezepten")]
        public bool? KennzeichenAuftragMitMehrerenRezepten { get; set; }

        [JsonProperty("belegIdReferenz")]
        public string BelegIdReferenz { get; set; }

        [JsonProperty("kennzeichenReferenz")]
        public string KennzeichenReferenz { get; set; }

        /// <summary>
        /// The four Rezept amounts are required decimals, so a JSON null for any of them throws
        /// rather than defaulting to 0.
        /// </summary>
        [JsonProperty("rezeptbrutto", Required = Required.Always)]
        public decimal Rezeptbrutto { get; set; }

        [JsonProperty("rezeptGesetzlicheZuzahlung", Required = Required.Always)]
        public decimal RezeptGesetzlicheZuzahlung { get; set; }

        [JsonProperty("rezeptEigenanteil", Required = Required.Always)]
        public decimal RezeptEigenanteil { get; set; }

        [JsonProperty("rezeptMehrkosten", Required = Required.Always)]
        public decimal RezeptMehrkosten { get; set; }

        [JsonProperty("kennzeichenInkasso")]
        public bool? KennzeichenInkasso { get; set; }

        /// <summary>
        /// Optional: null when absent, otherwise an array that may be empty.
        /// </summary>
        [JsonProperty("diagnoseschluessel")]
        public string[] Diagnoseschluessel { get; set; }

        [JsonProperty("sprechstundenbedarf")]
        public bool? Sprechstundenbedarf { get; set; }

        [JsonProperty("kennzeichenHilfsmittel")]
        public bool? KennzeichenHilfsmittel { get; set; }

        [JsonProperty("dauerverordnung")]
        public bool? Dauerverordnung { get; set; }

        /// <summary>
        /// Required and non-nullable, so a null date in the JSON throws instead of leaving the
        /// property unset.
        /// </summary>
        [JsonProperty("genehmigungsdatum", Required = Required.Always)]
        public DateTime Genehmigungsdatum { get; set; }

        [JsonProperty("genehmigungskennzeichen", Required = Required.Always)]
        public string Genehmigungskennzeichen { get; set; }

        [JsonProperty("genehmigungsart", Required = Required.Always)]
        public string Genehmigungsart { get; set; }

        [JsonProperty("verordnungsdatum", Required = Required.Always)]
        public DateTime Verordnungsdatum { get; set; }

        [JsonProperty("versicherter", Required = Required.Always)]
        public VersicherterDownloadRezept Versicherter { get; set; }

        /// <summary>
        /// Required.Always means the key must be present with an object. A payload that sends null
        /// here fails to deserialize as a whole.
        /// </summary>
        [JsonProperty("abweichenderRechnungsempfaenger", Required = Required.Always)]
        public AbweichenderRechnungsempfaengerDownloadRezept AbweichenderRechnungsEmpfaenger { get; set; }

        [JsonProperty("verordner", Required = Required.Always)]
        public Verordner Verordner { get; set; }

        [JsonProperty("unfall")]
        public Unfall Unfall { get; set; }

        /// <summary>
        /// Must be present and non-null, but an empty array still passes the Required check.
        /// </summary>
        [JsonProperty("leistungen", Required = Required.Always)]
        public DownloadLeistungen[] Leistungen { get; set; }
    }
}
