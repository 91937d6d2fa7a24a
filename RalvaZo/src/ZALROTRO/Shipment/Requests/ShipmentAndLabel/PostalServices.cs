using System.ComponentModel.DataAnnotations;

namespace ZALROTRO.Shipment.Requests.ShipmentAndLabel
{
    public class PostalServices
    {
        /// <summary>
        /// All four nested services are created up front, so they are serialized, and their own
        /// Required rules apply once validated, even when the service is not booked.
        /// </summary>
        public PostalServices()
        {
            Identy = new ReceiverIdentyCheck();
            AdditionalInsurance = new ShipmentCurrency();
            CashOnDelivery = new CashOnDelivery();
            DhlRetoure = new DHLShipmentRetoure();
        }

        /// <summary>
        /// Angegebene Nachbarn.
        /// Es dürfen Buchstaben, Ziffern, Leerzeichen und folgende Zeichen genutzt werden: / ` - | . , = _ + & : ; " $ § % _ * ( ) # ? !  
        /// Vorgaben: 
        /// Optional (O),
        /// Max- (100),
        /// RegEx 
        /// </summary>
        [MaxLength(100)]
        public string PreferredNeighbour { get; set; }

        /// <summary>
        /// Abstellort bei Briefkasteneinwurf.
        /// Es dürfen Buchstaben, Ziffern, Leerzeichen und folgende Zeichen genutzt werden: / ` - | . , = _ + & : ; " $ § % _ * ( ) # ? !  
        /// Vorgaben: 
        /// Optional (O),
        /// Max- (100)
        /// RegEx
        /// </summary>
        [MaxLength(100)]
        public string PreferredLocation { get; set; }

        /// <summary>
        /// Wird bei der PostalServicesVisualCheckOfAge-Versandart der Mindestalter zur Übergabe des Inhaltes an den Empfänger verwendet.
        /// Personen unter 16 Jahre dürfen z.B. keinen Alkohol im Versand erhalten, von daher hohe gesetzliche Mindestanforderung.</
        /// Vorgaben: 
        /// Optional (O),
        /// Wert aus dem Array "Liste VisualCheckOfAge"
        /// </summary>
        public string VisualCheckOfAge { get; set; }

        /// <summary>
        /// Persönliche Übergabe nur an Empfänger der Sendung.
        /// Vorgaben: 
        /// Optional (O),
        /// Wert: true/1 oder false/0.
        /// </summary>
        public bool NamedPersonOnly { get; set; }

        /// <summary>
        /// Der Identifikationsvorgang dient der Altersfeststellung.
        /// </summary>
        public ReceiverIdentyCheck Identy { get; set; }

        /// <summary>
        /// Bestätigung der Sendung im Sendungsverfolgungssystem gewünscht. Unterzeichnt wird der Beleg bei Lieferung vom Empfänger oder einem Bevollmächtigten.
        /// Vorgaben: 
        /// Optional (O),
        /// Wert: true/1 oder false/0.
        /// </summary>
        public bool SignedForByRecipent { get; set; }

        /// <summary>
        /// Verhalten bei der Zustellung(Sonderbehandlung).
        /// Es dürfen Buchstaben, Ziffern, Leerzeichen und folgende Zeichen genutzt werden: / ` - | . , = _ + & : ; " $ § % _ * ( ) # ? !  
        /// Vorgaben: 
        /// Optional (O),
        /// Wert aus dem Array "Liste mit Verhalten bei der Zustellung"
        /// </summary>
        public string Endorsement { get; set; }

        /// <summary>
        /// Bei de=abc steht hier die Abkürzung des Wochentages.
        /// Vorgaben:
        /// Optional (O),
        /// Wert aus dem Array "Liste Postalische Dienstleistung PreferredDay"
        /// </summary>
        public string PreferredDay { get; set; }

        /// <summary>
        /// Soll die Nachbarbbestellung mit dieser Angabe unterdrückt werden?
        /// z.Bsp.: bei wertvollen Gegenständen
        /// Vorgaben: 
        /// Optional (O),
        /// Wert: true/1 oder false/0.
        /// </summary>
        public bool NoNeighbourDelivery { get; set; }

        /// <summary>
        /// Wird bei der Versandart PostalServicesBulkyGoods;(Sperrgut) (Versand über neutrales Stückgut - als Kleber wird die Zusatzleistungsposition "Sperrgut" automatisch gesetzt) der Versicherungswert (nach § 431 HGB) des Inhaltes erfasst.
        /// </summary>
        public ShipmentCurrency AdditionalInsurance { get; set; }

        /// <summary>
        /// Sperrgut wird (als Ersatz zur Exportanmeldung) im gesonderten Stückgutversand über neutrales Stückgut versendet.
        /// Es ist zwingend Der Wert aus dem Array "Dienstleistungen Versicherungen" zu verwenden!
        /// Empfohlen wird die Verwendung des maximalen Versicherungswertes gemäß § 431 HGB.
        /// </summary>
        public bool BulkyGoods { get; set; }

        /// <summary>
        /// Bankverbindung des Nehmers für die Nachnahme.
        /// Vorgaben:
        /// Mandatory (M)
        /// </summary>
        public CashOnDelivery CashOnDelivery { get; set; }

        /// <summary>
        /// Vorgaben wie Positionen einzupacken und die Art des Versandes.
        /// </summary>
        public string IndividualSenderRequirement { get; set; }

        /// <summary>
        /// Sendung über Expressdienst versenden.
        /// Vorgaben:
        /// Optional (O),
        /// Wert: true/1 oder false/0.
        /// Achtung: Bei Overnight-, Economy- und Sameday-Produkten wird die Sendung automatisch als Premium deklariert!
        /// </summary>
        public bool Premium { get; set; }

        /// <summary>
        /// Sendung an die nächste DHL Paket-Annahmestelle liefern.
        /// Vorgaben: 
        /// Optional (O),
        /// Wert: true/1 oder false/0.
        /// </summary>
        public bool ClosestDopPoint { get; set; }

        /// <summary>
        /// Abwickeln der Rücksendungen an eine Postfiliale (nur bis 2 kg.).
        /// Es dürfen Buchstaben, Ziffern, Leerzeichen und folgende Zeichen genutzt werden: / ` - | . , = _ + & : ; " $ § % _ * ( ) # ? !  
        /// Vorgaben:
        /// Optional (O),
        /// Wert: Eingabe ident denen der Filialen (ww, 06-wf, 061, 061-104)
        /// </summary>
        public string ParcelOutletRouting { get; set; }

        /// <summary>
        /// Sendung als Retoure behandeln, sofern der Empfänger die Sendung annehmen muss und eine Einbuchung im System nur durch den Empfänger erfolgt und der Absender in der Exportdaten-Maske die MRN eingegeben hat. Hierbei handelt es sich um eine komplizierte DHL-WeltPaket-Routine - details Versandbedingungen nachlesen.
        /// </summary>
        public DHLShipmentRetoure DhlRetoure { get; set; }

        /// <summary>
        /// Sendungserfassung im Auftrag für die Deutsche Post.
        /// </summary>
        public bool PostalDeliveryDutyPaod { get; set; }
    }
}
