using System.ComponentModel.DataAnnotations;

namespace ZALROTRO.Shipment.Requests.ShipmentAndLabel
{
    /// <summary>
    /// A parcel locker as the destination, with its own address fields.
    /// </summary>
    public class Locker
    {

        /// <summary>
        /// Name des Ortes des Briefkastens.
        /// Es dürfen Buchstaben, Ziffern, Leerzeichen und folgende Zeichen genutzt werden: / ` - | . , = _ + & : ; " $ § % _ * ( ) # ? !  
        /// Vorgaben:
        /// Mandatory (M),
        /// Min- (1) und Max-Length (50),
        /// RegEx
        /// </summary>
        [Required]
        [MinLength(1)]
        [MaxLength(50)]
        public string Name { get; set; }

        /// <summary>
        /// Packstationsnummer.
        /// Ziffern sind erlaubt.
        /// Vorgaben:
        /// Mandatory (M),
        /// Min- (100) und Max-Length (999),
        /// </summary>
        [Required]
        [Range(100, 999)]
        public int LockerId { get; set; }

        /// <summary>
        /// Postnummer, wenn Checkdigitverfahren aktiv ist
        /// Ziffern sind erlaubt.
        /// Vorgaben:
        /// Mandatory (M),
        /// Min- und Max-Length je nach Postnummer</
        /// </summary>
        [Required]
        public string PostNumber { get; set; }

        /// <summary>
        /// In welcher Stadt ist der Ort?
        /// Es dürfen Buchstaben, Ziffern, Leerzeichen und folgende Zeichen genutzt werden: / ` - | . , = _ + & : ; " $ § % _ * ( ) # ? !  
        /// Vorgaben:
        /// Mandatory (M),
        /// Min- (1) und Max-Length (40),
        /// </summary>
        [Required(AllowEmptyStrings = true)]
        [MaxLength(40)]
        public string City { get; set; }

        /// <summary>
        /// In welchem Land ist der Ort?
        /// Erlaubte Werte sind im ISO-Standard in Großbuchstaben anzugeben (z.B. DE oder DEU statt de oder deu).
        /// Vorgaben:
        /// Mandatory (M),
        /// ISO Code - https://de.wikipedia.org/wiki/ISO-3166-1-Kodierliste
        /// </summary>
        public string Country { get; set; }

        /// <summary>
        /// Wie lautet die Postleitzahl?
        /// Ziffern sind erlaubt.
        /// Vorgaben:
        /// Mandatory (M)
        /// Min- (3) und Max-Length (10)
        /// </summary>
        [Required]
        [MinLength(3)]
        [MaxLength(10)]
        public string PostalCode { get; set; }
    }
}
