/*
 * Overall response status: title, integer status code, instance and detail text.
 */
namespace ZALROTRO.Shipment.Response.ShipmentAndLabel
{
    public class Status
    {
        public string Title { get; set; }
        public int StatusCode { get; set; }
        public string Instance { get; set; }
        public string Detail { get; set; }
    }
}
