/*
 * Forms the top level of a Differenzen payload. It carries the same Abrechnungszentrum and
 * Leistungserbringer header as MetadatenAbZusetzungen, a required AnzahlDifferenzen, and the
 * Abrechnungen array of AbrechnungenDifferenzen.
 */
using Newtonsoft.Json;

namespace RalvaZo.Models.ExternalServices.MedicalPaymentServices.Optica.Services.Models
{
    public class MetadatenDifferenzen
    {
        [JsonProperty("ikAbrechnungszentrum", Required = Required.Always)]
        public string IkAbrechnungszentrum { get; set; }

        [JsonProperty("nameAbrechnungszentrum", Required = Required.Always)]
        public string NameAbrechnungszentrum { get; set; }

        [JsonProperty("leistungserbringerIk", Required = Required.Always)]
        public string LeistungserbringerIk { get; set; }

        [JsonProperty("kundenNummerAbrechnungszentrum", Required = Required.Always)]
        public string KundenNummerAbrechnungszentrum { get; set; }

        [JsonProperty("abrechnungsMonatAbrechnungszentrum", Required = Required.Always)]
        public int AbrechnungsMonatAbrechnungszentrum { get; set; }

        [JsonProperty("abrechnungsJahrAbrechnungszentrum", Required = Required.Always)]
        public int AbrechnungsJahrAbrechnungszentrum { get; set; }

        /// <summary>
        /// Required here, unlike the optional count in MetadatenAbZusetzungen, so it must be
        /// present. It is still not compared with the length of Abrechnungen.
        /// </summary>
        [JsonProperty("anzahlDifferenzen", Required = Required.Always)]
        public int AnzahlDifferenzen { get; set; }

        /// <summary>
        /// Kept as the raw JSON string; no date parsing happens in this class.
        /// </summary>
        [JsonProperty("zeitstempel", Required = Required.Always)]
        public string Zeitstempel { get; set; }

        [JsonProperty("abrechnungen")]
        public AbrechnungenDifferenzen[] Abrechnungen { get; set; }
    }
}
