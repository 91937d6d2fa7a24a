/*
 * Holds only a title and an integer status code, unlike Status.
 */
namespace ZALROTRO.Shipment.Response.ShipmentAndLabel
{
    public class Sstatus
    {
        public string Title { get; set; }
        public int StatusCode { get; set; }
    }
}
