/*
 * Holds one differences record: document and invoice identifiers, ExterneKundennummer,
 * RezeptBruttoeingereicht, RezeptBruttokorrektur, Differenzbetrag and Grund, all required.
 * Instances form the Abrechnungen array of MetadatenDifferenzen.
 */
using Newtonsoft.Json;

namespace RalvaZo.Models.ExternalServices.MedicalPaymentServices.Optica.Services.Models
{
    public class AbrechnungenDifferenzen
    {
        [JsonProperty("belegIdAbrechnungszentrum", Required = Required.Always)]
        public string BelegIdAbrechnungszentrum { get; set; }

        [JsonProperty("belegIdLeistungserbringer", Required = Required.Always)]
        public string BelegIdLeistungserbringer { get; set; }

        [JsonProperty("rechnungIdLeistungserbringer", Required = Required.Always)]
        public string RechnungIdLeistungserbringer { get; set; }

        [JsonProperty("externeKundennummer", Required = Required.Always)]
        public string ExterneKundennummer { get; set; }

        [JsonProperty("rezeptBruttoeingereicht", Required = Required.Always)]
        public decimal RezeptBruttoeingereicht { get; set; }

        [JsonProperty("rezeptBruttokorrektur", Required = Required.Always)]
        public decimal RezeptBruttokorrektur { get; set; }

        /// <summary>
        /// Read as sent. The class neither computes this amount nor checks it against
        /// RezeptBruttoeingereicht and RezeptBruttokorrektur.
        /// </summary>
        [JsonProperty("differenzbetrag", Required = Required.Always)]
        public decimal Differenzbetrag { get; set; }

        [JsonProperty("grund", Required = Required.Always)]
        public string Grund { get; set; }
    }
}
