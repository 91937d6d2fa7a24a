/*
 * Groups a shipper address, written to JSON as Shipper, and a shipper reference; the constructor
 * fills both, so neither starts null.
 */
using Newtonsoft.Json;

namespace ZALROTRO.Shipment.Requests.ShipmentAndLabel
{
    public class Shipper
    {
        public Shipper()
        {
            ShipperInfo = new ShipperAddress();
            ShipperReference = new ShipperReference();
        }
        
        [JsonProperty("Shipper")]
        public ShipperAddress ShipperInfo { get; set; }
        public ShipperReference ShipperReference { get; set; }
    }
}
