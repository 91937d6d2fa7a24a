/*
 * Builds an APIStatus and a ShipmentAndLabel endpoint from the same DHL_Auth and base URL, and
 * exposes them through their interfaces.
 */
using ZALROTRO.Contracts;
using ZALROTRO.Shipment.Endpoints;

namespace ZALROTRO.Shipment
{
    public class ShipmentDHL
    { 
        public ShipmentDHL(DHL_Auth dhl, string baseUrl)
        {
            Status = new APIStatus(dhl, baseUrl);
            LabelAndOrder = new ShipmentAndLabel(dhl, baseUrl);
        }

        public IAPIStatus Status { get; private set; }
        public IShipmentAndLabel LabelAndOrder { get; private set; }
    }
}
