/*
 * Offers order creation, label retrieval and order deletion through IShipmentAndLabel. Each URL is
 * built from the base URL given to the constructor and handed to a ShipmentAndLabelService that
 * the constructor creates. The public methods forward to private helpers. The label helpers stop
 * early when no token is stored and otherwise put the token in the query string. Creation skips
 * the service for an empty array, and deletion splits the shipment numbers into requests of at
 * most 30.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ZALROTRO.Contracts;
using ZALROTRO.Services.ShipmentServices;
using ZALROTRO.Shipment.Requests.CurrentShipmentAndLabel;
using ZALROTRO.Shipment.Response.ShipmentAndLabel;

namespace ZALROTRO.Shipment.Endpoints
{
    public partial class ShipmentAndLabel : IShipmentAndLabel
    {
        private const string ordersEndpoint = "orders";
        private const string labelEndpoint = "labels";
        /// <summary>
        /// Upper bound on shipment numbers in one delete URL; DeleteShipments checks both its loop
        /// index and the array length against it.
        /// </summary>
        private const short _maxPackagesPerCall = 30;

        private readonly DHL_Auth _dhl;
        private readonly string _baseUrl;
        private readonly ShipmentAndLabelService _service;

        public ShipmentAndLabel(DHL_Auth dhl, string baseUrl)
        {
            _dhl = dhl;
            _baseUrl = baseUrl;
            _service = new ShipmentAndLabelService();
        }

        public void DeleteOrders(string group, List<string> shipments)
        {
            // The list is copied into an array because the batching below works on arrays and
            // Skip.
            DeleteShipments(group, shipments.ToArray());
        }

        public void GetShipmentLabelsFromUrl()
        {
            GetLabelsFromUrl();
        }

        public void GetOrdersDocumentPDFsFromUrl()
        {
            GetOrdersAsPDF();
        }

        public DocumentResponse CreateOrdersAndGetLabel(BaseCreateShipmenAndLabeltRequest[] shipment)
        {
            return CreateOrders(shipment);
        }

        private void GetOrdersAsPDF()
        {
            var token = _dhl.DHL_Authorize.Tokendata.Token;
            if (token == null)
            {
                return;
            }

            var url = new StringBuilder();
            url.Append(_baseUrl);
            // Gives baseUrl/labels?token=..., so _baseUrl is expected without a trailing slash,
            // since one is added here.
            url.Append("/" + labelEndpoint + "?token=" + token);
            _service.GetLabelResponses(_dhl, url.ToString());
        }

        private void GetLabelsFromUrl()
        {
            var token = _dhl.DHL_Authorize.Tokendata.Token;
            if (token == null)
            {
                return;
            }

            // Same form as the PDF request but with the orders path: baseUrl/orders?token=...
            _service.GetLabelResponses(_dhl, _baseUrl + "/" + ordersEndpoint + "?token=" + token);
        }

        private DocumentResponse CreateOrders(BaseCreateShipmenAndLabeltRequest[] shipments)
        {
            // Returning here keeps the service from reading the first answer of an empty list.
            if (shipments.Length == 0)
            {
                return new DocumentResponse();
            }

            // _baseUrl goes through as it is, and the service appends 'orders' to it itself.
            return _service.CreatShipmentsAndDocuments(_dhl, _baseUrl, shipments);
        }

        public void DeleteShipments(string group, string[] shipments)
        {
            // At most 30 numbers go into one call. For example, 45 numbers are deleted in two
            // calls, of 30 and 15.
            if (shipments.Length == 0 || string.IsNullOrEmpty(group))
            {
                return;
            }

            var url = new StringBuilder();
            // The group travels as the profile parameter, and each number becomes a repeated
            // shipment parameter, e.g. ?profile=g&shipment=A&shipment=B.
            url.Append(_baseUrl + "/" + ordersEndpoint + "?profile=" + group);
            for (var i = 0; i < shipments.Length; i++)
            {
                // Stops at index 30, so no URL carries more than 30 shipment parameters.
                if (i == _maxPackagesPerCall)
                {
                    break;
                }

                url.Append("&shipment=" + shipments[i]);
            }

            _service.DeleteShipments(_dhl, url.ToString());
            if (shipments.Length > _maxPackagesPerCall)
            {
                // Each recursive call removes 30 numbers from the front, so 61 numbers take three
                // calls, of 30, 30 and 1.
                DeleteShipments(group, shipments.Skip(_maxPackagesPerCall).ToArray());
            }
        }
    }
}
