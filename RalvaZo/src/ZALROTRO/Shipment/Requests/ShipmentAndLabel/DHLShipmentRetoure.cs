using System.ComponentModel.DataAnnotations;

namespace ZALROTRO.Shipment.Requests.ShipmentAndLabel
{
    public class DHLShipmentRetoure
    {
        /// <summary>
        /// ReturnAddress is created up front and is never null on a new instance.
        /// </summary>
        public DHLShipmentRetoure()
        {
            ReturnAddress = new ShipmentReturnAddress();
        }
        /// <summary>
        /// 14-stellige DHL-Abrechnungsnummer.
        /// Vorgaben:
        /// Mandatory (M).
        /// </summary>
        [Required]
        public string BillingNumber { get; set; }

        /// <summary>
        /// Kundenreferenz zur Sendungsnummer des Hinweises.
        /// Es dürfen Buchstaben, Ziffern, Leerzeichen und folgende Zeichen genutzt werden: / ` - | . , = _ + & : ; " $ § % _ * ( ) # ? !  
        /// Vorgaben: 
        /// Optional (O),
        /// Max- (50),
        /// RegEx 
        /// </summary>
        [MaxLength(50)]
        public string RefNo { get; set; }
        /// <summary>
        /// No annotation here, so validation does not look into the return address.
        /// </summary>
        public ShipmentReturnAddress ReturnAddress { get; set; }
    }
}
