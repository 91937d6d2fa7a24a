/*
 * Builds parcel-service shipment orders from records in an M (MUMPS) global database, sends them
 * as one request, saves the returned labels as files and prints them. The constructor reads the
 * credentials and the service URL from database nodes. TryOrderAndPrint then finds the record ids
 * tagged with the current job. SendShipmentOrder reads each record's label file path and calls
 * GetShipmentData, which turns the record into a shipment and deletes it. Response items are
 * matched to ids and paths by position. Each accepted label is written to disk, its shipment
 * number is stored back, and the file goes to the shell print verb.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using RalvaZo.Models.Platform;
using ZALROTRO;
using ZALROTRO.Helper;
using ZALROTRO.Shipment;
using ZALROTRO.Shipment.Requests.CurrentShipmentAndLabel;
using ZALROTRO.Shipment.Response.ShipmentAndLabel;
using ZALROTRO.Tracking;
using RalvaZo.Models.ExternalServices.Auth.OAuth.Models;

namespace RalvaZo.Models.ExternalServices.ParcelServices.DHL
{
    /// <summary>
    /// DHLShipmentService is null when no shipment URL is configured. Ordering then throws inside
    /// SendShipmentOrder, and TryOrderAndPrint turns that into a message box and false.
    /// </summary>
    public class DhlServices
    {
        private readonly DHL_Auth _auth;
        private readonly ShipmentDHL _shipmentService;
        private readonly Tracker _trackingService;

        public ShipmentDHL DHLShipmentService => _shipmentService;
        public Tracker DHLTrackingService => _trackingService;

        /// <summary>
        /// The credentials must be read first, because CreateShipmentService needs them.
        /// </summary>
        public DhlServices()
        {
            _auth = GetAuthData();
            _shipmentService = CreateShipmentService(_auth);
        }
       
        /// <summary>
        /// Each value is read with $G, which yields an empty string for an undefined node, and then
        /// trimmed. The token URL comes from a node subscripted by the database-side variable ID;
        /// the other values come from ^LFD under %MI. The client model uses the password grant,
        /// with the API key as client id, the user id as username and the signature as password.
        /// </summary>
        private DHL_Auth GetAuthData()
        {
            var key0 = AApp.Current.Du.QueryDb("W $G(^ZPAKET(\"DHL\",\"PAKET_SENDUNG\",ID,\"URL-Token\"))").Trim();
            var key1 = AApp.Current.Du.QueryDb("W $G(^LFD(%MI,\"DHL\",\"WEB\",\"Authentification\",\"UserID\"))").Trim();
            var key2 = AApp.Current.Du.QueryDb("W $G(^LFD(%MI,\"DHL\",\"WEB\",\"Authentification\",\"UserSignature\"))").Trim();
            var key3 = AApp.Current.Du.QueryDb("W $G(^LFD(%MI,\"DHL\",\"WEB\",\"Authentification\",\"SECRET\"))").Trim();
            var key4 = AApp.Current.Du.QueryDb("W $G(^LFD(%MI,\"DHL\",\"WEB\",\"Authentification\",\"APIKEY\"))").Trim();

            var auth = new AuthModel
            {
                ClientId = key4,
                Username = key1,
                Password = key2,
                ClientSecret = key3,
                Grant_Type = "password"
            };

            return new DHL_Auth(key1, key2, auth, key0);
        }

        private ShipmentDHL CreateShipmentService(DHL_Auth auth)
        {
            // Read from the same ID-subscripted record as the token URL. Without a URL the service
            // is not created.
            var url = AApp.Current.Du.QueryDb("W $G(^ZPAKET(\"DHL\",\"PAKET_SENDUNG\",ID,\"URL-Sendung\"))").Trim();
            return string.IsNullOrEmpty(url) || auth == null
                ? null
                : new ShipmentDHL(auth, url);
        }

        #region SendShipmentOrder
        /// <summary>
        /// Used only before numeric conversion, so a missing field becomes 0 instead of making
        /// Convert throw on an empty string. Non-numeric text still throws.
        /// </summary>
        private string ZeroForEmptyString(string s)
        {
            return string.IsNullOrEmpty(s) ? "0" : s;
        }

        /// <summary>
        /// Lets missing text fields stay null rather than become empty strings.
        /// </summary>
        private string NullForEmptyString(string s)
        {
            return string.IsNullOrEmpty(s) ? null : s;
        }

        private BaseShipments GetShipmentData(string id)
        {
            // The closing parenthesis is left off on purpose. Each query appends a subscript and
            // closes it; for id 17 this gives ^ZPAKET("DHL","PAKET_SENDUNG",17,"ship.Product").
            var node = "^ZPAKET(\"DHL\",\"PAKET_SENDUNG\"," + id;
            var shipmentData = new BaseShipments();

            shipmentData.Product = NullForEmptyString(AApp.Current.Du.QueryDb($"W $G({node},\"ship.Product\"))"));
            shipmentData.BillingNumber = NullForEmptyString(AApp.Current.Du.QueryDb($"W $G({node},\"ship.BillingNumber\"))"));
            shipmentData.RefNo = NullForEmptyString(AApp.Current.Du.QueryDb($"W $G({node},\"ship.RefNo\"))"));
            shipmentData.Shipper.Name1 = NullForEmptyString(AApp.Current.Du.QueryDb($"W $G({node},\"ship.Shipper.Name1\"))"));
            shipmentData.Shipper.Name2 = NullForEmptyString(AApp.Current.Du.QueryDb($"W $G({node},\"ship.Shipper.Name2\"))"));
            shipmentData.Shipper.Name3 = NullForEmptyString(AApp.Current.Du.QueryDb($"W $G({node},\"ship.Shipper.Name3\"))"));
            shipmentData.Shipper.AddressStreet = NullForEmptyString(AApp.Current.Du.QueryDb($"W $G({node},\"ship.Shipper.AddressStreet\"))"));
            shipmentData.Shipper.AddressHouse = NullForEmptyString(AApp.Current.Du.QueryDb($"W $G({node},\"ship.Shipper.addressHouse\"))"));
            shipmentData.Shipper.PostalCode = NullForEmptyString(AApp.Current.Du.QueryDb($"W $G({node},\"ship.Shipper.PostalCode\"))"));
            shipmentData.Shipper.City = NullForEmptyString(AApp.Current.Du.QueryDb($"W $G({node},\"ship.Shipper.city\"))"));
            shipmentData.Shipper.Country = NullForEmptyString(AApp.Current.Du.QueryDb($"W $G({node},\"ship.Shipper.County\"))"));
            shipmentData.Shipper.ContactName = NullForEmptyString(AApp.Current.Du.QueryDb($"W $G({node},\"ship.Shipper.contactName\"))"));
            shipmentData.Shipper.Email = NullForEmptyString(AApp.Current.Du.QueryDb($"W $G({node},\"ship.Shipper.email\"))"));
            shipmentData.Consignee.Name1 = NullForEmptyString(AApp.Current.Du.QueryDb($"W $G({node},\"ship.Consignee.Name1\"))"));
            shipmentData.Consignee.Name2 = NullForEmptyString(AApp.Current.Du.QueryDb($"W $G({node},\"ship.Consignee.Name2\"))"));
            shipmentData.Consignee.Name3 = NullForEmptyString(AApp.Current.Du.QueryDb($"W $G({node},\"ship.Consignee.Name3\"))"));
            shipmentData.Consignee.AddressStreet = NullForEmptyString(AApp.Current.Du.QueryDb($"W $G({node},\"ship.Consignee.AddressStreet\"))"));
            shipmentData.Consignee.PostalCode = NullForEmptyString(AApp.Current.Du.QueryDb($"W $G({node},\"ship.Consignee.PostalCode\"))"));
            shipmentData.Consignee.City = NullForEmptyString(AApp.Current.Du.QueryDb($"W $G({node},\"ship.Consignee.City\"))"));
            shipmentData.Consignee.Country = NullForEmptyString(AApp.Current.Du.QueryDb($"W $G({node},\"ship.Consignee.County\"))"));
            shipmentData.Consignee.Email = NullForEmptyString(AApp.Current.Du.QueryDb($"W $G({node},\"ship.Consignee.Email\"))"));
            shipmentData.Consignee.Phone = NullForEmptyString(AApp.Current.Du.QueryDb($"W $G({node},\"ship.Consignee.Phone\"))"));
            shipmentData.Details.Dim.Uom = NullForEmptyString(AApp.Current.Du.QueryDb($"W $G({node},\"ship.Details.Dim.Uom\"))"));
            // Dimensions must be whole numbers; a stored value such as "12.5" makes
            // Convert.ToInt32 throw.
            shipmentData.Details.Dim.Height = Convert.ToInt32(ZeroForEmptyString(AApp.Current.Du.QueryDb($"W $G({node},\"ship.Details.Dim.Height\"))")));
            shipmentData.Details.Dim.Length = Convert.ToInt32(ZeroForEmptyString(AApp.Current.Du.QueryDb($"W $G({node},\"ship.Details.Dim.Length\"))")));
            shipmentData.Details.Dim.Width = Convert.ToInt32(ZeroForEmptyString(AApp.Current.Du.QueryDb($"W $G({node},\"ship.Details.Dim.Width\"))")));
            shipmentData.Details.Weight.Uom = NullForEmptyString(AApp.Current.Du.QueryDb($"W $G({node},\"ship.Details.Weight.Uom\"))"));
            // Invariant culture makes "2.5" parse as two and a half on any machine culture.
            shipmentData.Details.Weight.Value = Convert.ToDouble(ZeroForEmptyString(AApp.Current.Du.QueryDb($"W $G({node},\"ship.Details.Weight.Value\"))")), CultureInfo.InvariantCulture);

            // Only these two product codes get a RETURN endorsement; all others leave Services as
            // created.
            if(new[] { "V53WPAK", "V54EPAK" }.Contains(shipmentData.Product)){
                shipmentData.Services = new DeliveryServices() { Endorsement = "RETURN" };
            }
                
            // Kills the record's whole subtree once it has been read. This happens before the
            // order is sent, so a later failure does not bring the record back.
            AApp.Current.Du.QueryDb($"K {node})");
            return shipmentData;
        }

        public bool TryOrderAndPrint()
        {
            // A failure is shown in the message box and returned as false.
            try
            {
                // The missing closing parenthesis is supplied by the ",X)" the query appends.
                var temNode = "^ZPAKET(\"DHL\",\"PAKET_SENDUNG\"";
                var jobId = AApp.Current.Du.JobId;
                // Walks the first-level subscripts with $O and writes every one whose top value
                // equals the job id, each followed by a comma. For example, "12,15," splits into
                // ["12","15"].
                var ids = AApp.Current.Du.QueryDb($"N X S X=\"\" F  S X=$O({temNode},X)) Q:X=\"\"  I $G({temNode},X))={jobId} W X_\",\"")
                    .Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                // With no tagged records, the service is never contacted and the call counts as
                // success.
                if (ids.Length == 0) return true;
                SendShipmentOrder(ids);
                return true;
            }
            catch (Exception ex)
            {
                AApp.Current.MsgBox(ex);
                return false;
            }
        }

        private void SendShipmentOrder(string[] ids)
        {
            var request = new BaseCreateShipmenAndLabeltRequest();
            var shipmentsData = new List<BaseShipments>();
            var paths = new List<string>();

            foreach (var id in ids)
            {
                // The file path must be read before GetShipmentData runs, because that call kills
                // the record holding DATEINAME. Paths and shipments share their index with ids.
                paths?.Add(AApp.Current.Du.QueryDb($"W $G(^ZPAKET(\"DHL\",\"PAKET_SENDUNG\",{id},\"DATEINAME\"))"));
                shipmentsData?.Add(GetShipmentData(id));
            }
            request.Profile = "STANDARD_GRUPPENPROFIL";
            request.Shipments = shipmentsData.ToArray();

            // All shipments go in a single request, wrapped in a one-element array.
            DocumentResponse response = DHLShipmentService.LabelAndOrder.CreateOrdersAndGetLabel(new BaseCreateShipmenAndLabeltRequest[] { request });

            int i = 0;
            foreach (var item in response.Items)
            {
                var validationMessage = "";
                // Only messages whose state is ERROR, in any letter case, count as a refusal.
                foreach (var valid in item.ValidationMessages)
                {
                    if (valid.ValidationState.ToUpper() == "ERROR")
                    {
                        validationMessage += $"{valid?.Message}\n";
                    }
                }
                // A refused item still consumes its id and path, so the items after it stay paired
                // with the right entries.
                if (!string.IsNullOrEmpty(validationMessage)) { i++; continue; }


                if (item.Sstatus.StatusCode == 200)
                {
                    // i moves on for items with status 200 and for refused ones, pairing them with
                    // ids and paths in order.
                    var path = paths[i];
                    var id = ids[i++];
                    var base64_str = item.Label.B64;
                    var outputType = item.Label.FileFormat;

                    var fileDir = Path.GetDirectoryName(path);
                    // The id is appended to the stored file name. For example, C:\labels\label.pdf
                    // with id 17 gives C:\labels\label17.pdf, so labels in one batch do not
                    // overwrite each other.
                    var fileName = Path.GetFileNameWithoutExtension(path) + id;
                    var fileExt = Path.GetExtension(path);
                    Base64Helper.CreateFileFromBase64String(base64_str, fileDir, fileName, fileExt);
                    // Inner quotes are doubled so the number fits inside an M string literal. A
                    // null shipment number stores an empty string.
                    AApp.Current.Du.QueryDb($"S ^ZPAKET(\"DHL\",\"SENDUNGSNUMMER\",{id})=\"{item.ShipmentNo?.Replace("\"", "\"\"")}\"");
                    // Rebuilds the same path the label was written to, so that exact file is
                    // printed.
                    path = fileDir+"\\" + fileName+fileExt;
                    PrintOrder(path);
                }
            }

            return;
        }

        private void PrintOrder(string filePath)
        {
            // The shell print verb hands the file to whatever program is registered for its
            // extension.
            var ps = new Process()
            {
                StartInfo = new ProcessStartInfo(filePath)
                {
                    Verb = "print",
                    CreateNoWindow = true,
                    UseShellExecute = true,
                    WindowStyle = ProcessWindowStyle.Hidden
                }
            };
            // Waits at most 3 seconds and does not check whether printing finished. A handler that
            // is already running takes the file itself, so no process is started to wait for.
            if (ps.Start()) ps.WaitForExit(3000);
        }

        #endregion



    }
}
