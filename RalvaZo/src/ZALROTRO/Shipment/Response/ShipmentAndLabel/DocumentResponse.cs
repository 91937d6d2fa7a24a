/*
 * Pairs an overall Status with an array of Details entries.
 */
namespace ZALROTRO.Shipment.Response.ShipmentAndLabel
{
    public class DocumentResponse
    {
        public Status Status { get; set; }
        public Details[] Items { get; set; }
    }
}
