using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using ZALROTRO.Services.TrackingServices;
using ZALROTRO.Tracking.Model.Shipments;
using ZALROTRO.Tracking.Requests;
using ZALROTRO.Tracking.Model.Signature;

namespace ZALROTRO.Tracking
{
    /// <summary>
    /// Fetches tracking and signature XML for one piece code per call and maps the replies onto the
    /// Shipments and Signature models.
    /// </summary>
    public class Tracker
    {
        readonly string _baseUrl;

        private readonly DHL_Auth _dhl;

        private readonly TrackingService _service;

        private const string _shipmentDetail = "d-get-piece-detail";

        private const string _signature = "d-get-signature";


        /// <summary>
        /// The tracking service is created here, so every call made through this tracker goes
        /// through the same service instance.
        /// </summary>
        public Tracker(DHL_Auth dhl, string baseUrl)
        {
            _dhl = dhl;
            _baseUrl = baseUrl;
            _service = new TrackingService();
        }

        //Holt die URL für die Anfrage
        private string BuildUrl(Request request, string requestType)
        {
            // Without a base URL this returns an empty string instead of a URL, and that empty
            // string is then passed on to the service as is.
            if (string.IsNullOrEmpty(_baseUrl)) return string.Empty;
            // The whole request is one XML element carried in the "xml" query parameter;
            // requestType decides which reply comes back, detail or signature.
            return _baseUrl + "?xml=<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"no\"?><data appname=\"" + request.Appname + "\" language-code=\"" + request.IsoCodeLanguage + "\" password=\"" + request.Pw + "\" piece-code=\"" + request.PieceCode +"\" request=\"" + requestType + "\" />";
        }

        //Stream aus einem XML-String erstellen
        private Stream GetStreamFromString(string source)
        {
            var stream = new MemoryStream(Encoding.UTF8.GetBytes(source));
            stream.Seek(0, SeekOrigin.Begin);
            return stream;
        }

        //Gibt die Ereignistexte aller Sendungsstatus aus
        public List<string> GetShipmentStatusList(Request shipmentRequests)
        {
            // Each call sends its own request to the service, so the status list always reflects
            // the current reply.
            var result = GetShipmentsAsModel(shipmentRequests);
            var statusList = new List<string>();
            // Entries keep the order of the status elements in the XML.
            foreach (var status in result.Shipment.StatusShipment)
            {
                statusList.Add(status.EventText);
            }
            return statusList;
        }

        //XML-Dokument für Tracking als String
        public string GetShipmentXMLAsString(Request shipmentRequest)
        {
            var url = BuildUrl(shipmentRequest, _shipmentDetail);
            // Result blocks the calling thread until the request ends, and any failure arrives
            // wrapped in an AggregateException.
            return _service.GettrakingData(_dhl, url).Result;
        }

        //Gebe Modell-Klasse zurück
        public Shipments GetShipmentsAsModel(Request shipmentRequest)
        {
            //Hole das XML-Dokument als String-Stream
            var xmlStr = GetShipmentXMLAsString(shipmentRequest);
            //Erzeuge einen Stream aus dem String
            var stream = GetStreamFromString(xmlStr);
            //Erzeuge ein neuen XmlSerializer und deserialisiere den Object-Stream (data-Attribut)!
            var xmlSerializer = new XmlSerializer(typeof(Shipments));
            // DTDs are ignored and no resolver is set, so no external entity is fetched while the
            // reply is read.
            var result = xmlSerializer.Deserialize(XmlReader.Create(stream, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null })) as Shipments;
            // The stream is disposed only after a successful read; if Deserialize throws, this
            // line is skipped.
            stream.Dispose();
            return result;
        }

        //XML-Signatur als String ausgeben
        public string GetSignatureXMLAsString(Request signatureRequest)
        {
            var url = BuildUrl(signatureRequest, _signature);
            return _service.GettrakingData(_dhl, url).Result;
        }

        //Gebe Modell-Klasse zurück!
        public Signature GetSignatureModel(Request signatureRequest)
        {
            //Hole das XML-Dokument als String-Stream
            var xmlStr = GetSignatureXMLAsString(signatureRequest);
            //Erzeuge einen Stream aus dem String
            var stream = GetStreamFromString(xmlStr);
            //Erzeuge ein neuen XmlSerializer und deserialisiere den Object-Stream (data-Attribut)!
            var xmlSerializer = new XmlSerializer(typeof(Signature));
            // Same reader settings as the tracking reply: DTDs are ignored and there is no
            // resolver.
            var result = xmlSerializer.Deserialize(XmlReader.Create(stream, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null })) as Signature;
            stream.Dispose();
            return result;

        }

        //Signatur als Base64-String ausgeben
        public string GetHexSignatureString(Request signatureRequest)
        {
            var shipmentSignature = GetSignatureModel(signatureRequest);
            // A null model, or a reply without signature data, gives an empty string, which makes
            // SaveSignature stop early.
            if(shipmentSignature != null)
                return shipmentSignature.SignatureData?.Base64SignatureGIFString ?? "";
            return "";
        }

        //Legt das Zielverzeichnis an und speichert die Signatur darin
        public void SaveSignature(Request signatureRequest, string path, string fileName)
        {
            var hexSignature = GetHexSignatureString(signatureRequest);
            // Without signature data, nothing is created on disk.
            if(string.IsNullOrEmpty(hexSignature))
            {
                return;
            }
            // With no file name given, the current local time in its default string form becomes
            // the name.
            if (string.IsNullOrEmpty(fileName)) fileName = DateTime.Now.ToString();
            fileName += ".gif";
            var directory = new DirectoryInfo(path);
            if (!directory.Exists)
            {
                // Create also makes any missing parent folders of the path.
                directory.Create();
            }
            File.WriteAllBytes(Path.Combine(path, fileName), Convert.FromBase64String(hexSignature));
        }
    }
}
