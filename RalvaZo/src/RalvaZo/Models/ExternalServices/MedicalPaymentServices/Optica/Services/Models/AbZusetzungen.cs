/*
 * Maps one AbZusetzungen record to and from JSON through Newtonsoft attributes. The JsonProperty
 * key, not the C# property name, is what appears in the JSON. Instances sit in the AbZusetzungen
 * array of AbrechnungenAbZusetzungen, and each carries a Kostentraeger and a RechnungAbZusetzungen
 * as nested objects.
 */
using Newtonsoft.Json;

namespace RalvaZo.Models.ExternalServices.MedicalPaymentServices.Optica.Services.Models
{
    public class AbZusetzungen
    {
        /// <summary>
        /// Required.Always makes Newtonsoft throw a JsonSerializationException when this key is
        /// missing or null on deserialization, and also when a null value is serialized. The same
        /// holds for every property marked this way below.
        /// </summary>
        [JsonProperty("abZusetzungsId", Required = Required.Always)]
        public string AbZusetzungsId { get; set; }

        /// <summary>
        /// Optional: a missing key leaves the property null.
        /// </summary>
        [JsonProperty("belegIdAbrechnungszentrum")]
        public string BelegIdAbrechnungsZentrum { get; set; }

        [JsonProperty("belegIdLeistungserbringer", Required = Required.Always)]
        public string BelegidLeistungserbringer { get; set; }

        [JsonProperty("rechnungIdLeistungserbringer", Required = Required.Always)]
        public string RechnungIdLeistungserbringer { get; set; }

        [JsonProperty("abZusetzungsart", Required = Required.Always)]
        public string AbZusetzungsart { get; set; }

        /// <summary>
        /// Because it is required, a JSON null here throws rather than becoming 0. Being decimal,
        /// an amount such as 0.10 stays exact.
        /// </summary>
        [JsonProperty("abZusetzungsBetrag", Required = Required.Always)]
        public decimal AbZusetzungsBetrag { get; set; }

        [JsonProperty("abZusetzungsHerkunft", Required = Required.Always)]
        public string AbZusetzungsHerkunft { get; set; }

        [JsonProperty("kennzeichenMehrwertsteuer", Required = Required.Always)]
        public string KennzeichenMehrwertsteuer { get; set; }

        [JsonProperty("mehrwertsteuerSatz", Required = Required.Always)]
        public decimal MehrwertsteuerSatz { get; set; }

        [JsonProperty("begruendungsTextSchluesselc", Required = Required.Always)]
        public string BegruendungsTextSchluessel { get; set; }

        [JsonProperty("begruendungsText", Required = Required.Always)]
        public string BegruendungsText { get; set; }

        /// <summary>
        /// Optional nested objects. An absent or null key leaves these references null, so callers
        /// must check them before reading their fields.
        /// </summary>
        [JsonProperty("kostentraeger")]
        public Kostentraeger Kostentraeger { get; set; }

        [JsonProperty("rechnung")]
        public RechnungAbZusetzungen Rechnung { get; set; }

        [JsonProperty("externeKundennummer", Required = Required.Always)]
        public string ExterneKundennummer { get; set; }
    }
}
