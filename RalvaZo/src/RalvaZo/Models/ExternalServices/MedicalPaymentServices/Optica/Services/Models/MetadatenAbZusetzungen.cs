/*
 * Forms the top level of an AbZusetzungen payload. It carries Abrechnungszentrum and
 * Leistungserbringer header data, the billing month and year, a timestamp, and the Abrechnungen
 * array, whose elements each hold AbZusetzungen records.
 */
using Newtonsoft.Json;

namespace RalvaZo.Models.ExternalServices.MedicalPaymentServices.Optica.Services.Models
{
    public class MetadatenAbZusetzungen
    {
        [JsonProperty("ikAbrechnungszentrum", Required = Required.Always)]
        public string IkAbrechnungszentrum { get; set; }

        [JsonProperty("nameAbrechnungszentrum", Required = Required.Always)]
        public string NameAbrechnungszentrum { get; set; }

        [JsonProperty("leistungserbringerIk", Required = Required.Always)]
        public string LeistungserbringerIk { get; set; }

        [JsonProperty("kundenNummerAbrechnungszentrum", Required = Required.Always)]
        public string KundenNummerAbrechnungszentrum { get; set; }

        /// <summary>
        /// Month and year are separate required ints; nothing here checks their range.
        /// </summary>
        [JsonProperty("abrechnungsMonatAbrechnungszentrum", Required = Required.Always)]
        public int AbrechnungsMonatAbrechnungszentrum { get; set; }

        [JsonProperty("abrechnungsJahrAbrechnungszentrum", Required = Required.Always)]
        public int AbrechnungsJahrAbrechnungszentrum { get; set; }

        /// <summary>
        /// An optional count, read as sent. An absent key gives 0, and the class does not compare
        /// the count with the items in Abrechnungen.
        /// </summary>
        [JsonProperty("anzahlAbZusetzungen")]
        public int AnzahlAbZusetzungen { get; set; }

        [JsonProperty("zeitstempel", Required = Required.Always)]
        public string Zeitstempel { get; set; }

        [JsonProperty("abrechnungen")]
        public AbrechnungenAbZusetzungen[] Abrechnungen { get; set; }
    }
}
