/*
 * Describes one created shipment: its number and reference, a short Sstatus, any validation
 * messages and its Label.
 */
using RalvaZo.Models.ExternalServices.ParcelServices.DHL.Shipment.Response.ShipmentAndLabel;

namespace ZALROTRO.Shipment.Response.ShipmentAndLabel
{
    public class Details
    {
        public string ShipmentNo { get; set; }
        public Sstatus Sstatus { get; set; }
        public ValidationMessage[] ValidationMessages { get; set; }
        public string ShipmentRefNo { get; set; }
        public Label Label { get; set; }
    }
}
