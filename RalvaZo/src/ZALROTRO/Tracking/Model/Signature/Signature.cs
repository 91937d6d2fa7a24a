/*
 * XmlSerializer models for a signature response, which Tracker.GetSignatureModel fills: the root
 * data element maps to Signature and its child data element maps to SignatureData.
 */
using System.Xml.Serialization;

namespace ZALROTRO.Tracking.Model.Signature
{
    [XmlRoot(ElementName="data")]
    public class Signature
    {
        [XmlAttribute(AttributeName="name")]
        public string Name { get; set; }
        /// <summary>
        /// Code is text here, unlike the int code in Shipments, so any value is accepted.
        /// </summary>
        [XmlAttribute(AttributeName="code")]
        public string Code { get; set; }
        [XmlAttribute(AttributeName="request-id")]
        public string RequestId { get; set; }
        [XmlElement(ElementName="data")]
        public SignatureData SignatureData { get; set; }
    }

    public class SignatureData
    {
        [XmlAttribute(AttributeName="name")]
        public string Name { get; set; }
        [XmlAttribute(AttributeName="searched-piece-code")]
        public string SearchPieceCode { get; set; }
        [XmlAttribute(AttributeName="event-date")]
        public string EventDate { get; set; }
        [XmlAttribute(AttributeName="mime-type")]
        public string MimeType { get; set; }
        /// <summary>
        /// Base64 image text; Tracker.SaveSignature decodes it and writes the bytes to a .gif file.
        /// </summary>
        [XmlAttribute(AttributeName="image")]
        public string Base64SignatureGIFString { get; set; }
    }
}
