/*
 * Describes the outcome for one line, identified by LineIndex, with a required Status and an
 * optional BelegIdLeistungserbringer, Errors and ErrorCode.
 */
using Newtonsoft.Json;

namespace RalvaZo.Models.ExternalServices.MedicalPaymentServices.Optica.Services.Models
{
    public class AbrechnungszeileResponse
    {
        [JsonProperty("lineIndex", Required = Required.Always)]
        public int LineIndex { get; set; }

        [JsonProperty("status", Required = Required.Always)]
        public string Status { get; set; }

        [JsonProperty("belegIdLeistungserbringer")]
        public string BelegIdLeistungserbringer { get; set; }

        /// <summary>
        /// Null, not empty, when the key is absent.
        /// </summary>
        [JsonProperty("errors")]
        public string[] Errors { get; set; }

        [JsonProperty("errorCode")]
        public string ErrorCode { get; set; }
    }
}
