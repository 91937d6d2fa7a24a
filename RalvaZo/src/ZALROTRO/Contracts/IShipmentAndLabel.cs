using System.Collections.Generic;
using ZALROTRO.Shipment.Requests.CurrentShipmentAndLabel;
using ZALROTRO.Shipment.Response.ShipmentAndLabel;

namespace ZALROTRO.Contracts
{
    /// <summary>
    /// The shipment webservice allows you to create shipments or directly return shipments in combination with all required labels for a specified shipping product. 
    /// </summary>
    public interface IShipmentAndLabel
    {
        /// <summary>
        /// The DELETE requests the cancellation of an existing order or shipment.
        /// </summary>
        /// <param name="group">Either e[0] for 'eCommerce' group or e[1] for 'parcel de' group.</param>
        /// <param name="shipments">List of one or more existing shipment numbers.</param>
        /// <returns>200 status if deletion is successful with Deletion progress Message.  400 Bad Request.</returns>
        void DeleteOrders(string group, List<string> shipments);

        /// <summary>
        /// Gets all URL's from the success Response and download the tracking status of respective shipments which is successfully created and stores in C drive. 
        /// </summary>
        void GetShipmentLabelsFromUrl();

        /// <summary>
        /// Gets all URL's from the success Response and download the orders document(PDF) which is successfully created and stores in C drive. 
        /// </summary>
        void GetOrdersDocumentPDFsFromUrl();

        /// <summary>
        /// The POST inserts one or more orders or shipments and returns the barcode to identify the orders.
        /// </summary>
        /// <param name="shipment">An Array of BaseCreateShipmenAndLabeltRequest.</param>
        /// <returns>
        /// 206 (two or more created shipments contain errors) or 207 (some shipments contain errors) or 400 (all shipments are invalid). 
        /// </returns>
        DocumentResponse CreateOrdersAndGetLabel(BaseCreateShipmenAndLabeltRequest[] shipment);
    }
}
