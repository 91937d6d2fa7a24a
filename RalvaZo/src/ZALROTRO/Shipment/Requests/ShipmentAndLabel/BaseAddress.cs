using System.ComponentModel.DataAnnotations;

namespace ZALROTRO.Shipment.Requests.ShipmentAndLabel
{
    /// <summary>
    /// The limits of 50 for each field below are checked one field at a time; no attribute here
    /// checks the combined length of the name and street fields.
    /// </summary>
    public class BaseAddress
    {
        /// <summary>
        /// Die Gesamtlänge der verfügbaren Adressfelder Name1, Name2, Name3, Straße/AddressStreet und Hausnummer/AddressHouse darf 50 nicht überschreiten. 
        /// Die Länge ergibt sich aus der Summe der einzelnen Feldlängen je angefangene 35 Zeichen pro Feld.
        /// Beispiel: Jedes Feld ist 1 Zeichen gefüllt, so ergeben sich 5 Felder * 1 Angefangene 35 Zeichen = Gesamtlänge von 5 bei einem erlaubten Maximum von 50 (gleich einen Wert von 7).
        /// </summary>
        
        /// <summary>
        /// Wie soll der Name des Abholortes lauten?
        /// Es dürfen Buchstaben, Ziffern, Leerzeichen und folgende Zeichen genutzt werden: / ` - | . , = _ + & : ; " $ § % _ * ( ) # ? !  
        /// Vorgaben:
        /// Mandatory (M),
        /// Min- (1) und Max-Length (50),
        /// RegEx
        /// </summary>
        [Required]
        [MinLength(1)]
        [MaxLength(50)]
        public string Name1 { get; set; }

        /// <summary>
        /// Wie soll der Name des Abholortes lauten?
        /// Es dürfen Buchstaben, Ziffern, Leerzeichen und folgende Zeichen genutzt werden: / ` - | . , = _ + & : ; " $ § % _ * ( ) # ? !  
        /// Vorgaben:
        /// Optional (O),
        /// Min- (1) und Max-Length (50) je nach Umfang der übrigen Felder,
        /// RegEx
        /// </summary>
        [MinLength(1)]
        [MaxLength(50)]
        public string Name2 { get; set; }

        /// <summary>
        /// Wie soll der Name des Abholortes lauten?
        /// Es dürfen Buchstaben, Ziffern, Leerzeichen und folgende Zeichen genutzt werden: / ` - | . , = _ + & : ; " $ § % _ * ( ) # ? !  
        /// Vorgaben:
        /// Optional (O),
        /// Min- (1) und Max-Length (50) je nach Umfang der übrigen Felder,
        /// RegEx
        /// </summary>
        [MinLength(1)]
        [MaxLength(50)]
        public string Name3 { get; set; }

        /// <summary>
        /// Wie heißt die Straße?
        /// Es dürfen Buchstaben, Ziffern, Leerzeichen und folgende Zeichen genutzt werden: / ` - | . , = _ + & : ; " $ § % _ * ( ) # ? !  
        /// Vorgaben:
        /// Mandatory (M),
        /// Min- (1) und Max-Length (50) je nach Umfang der übrigen Felder,
        /// RegEx
        /// </summary>
        [Required]
        [MinLength(1)]
        [MaxLength(50)]
        public string AddressStreet { get; set; }

        /// <summary>
        /// Welche Hausnummer hat der Ort? Kann weggelassen werden, wenn die Straße die Hausnummer enthält. Beispiel "Alexanderstraße 1" oder "1  Alexanderstraße"
        /// Es dürfen Buchstaben, Ziffern, Leerzeichen und folgende Zeichen genutzt werden: / ` - | . , = _ + & : ; " $ § % _ * ( ) # ? !  
        /// Vorgaben:
        /// Optional (O),
        /// Min- (1) und Max-Length (10) je nach Umfang der übrigen Felder,
        /// RegEx
        /// </summary>
        [MinLength(1)]
        [MaxLength(10)]
        public string AddressHouse { get; set; }

        /// <summary>
        /// Wie lautet die Postleitzahl?
        /// Ziffern sind erlaubt.
        /// Vorgaben:
        /// Optional (O),
        /// Min- (3) und Max-Length (10),
        /// </summary>
        [MinLength(3)]
        [MaxLength(10)]
        public string PostalCode { get; set; }

        /// <summary>
        /// In welcher Stadt ist der Ort?
        /// Es dürfen Buchstaben, Ziffern, Leerzeichen und folgende Zeichen genutzt werden: / ` - | . , = _ + & : ; " $ § % _ * ( ) # ? !  
        /// Vorgaben:
        /// Mandatory (M),
        /// Min- (1) und Max-Length (40),
        /// </summary>
        [Required]
        [MinLength(1)]
        [MaxLength(40)]
        public string City { get; set; }

        /// <summary>
        /// In welchem Land ist der Ort?
        /// Erlaubte Werte sind im ISO-Standard in Großbuchstaben anzugeben (z.B. DE oder DEU statt de oder deu).
        /// Vorgaben:
        /// Mandatory (M),
        /// ISO Code - https://de.wikipedia.org/wiki/ISO-3166-1-Kodierliste
        /// </summary>
        [Required]
        public string Country { get; set; }

        /// <summary>
        /// Name des Kontaktes.
        /// Es dürfen Buchstaben, Ziffern, Leerzeichen und folgende Zeichen genutzt werden: / ` - | . , = _ + & : ; " $ § % _ * ( ) # ? !  
        /// Vorgaben:
        /// Mandatory (M),
        /// Min- (3) und Max-Length (80),
        /// RegEx
        /// </summary>
        [MinLength(3)]
        [MaxLength(80)]
        public string ContactName { get; set; }

        /// <summary>
        /// E-Mail-Adresse für Benachrichtigungen wie PreInfo und Track&Trace
        /// Vorgaben:
        /// Mandatory (M),
        /// Min- (3) und Max-Length (80)
        /// RegEx
        /// </summary>
        [MinLength(3)]
        [MaxLength(80)]
        public string Email { get; set; }
    }
}
