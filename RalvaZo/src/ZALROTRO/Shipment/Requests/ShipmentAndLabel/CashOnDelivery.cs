using System.ComponentModel.DataAnnotations;

namespace ZALROTRO.Shipment.Requests.ShipmentAndLabel
{
    public class CashOnDelivery
    {
        /// <summary>
        /// Amount and BankAccount are created up front, so they get serialized, and their Required
        /// rules apply once validated, even when cash on delivery is not used.
        /// </summary>
        public CashOnDelivery()
        {
            Amount = new ShipmentCurrency();
            BankAccount = new BankAccount();
        }
        /// <summary>
        /// Eingabe des Wertes für die Nachnahme
        /// </summary>
        public ShipmentCurrency Amount { get; set; }

        /// <summary>
        /// Bankverbindung des Nehmers für die Nachnahme.
        /// Vorgaben:
        /// Mandatory (M).
        /// </summary>
        public BankAccount BankAccount { get; set; }

        /// <summary>
        /// Verwendungszweck oder Dienststelle.
        /// Es dürfen Buchstaben, Ziffern, Leerzeichen und folgende Zeichen genutzt werden: / ` - | . , = _ + & : ; " $ § % _ * ( ) # ? !  
        /// Vorgaben:
        /// Optional (O),
        /// Max- (35),
        /// RegEx
        /// </summary>
        [MaxLength(35)]
        public string AccountReference { get; set; }

        /// <summary>
        /// Überweisungshinweis.
        /// Es dürfen Buchstaben, Ziffern, Leerzeichen und folgende Zeichen genutzt werden: / ` - | . , = _ + & : ; " $ § % _ * ( ) # ? !  
        /// Vorgaben:
        /// Optional (O),
        /// Max- (35),
        /// RegEx
        /// </summary>
        [MaxLength(35)]
        public string TransferNote1 { get; set; }

        /// <summary>
        /// Überweisungshinweis.
        /// Es dürfen Buchstaben, Ziffern, Leerzeichen und folgende Zeichen genutzt werden: / ` - | . , = _ + & : ; " $ § % _ * ( ) # ? !  
        /// Vorgaben:
        /// Optional (O),
        /// Max- (35),
        /// RegEx  
        /// </summary>
        [MaxLength(35)]
        public string TransferNote2 { get; set; }
    }
}
