/*
 * Groups the AbZusetzungen records under one RechnungsnummerAbrechnungszentrum, as an element of
 * MetadatenAbZusetzungen.Abrechnungen.
 */
using Newtonsoft.Json;
using System;

namespace RalvaZo.Models.ExternalServices.MedicalPaymentServices.Optica.Services.Models
{
    public class AbrechnungenAbZusetzungen
    {
        [JsonProperty("rechnungsnummerAbrechnungszentrum")]
        public string RechnungsnummerAbrechnungszentrum { get; set; }

        /// <summary>
        /// Not required and non-nullable, so a missing key yields DateTime.MinValue.
        /// </summary>
        [JsonProperty("rechnungsdatumAbrechnungszentrum")]
        public DateTime RechnungsdatumAbrechnungszentrum { get; set; }

        [JsonProperty("abZusetzungen")]
        public AbZusetzungen[] AbZusetzungen { get; set; }
    }
}
