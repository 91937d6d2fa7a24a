using System.ComponentModel.DataAnnotations;

namespace ZALROTRO.Shipment.Requests.ShipmentAndLabel
{
    /// <summary>
    /// A post office as the destination; its id range starts at 401, not 100 as for Locker.
    /// </summary>
    public class Office
    {
        /// <summary>
        /// Name des Ortes der Postfiliale.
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
        /// Wie lautet die Filialnummer des gewünschten Ortes der Postfiliale.
        /// Ziffern sind erlaubt.
        /// Vorgaben: 
        /// Mandatory (M),
        /// Min- (401) und Max-Length (999), 
        /// </summary>
        [Required]
        [Range(401, 999)]
        public int RetailID { get; set; }

        /// <summary>
        /// Postnummer, wenn Checkdigitverfahren aktiv ist
        /// Ziffern sind erlaubt.
        /// Vorgaben:
        /// Optional (O),
        /// Min- (3) und Max-Length Postnummer
        /// </summary>
        [MinLength(3)]
        [MaxLength(10)]
        public string PostNumber { get; set; }

        /// <summary>
        /// Sofern für die Versandart erforderlich. Wird die E-Mail-Adresse des Empfängers nicht mit in diese Felder übernommen, und die Versandart benötigt die E-Mail-Adresse, wird eine Validierungsmeldung erzeugt!
        /// Vorgaben:
        /// Optional (O), 
        /// Min- (3) und Max-Length (80),
        /// RegEx 
        /// </summary>
        [MinLength(3)]
        [MaxLength(80)]
        public string Email { get; set; }

        /// <summary>
        /// In welcher Stadt ist der Ort?
        /// Es dürfen Buchstaben, Ziffern, Leerzeichen und folgende Zeichen genutzt werden: / ` - | . , = _ + & : ; " $ § % _ * ( ) # ? !  
        /// Vorgaben:
        /// Mandatory (M),
        /// Min- (1) und Max-Length (80),
        /// </summary>
        [Required(AllowEmptyStrings = true)]
        [MaxLength(80)]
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
