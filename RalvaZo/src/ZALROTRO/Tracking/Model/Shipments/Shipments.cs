/*
 * XmlSerializer models for a tracking response, which Tracker.GetShipmentsAsModel fills. The root,
 * the piece and the history entries all use elements named data, so only the nesting decides the
 * type. The root data maps to Shipments, and its child data maps to Shipment. Inside that, a data
 * wrapper holds data children, and each child becomes a StatusDetail. Nearly all content sits in
 * attributes. Typed attributes (bool, int, double) are converted on read: a value that does not
 * parse makes the whole deserialization throw, while an absent attribute leaves the type's
 * default. Status is a separate type that carries a subset of the piece attributes.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ZALROTRO.Tracking.Model.Shipments
{
    /// <summary>
    /// Outer data element. Code is read as an int, so an empty or non-numeric code attribute makes
    /// deserialization fail.
    /// </summary>
    [XmlRoot("data")]
    public class Shipments
    {
        [XmlAttribute("request-id")]
        public string Id { get; set; }
        [XmlAttribute("code")]
        public int Code { get; set; }
        [XmlAttribute("name")]
        public string Name { get; set; }
        /// <summary>
        /// The single child data element that holds the piece details; it is null when the response
        /// has none.
        /// </summary>
        [XmlElement("data")]
        public Shipment Shipment { get; set; }
    }

    /// <summary>
    /// One tracked piece, with sender, recipient, product, size and latest status, all read from
    /// attributes of the inner data element.
    /// </summary>
    public class Shipment
    {
        [XmlAttribute("name")]
        public string Name { get; set; }
        /// <summary>
        /// XML boolean: only true, false, 1 or 0 parse, and an absent attribute leaves false.
        /// </summary>
        [XmlAttribute("order-preferred-delivery-day")]
        public bool PreferredDeliveryDay { get; set; }
        [XmlAttribute("pslz-nr")]
        public string PslzNr { get; set; }
        /// <summary>
        /// The ruecksendung attribute is read into Reshipment under the same boolean rules.
        /// </summary>
        [XmlAttribute("ruecksendung")]
        public bool Reshipment { get; set; }
        [XmlAttribute("airway-bill-number")]
        public string AirwayBillNumber { get; set; }
        [XmlAttribute("domestic-id")]
        public string DomesticId { get; set; }
        [XmlAttribute("matchcode")]
        public string MatchCode { get; set; }
        [XmlAttribute("routing-code-ean")]
        public string RoutingCodeEAN { get; set; }
        [XmlAttribute("leitcode")]
        public string Leitcode { get; set; }
        [XmlAttribute("shipment-customer-reference")]
        public string ShipmentCustomerRefernce { get; set; }
        [XmlAttribute("piece-customer-reference")]
        public string PieceCustomerReference { get; set; }
        [XmlAttribute("searched-ref-no")]
        public string SearchedRefNo { get; set; }
        [XmlAttribute("searched-piece-code")]
        public string SearchedPieceCode { get; set; }
        [XmlAttribute("origin-country")]
        public string OriginCountry { get; set; }
        [XmlAttribute("dest-country")]
        public string DestCountry { get; set; }
        [XmlAttribute("standard-event-code")]
        public string StandardEventCode { get; set; }
        [XmlAttribute("ric")]
        public string Ric { get; set; }
        [XmlAttribute("ice")]
        public string Ice { get; set; }
        [XmlAttribute("division")]
        public string Division { get; set; }
        /// <summary>
        /// Read as a double even though it is named a flag. Parsing ignores culture, so 1.5 is
        /// accepted but 1,5 is not.
        /// </summary>
        [XmlAttribute("international-flag")]
        public double InternationalFlag { get; set; }
        /// <summary>
        /// Weight and the three size attributes are doubles with the same culture-independent
        /// parsing; no unit conversion happens here.
        /// </summary>
        [XmlAttribute("shipment-weight")]
        public double ShipmentWeight { get; set; }
        [XmlAttribute("shipment-height")]
        public double ShipmentHeight { get; set; }
        [XmlAttribute("shipment-width")]
        public double ShipmentWidth { get; set; }
        [XmlAttribute("shipment-length")]
        public double ShipmentLength { get; set; }
        [XmlAttribute("upu")]
        public string Upu { get; set; }
        [XmlAttribute("recipient-id-text")]
        public string RecipientIdText { get; set; }
        /// <summary>
        /// Integer attribute: absent gives 0, while empty or non-numeric text throws during
        /// deserialization.
        /// </summary>
        [XmlAttribute("recipient-id")]
        public int RecipientId { get; set; }
        [XmlAttribute("delivery-event-flag")]
        public int DeliveryEventFlag { get; set; }
        [XmlAttribute("product-name")]
        public string ProductName { get; set; }
        [XmlAttribute("product-key")]
        public string ProductKey { get; set; }
        [XmlAttribute("product-code")]
        public string ProductCode { get; set; }
        [XmlAttribute("shipper-address")]
        public string ShipperAddress { get; set; }
        [XmlAttribute("shipper-city")]
        public string ShipperCity { get; set; }
        [XmlAttribute("shipper-street")]
        public string ShipperStreet { get; set; }
        [XmlAttribute("shipper-name")]
        public string ShipperName { get; set; }
        /// <summary>
        /// The pan-recipient attributes are kept apart from the recipient ones below and are passed
        /// through as plain strings.
        /// </summary>
        [XmlAttribute("pan-recipient-postalcode")]
        public string PanRecipientPostalcode { get; set; }
        [XmlAttribute("pan-recipient-address")]
        public string PanRecipientAddress { get; set; }
        [XmlAttribute("pan-recipient-city")]
        public string PanRecipientCity { get; set; }
        [XmlAttribute("pan-recipient-street")]
        public string PanRecipientStreet { get; set; }
        [XmlAttribute("pan-recipient-name")]
        public string PanRecipientName { get; set; }
        [XmlAttribute("recipient-city")]
        public string RecipientCity { get; set; }
        [XmlAttribute("recipient-street")]
        public string RecipientStreet { get; set; }
        [XmlAttribute("recipient-name")]
        public string RecipientName { get; set; }
        [XmlAttribute("short-status")]
        public string ShortStatus { get; set; }
        [XmlAttribute("status")]
        public string Status { get; set; }
        /// <summary>
        /// The timestamp stays raw text; no date parsing happens, so its format is whatever the
        /// service sends.
        /// </summary>
        [XmlAttribute("status-timestamp")]
        public string StausTimestamp { get; set; }
        [XmlAttribute("status-liste")]
        public int StatusListe { get; set; }
        [XmlAttribute("event-country")]
        public string EventCountry { get; set; }
        [XmlAttribute("event-location")]
        public string EventLocation { get; set; }
        [XmlAttribute("piece-code")]
        public string PieceCode { get; set; }
        [XmlAttribute("identifier-type")]
        public int IdentifierType { get; set; }
        [XmlAttribute("piece-identifier")]
        public string PieceIdentifier { get; set; }
        [XmlAttribute("shipment-code")]
        public string ShipmentCode { get; set; }
        [XmlAttribute("piece-id")]
        public string PieceId { get; set; }
        /// <summary>
        /// Parsed as an int like the other numeric codes; its meaning is not interpreted here.
        /// </summary>
        [XmlAttribute("error-status")]
        public int ErrorStatus { get; set; }
        /// <summary>
        /// History list: a data wrapper element whose data children each become a StatusDetail,
        /// kept in document order. GetShipmentStatusList reads EventText from each entry. The list
        /// stays null when the wrapper is missing.
        /// </summary>
        [XmlArray("data")]
        [XmlArrayItem("data")]
        public List<StatusDetail> StatusShipment { get; set; }
    }

    /// <summary>
    /// One history event read from attributes; unlike Shipment, it has no nested elements.
    /// </summary>
    public class StatusDetail
    {
        [XmlAttribute("name")]
        public string Name { get; set; }
        [XmlAttribute("ruecksendung")]
        public bool Reshipment { get; set; }
        [XmlAttribute("ric")]
        public string Ric { get; set; }
        [XmlAttribute("ice")]
        public string Ice { get; set; }
        [XmlAttribute("event-country")]
        public string EventCountry { get; set; }
        [XmlAttribute("event-location")]
        public string EventLocation { get; set; }
        [XmlAttribute("event-short-status")]
        public string EventShortStatus { get; set; }
        [XmlAttribute("event-text")]
        public string EventText { get; set; }
        [XmlAttribute("event-status")]
        public string EventStatus { get; set; }
        /// <summary>
        /// Raw timestamp text, as in Shipment.
        /// </summary>
        [XmlAttribute("event-timestamp")]
        public string EventTimestamp { get; set; }
       
    }

    /// <summary>
    /// A smaller attribute set for a piece. Here leitcode maps to LeadCode, while Shipment maps it
    /// to Leitcode.
    /// </summary>
    public class Status
    {
        [XmlAttribute("name")]
        public string Name { get; set; }
        [XmlAttribute("order-preferred-delivery-day")]
        public bool OrderPreferredDeliveryDay { get; set; }
        [XmlAttribute("pslz-nr")]
        public string PslzNr { get; set; }
        [XmlAttribute("ruecksendung")]
        public bool Reshipment { get; set; }
        [XmlAttribute("routing-code-ean")]
        public string RoutingCodeEan { get; set; }
        [XmlAttribute("leitcode")]
        public string LeadCode { get; set; }
        [XmlAttribute("piece-identifier")]
        public string PieceIdentifier { get; set; }
        [XmlAttribute("piece-id")]
        public string PieceId { get; set; }
        /// <summary>
        /// The attribute name starts with an underscore and must match exactly for the value to be
        /// read.
        /// </summary>
        [XmlAttribute("_build-time")]
        public string BuildTime { get; set; }
    }
}
