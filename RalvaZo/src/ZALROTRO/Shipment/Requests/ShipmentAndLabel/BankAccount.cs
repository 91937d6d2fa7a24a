using System.ComponentModel.DataAnnotations;

namespace ZALROTRO.Shipment.Requests.ShipmentAndLabel
{
    public class BankAccount
    {
        /// <summary>
        /// Kontoinhaber.
        /// Es dürfen Buchstaben, Ziffern, Leerzeichen und folgende Zeichen genutzt werden: / ` - | . , = _ + & : ; " $ § % _ * ( ) # ? !  
        /// Vorgaben:
        /// Mandatory (M),
        /// Min- (O) oder Max-Length (80),
        /// RegEx
        /// </summary>
        [Required(AllowEmptyStrings = true)]
        [MaxLength(80)]
        public string AccountHolder { get; set; }

        /// <summary>
        /// Name der Bank.
        /// Es dürfen Buchstaben, Ziffern, Leerzeichen und folgende Zeichen genutzt werden: / ` - | . , = _ + & : ; " $ § % _ * ( ) # ? !  
        /// Vorgaben:
        /// Optional (O),
        /// Max- (80),
        /// RegEx
        /// </summary>
        [MaxLength(80)]
        public string BankName { get; set; }

        /// <summary>
        /// IBAN zu dem Konto.
        /// Vorgaben:
        /// Mandatory (M)
        /// </summary>
        [Required]
        public string Iban { get; set; }

        /// <summary>
        /// Bank-Identifier-Code.
        /// Vorgaben:
        /// Optional (O)
        /// </summary>
        public string Bic { get; set; }
    }

}
