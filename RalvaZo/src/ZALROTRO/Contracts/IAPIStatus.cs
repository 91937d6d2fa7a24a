using ZALROTRO.Shipment.Response.APIVersion;

namespace ZALROTRO.Contracts
{
    /// <summary>
    /// Status-only contract for the shipment webservice; shipment calls live in IShipmentAndLabel.
    /// </summary>
    public interface IAPIStatus
    {
        /// <summary>
        /// The GET request returns version and status information about the shipment webservice
        /// </summary>
        /// <returns> serializer object APIversion response model</returns>
        VersionSuccess GetShipmentApiStatusInfo();
    }
}
