using System.ComponentModel.DataAnnotations;

namespace ZALROTRO.Shipment.Requests.ShipmentAndLabel
{
    public class CreateShipmentAndDocumentRequest
    {
        /// <summary>
        /// Was für ein Profiel soll verwendent werden?
        /// Vorgaben:
        /// Mandatory (M)
        /// </summary>
        [Required]
        [MaxLength(35)]
        public string Profil { get; set; }

        /// <summary>
        /// Welche Sendungen sollen erstellt werden?
        /// Vorgabe:
        /// Mandatory (M)
        /// Onetime (1)
        /// Max- (30) = max. 30 Sendungen pro Request
        /// </summary>
        [Required]
        [MaxLength(30)]  
        public BaseShipments[] Shipments { get; set; }
    }
}
