/*
 * Defines the create-order request that ShipmentAndLabelService serializes. It is serialized with
 * camelCase names, so AddressStreet becomes addressStreet, and null properties are left out. The
 * constructors pre-create the nested shipper, consignee and detail objects, so these are always
 * emitted. Services starts null and stays out of the JSON unless it is set.
 */
namespace ZALROTRO.Shipment.Requests.CurrentShipmentAndLabel
{
    public class BaseAddress
    {
        public string Name1 { get; set; }

        public string Name2 { get; set; }

        public string Name3 { get; set; }

        public string AddressStreet { get; set; }

        public string AddressHouse { get; set; }

        public string PostalCode { get; set; }

        public string City { get; set; }

        public string Country { get; set; }

        public string ContactName { get; set; }

        public string Email { get; set; }
    }

    /// <summary>
    /// Only the first instance in an array is sent by the service.
    /// </summary>
    public sealed class BaseCreateShipmenAndLabeltRequest
    {
        public string Profile { get; set; }

        public BaseShipments[] Shipments { get; set; }
    }

    public class BaseShipments
    {
        /// <summary>
        /// Pre-creating Shipper, Consignee and Details means callers can set nested fields directly
        /// without null checks.
        /// </summary>
        public BaseShipments()
        {
            this.Shipper = new Shipper();
            Consignee = new ShipperAddress();
            Details = new ShipmentDetails();
        }

        public string Product { get; set; }

        public string BillingNumber { get; set; }

        public string RefNo { get; set; }

        public Shipper Shipper { get; set; }

        public ShipperAddress Consignee { get; set; }

        public ShipmentDetails Details { get; set; }

        public DeliveryServices Services { get; set; }
    }

    public class DeliveryServices
    {
        public string PreferredNeighbour { get; set; }

        public string PreferredLocation { get; set; }

        public string Endorsement { get; set; }
    }

    public class ShipmentDetails
    {
        public ShipmentDetails()
        {
            // Both objects start present. Their int fields are sent as 0 when unset, because null
            // handling affects only nulls.
            Dim = new ShipmentDimension();
            Weight = new ShipmentWeight();
        }

        public ShipmentDimension Dim { get; set; }

        public ShipmentWeight Weight { get; set; }
    }

    public class ShipmentDimension
    {
        public string Uom { get; set; }

        public int Height { get; set; }

        public int Width { get; set; }

        public int Length { get; set; }
    }

    public class ShipmentWeight
    {
        public string Uom { get; set; }

        public double Value { get; set; }
    }

    public class ShipperAddress : BaseAddress
    {
        public string Phone { get; set; }
    }

    /// <summary>
    /// Adds nothing, so it carries exactly the BaseAddress fields plus Phone.
    /// </summary>
    public class Shipper : ShipperAddress
    {
    }
}
