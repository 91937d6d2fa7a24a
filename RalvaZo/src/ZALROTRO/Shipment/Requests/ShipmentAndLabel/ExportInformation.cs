using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace ZALROTRO.Shipment.Requests.ShipmentAndLabel
{
    public class ExportInformation
    {
        /// <summary>
        /// PostalCharges and Items start out non-null, so Required on Items passes even with zero
        /// items.
        /// </summary>
        public ExportInformation()
        {
            PostalCharges = new ShipmentCurrency();
            Items = new List<ShippingItem>();
        }

        /// <summary>
        /// Interne Nummer der versendenden Stelle
        /// Es dürfen Buchstaben, Ziffern, Leerzeichen und folgende Zeichen genutzt werden: / ` - | . , = _ + & : ; " $ § % _ * ( ) # ? !  
        /// Vorgaben:
        /// Optional (O),
        /// Max- (35),
        /// RegEx
        /// </summary>
        [MaxLength(35)]
        public string InvoiceNo { get; set; }

        /// <summary>
        /// Warenart der versendeten Artikel 
        /// 01 = zeitweilige Ausfuhr Deutschland 
        /// 02 = endgültige Ausfuhr Deutschland
        /// Vorgaben:
        /// Mandatory (M)
        /// Wert aus dem Array "Liste mit möglichen Warenarten"
        /// </summary>
        [Required]
        public string ExportType { get; set; }

        /// <summary>
        /// Zollzusätzliche Warenbeschreibung
        /// Es dürfen Buchstaben, Ziffern, Leerzeichen und folgende Zeichen genutzt werden: / ` - | . , = _ + & : ; " $ § % _ * ( ) # ? !  
        /// Vorgaben: 
        /// Optional (O), 
        /// Max- (80),
        /// RegEx
        /// </summary>
        [MaxLength(80)]
        public string ExportDescription { get; set; }

        /// <summary>
        /// Erfordernis eines Versandbändchen? (benötigte Dokumenten) 
        /// 01 for A in case of Electronic export notification empfänger Deutschland +
        /// 01 for C in case of Empfänger Großbritannien +
        /// 01 for H in case of Empfinger Italien/Frankreich/Spanien/Portugal /
        /// 01 for V in case of Empfänger Großbritannien Zollbrief M5
        /// Vorgaben:
        /// Optional (O),
        /// Wert aus dem Array "Zollrelevante Vermerke"
        /// </summary>
        public string ShippingConditions { get; set; }

        /// <summary>
        /// Genehmigungsnummer (Steuern und Zollgebühren vorauszahlen
        /// Es dürfen Buchstaben, Ziffern, Leerzeichen und folgende Zeichen genutzt werden: / ` - | . , = _ + & : ; " $ § % _ * ( ) # ? !  
        /// Vorgaben: 
        /// Optional (O),
        /// Max- (30),
        /// RegEx
        /// </summary>
        [MaxLength(30)]
        public string PermitNo { get; set; }

        /// <summary>
        /// Nacheweise von weiteren Behörden 
        /// Es dürfen Buchstaben, Ziffern, Leerzeichen und folgende Zeichen genutzt werden: / ` - | . , = _ + & : ; " $ § % _ * ( ) # ? !  
        /// Vorgaben: 
        /// Optional (O),
        /// Max- (30)
        /// RegEx
        /// </summary>
        [MaxLength(30)]
        public string AttestationNo { get; set; }

        /// <summary>
        /// Die elektronische Ausfuhranmeldung benötigt das Flag "HasElectronicExportNotification" = 1. 
        /// Eine Exportmeldung wird nur bei Lieferung außerhalb der EU verwendet!
        /// Vorgaben an die elektronische Exportmeldung:
        /// - gültige MRN (Movement Reference Number) 
        /// - HHL als Hausnummer, unabhängig von der in der Adresse angegebenen Hausnummer 
        /// - Straße mit mindestens 5 Zeichen 
        /// - Vollständige Zollinhaltsangaben 
        /// - max. 30 Zeichen je Zoll-Inhalt-Eintrag 
        /// - max. 140 Zoll-Inhalt-Einträge pro MRN 
        /// %20 Positionstrennung möglich (muss so eingegeben werden, sonst möglicherweise Umlaut-Fehler im Unterschriebenen)
        /// </summary>
        public bool HasElectronicExportNotification { get; set; }

        /// <summary>
        /// MRN = Movement Reference Number
        /// 34DE19REU83934N00
        /// Vorgaben:
        /// Optional (O),
        /// max. - (18),
        /// Aufbau der Zeichenkette (F) z.B. die Länge für ICE 4.6.x
        /// ICE 4.2.3 = 18 Zeichen und ICE 4.9.x = 34 Zeichen. 
        /// RegEx
        /// </summary>
        [MaxLength(18)]
        public string MRN { get; set; }

        /// <summary>
        /// Versendungskosten
        /// </summary>
        public ShipmentCurrency PostalCharges { get; set; }

        /// <summary>
        /// Zollamt angeben - 
        /// hinterlegte Liste kann vom wslf.ContactWebservice heruntergeladen werden.
        /// Es dürfen Buchstaben, Ziffern, Leerzeichen und folgende Zeichen genutzt werden: / ` - | . , = _ + & : ; " $ § % _ * ( ) # ? !  
        /// Vorgaben:
        /// Optional (O),
        /// Max- (35),
        /// RegEx
        /// </summary>
        [MaxLength(35)]
        public string OfficeOfOrigin { get; set; }

        /// <summary>
        /// Adressnummer (interne Referenznummer des Absenders).
        /// Vorgaben:
        /// Optional (O),
        /// Max- (35),
        /// RegEx
        /// </summary>
        [MaxLength(35)]
        public string ShipperCustomsRef { get; set; }

        /// <summary>
        /// Adressnummer (interne Referenznummer des Empfängers).
        /// Es dürfen Buchstaben, Ziffern, Leerzeichen und folgende Zeichen genutzt werden: / ` - | . , = _ + & : ; " $ § % _ * ( ) # ? !  
        /// Vorgaben:
        /// Optional (O),
        /// Max- (35),
        /// RegEx
        /// </summary>
        [MaxLength(35)]
        public string ConsigneeCustomsRef { get; set; }

        /// <summary>
        /// Array der Artikel bzw. Waren
        /// Mandatory (M),
        /// Array je Artikel für die Zollanmeldung
        /// 1:n
        /// </summary>
        [Required]
        public List<ShippingItem> Items { get; set; }
    }
}
