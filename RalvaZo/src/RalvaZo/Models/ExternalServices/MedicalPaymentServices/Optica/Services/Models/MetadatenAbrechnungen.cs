/*
 * Forms the top level of an Abrechnungen payload. It carries the same header fields as
 * MetadatenAbZusetzungen, plus FilialenummerLeistungserbringer, AnzahlBelege, a RequestID and the
 * Rezepte array of DownloadRezept items.
 */
using Newtonsoft.Json;
using System;

namespace RalvaZo.Models.ExternalServices.MedicalPaymentServices.Optica.Services.Models
{
    public class MetadatenAbrechnungen
    {
        [JsonProperty("ikAbrechnungszentrum", Required = Required.Always)]
        public string IkAbrechnungszentrum { get; set; }

        [JsonProperty("nameAbrechnungszentrum", Required = Required.Always)]
        public string NameAbrechnungszentrum { get; set; }

        /// <summary>
        /// Typed int here and in KundenNummerAbrechnungszentrum, whereas MetadatenAbZusetzungen and
        /// MetadatenDifferenzen keep the same keys as strings.
        /// </summary>
        [JsonProperty("leistungserbringerIk", Required = Required.Always)]
        public int LeistungserbringerIk { get; set; }

        [JsonProperty("kundenNummerAbrechnungszentrum", Required = Required.Always)]
        public int KundenNummerAbrechnungszentrum { get; set; }

        [JsonProperty("filialenummerLeistungserbringer")]
        public int? FilialenummerLeistungserbringer { get; set; }

        [JsonProperty("abrechnungsMonatAbrechnungszentrum", Required = Required.Always)]
        public int AbrechnungsMonatAbrechnungszentrum { get; set; }

        [JsonProperty("abrechnungsJahrAbrechnungszentrum", Required = Required.Always)]
        public int AbrechnungsJahrAbrechnungszentrum { get; set; }

        /// <summary>
        /// Stays null when absent, and it is not compared with the length of Rezepte.
        /// </summary>
        [JsonProperty("anzahlBelege")]
        public int? AnzahlBelege { get; set; }

        [JsonProperty("zeitstempel", Required = Required.Always)]
        public string Zeitstempel { get; set; }

        /// <summary>
        /// Parsed by Newtonsoft into a Guid. Being required, it must be present and non-null.
        /// </summary>
        [JsonProperty("requestID", Required = Required.Always)]
        public Guid RequestID { get; set; }

        [JsonProperty("rezepte")]
        public DownloadRezept[] Rezepte { get; set; }
    }
}
