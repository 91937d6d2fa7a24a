/*
 * Wraps a single UploadRezept under the required key rezept, so serializing an instance whose
 * Rezept is null throws.
 */
using Newtonsoft.Json;

namespace RalvaZo.Models.ExternalServices.MedicalPaymentServices.Optica.Services.Models
{
    public class Abrechnungszeile
    {
        [JsonProperty("rezept", Required = Required.Always)]
        public UploadRezept Rezept { get; set; }
    }
}
