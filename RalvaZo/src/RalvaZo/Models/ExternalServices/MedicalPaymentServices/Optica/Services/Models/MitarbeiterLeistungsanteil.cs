/*
 * Pairs a MitarbeiterNummer with an Anzahl inside DownloadLeistungen; both ints default to 0 when
 * their keys are absent.
 */
using Newtonsoft.Json;

namespace RalvaZo.Models.ExternalServices.MedicalPaymentServices.Optica.Services.Models
{
    public class MitarbeiterLeistungsanteil
    {
        [JsonProperty("mitarbeiterNummer")]
        public int MitarbeiterNummer { get; set; }
        [JsonProperty("anzahl")]
        public int Anzahl { get; set; }
    }
}
