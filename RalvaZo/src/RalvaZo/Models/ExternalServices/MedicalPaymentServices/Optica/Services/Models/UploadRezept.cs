/*
 * Defines the top-level upload document as a Newtonsoft.Json contract that nests a
 * VersicherterUploadRezept, a Verordner, an Unfall object and an array of UploadLeistung items.
 * Serialization walks this graph and applies each nested type's own Required rules; at this level
 * only BelegIdLeistungserbringer, the four decimal amounts and Verordnungsdatum are
 * Required.Always.
 */
using Newtonsoft.Json;
using System;

namespace RalvaZo.Models.ExternalServices.MedicalPaymentServices.Optica.Services.Models
{
    public class UploadRezept
    {
        /// <summary>
        /// The only required string at this level; leaving it null makes serialization throw.
        /// </summary>
        [JsonProperty("belegIdLeistungserbringer", Required = Required.Always)]
        public string BelegIdLeistungserbringer { get; set; }
        [JsonProperty("rechnungIdLeistungserbringer")]
        public string RechnungIdLeistungserbringer { get; set; }
        [JsonProperty("auftragIdLeistungserbringer")]
        public string AuftragIdLeistungserbringer { get; set; }
        /// <summary>
        /// Flags are plain bool, so an unset flag is sent as false rather than omitted under
        /// default settings.
        /// </summary>
        [JsonProperty("kennzeichenAuftragMitMehrerenRezepten")]
        public bool KennzeichenAuftragMitMehrerenRezepten { get; set; }
        [JsonProperty("belegIdReferenz")]
        public string BelegIdReferenz { get; set; }
        [JsonProperty("kennzeichenReferenz")]
        public string KennzeichenReferenz { get; set; }
        [JsonProperty("kennzeichenPapierloseAbrechnung")]
        public string KennzeichenPapierloseAbrechnung { get; set; }
        [JsonProperty("rezeptbrutto", Required = Required.Always)]
        public decimal Rezeptbrutto { get; set; }
        [JsonProperty("rezeptGesetzlicheZuzahlung", Required = Required.Always)]
        public decimal RezeptGesetzlicheZuzahlung { get; set; }
        [JsonProperty("rezeptEigenanteil", Required = Required.Always)]
        public decimal RezeptEigenanteil { get; set; }
        [JsonProperty("rezeptMehrkosten", Required = Required.Always)]
        public decimal RezeptMehrkosten { get; set; }
        [JsonProperty("kennzeichenInkasso")]
        public bool KennzeichenInkasso { get; set; }
        /// <summary>
        /// A null array is written as JSON null, while an empty array is written as [].
        /// </summary>
        [JsonProperty("diagnoseschluessel")]
        public string[] Diagnoseschluessel { get; set; }
        [JsonProperty("sprechstundenbedarf")]
        public bool Sprechstundenbedarf { get; set; }
        [JsonProperty("kennzeichenHilfsmittel")]
        public bool KennzeichenHilfsmittel { get; set; }
        [JsonProperty("kennzeichenPflegeversicherung")]
        public bool KennzeichenPflegeversicherung { get; set; }
        [JsonProperty("dauerverordnung")]
        public bool Dauerverordnung { get; set; }
        /// <summary>
        /// Unlike Verordnungsdatum this date is not required, yet as a non-nullable DateTime it is
        /// still written, as DateTime.MinValue when unset, under default settings.
        /// </summary>
        [JsonProperty("genehmigungsdatum")]
        public DateTime Genehmigungsdatum { get; set; }
        [JsonProperty("genehmigungskennzeichen")]
        public string Genehmigungskennzeichen { get; set; }
        [JsonProperty("genehmigungsart")]
        public string Genehmigungsart { get; set; }
        [JsonProperty("verordnungsdatum", Required = Required.Always)]
        public DateTime Verordnungsdatum { get; set; }
        /// <summary>
        /// Nested objects start null, and a null Versicherter is accepted; the required keys of
        /// VersicherterUploadRezept are enforced only once the object is present.
        /// </summary>
        [JsonProperty("versicherter")]
        public VersicherterUploadRezept Versicherter { get; set; }
        [JsonProperty("abweichenderRechnungsempfaenger")]
        public AbweichenderRechnungsempfaengerUploadRezept AbweichenderRechnungsempfaenger { get; set; }
        [JsonProperty("verordner")]
        public Verordner Verordner { get; set; }
        [JsonProperty("unfall")]
        public Unfall Unfall { get; set; }
        /// <summary>
        /// Each element is checked against UploadLeistung's own Required.Always properties during
        /// serialization.
        /// </summary>
        [JsonProperty("leistungen")]
        public UploadLeistung[] Leistungen { get; set; }
    }
    /// <summary>
    /// Carries three optional string identifiers; none is required, so an empty Verordner
    /// serializes to three nulls under default settings.
    /// </summary>
    public class Verordner
    {
        [JsonProperty("arztnummer")]
        public string Arztnummer { get; set; }
        [JsonProperty("betriebsstaettennummer")]
        public string Betriebsstaettennummer { get; set; }
        [JsonProperty("kennzeichenVerordnungsbesonderheiten")]
        public string KennzeichenVerordnungsbesonderheiten { get; set; }
    }
}
