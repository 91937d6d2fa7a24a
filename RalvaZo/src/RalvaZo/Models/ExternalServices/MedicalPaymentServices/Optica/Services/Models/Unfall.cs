/*
 * An optional object on DownloadRezept. Absent keys leave Unfalltag at DateTime.MinValue and Bvg
 * false, so an absent Bvg cannot be told apart from a sent false.
 */
using Newtonsoft.Json;
using System;

namespace RalvaZo.Models.ExternalServices.MedicalPaymentServices.Optica.Services.Models
{
    public class Unfall
    {
        [JsonProperty("unfallkennzeichen")]
        public string Unfallkennzeichen { get; set; }

        [JsonProperty("unfalltag")]
        public DateTime Unfalltag { get; set; }

        [JsonProperty("bvg")]
        public bool Bvg { get; set; }
    }
}
