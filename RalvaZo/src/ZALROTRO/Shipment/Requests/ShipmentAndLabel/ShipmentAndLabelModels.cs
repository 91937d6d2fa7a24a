/*
 * Request models whose DataAnnotations attributes describe field limits. The limits are checked
 * only when DataAnnotations validation runs on an object; setting a property does not check
 * anything. Several constructors pre-create nested objects so callers can fill them in directly.
 */
using System.ComponentModel.DataAnnotations;

namespace ZALROTRO.Shipment.Requests.ShipmentAndLabel
{
    public class PostOfficeBox
    {
        /// <summary>
        /// Required rejects null and empty, and 1 to 50 characters is allowed.
        /// </summary>
        [Required]
        [MinLength(1)]
        [MaxLength(50)]
        public string Name1 { get; set; }

        /// <summary>
        /// MinLength passes null, so this optional name fails only when it is an empty string.
        /// </summary>
        [MinLength(1)]
        [MaxLength(50)]
        public string Name2 { get; set; }

        [MinLength(1)]
        [MaxLength(50)]
        public string Name3 { get; set; }

        /// <summary>
        /// Required never fails on an int, because the default 0 counts as present.
        /// </summary>
        [Required]
        public int PoBoxID { get; set; }

        [MinLength(3)]
        [MaxLength(80)]
        public string Email { get; set; }

        /// <summary>
        /// Null fails, but an empty string passes.
        /// </summary>
        [Required(AllowEmptyStrings = true)]
        [MaxLength(80)]
        public string City { get; set; }

        public string Country { get; set; }

        [Required]
        [MinLength(3)]
        [MaxLength(10)]
        public string PostalCode { get; set; }
    }

    /// <summary>
    /// Adds nothing to ShipperAddress.
    /// </summary>
    public class Receiver : ShipperAddress
    {
    }

    public class ReceiverAddress : BaseAddress
    {
        [MinLength(1)]
        [MaxLength(35)]
        public string DispatchingInformation { get; set; }

        [MinLength(1)]
        [MaxLength(60)]
        public string AdditionalAddressInformation1 { get; set; }

        [MinLength(1)]
        [MaxLength(60)]
        public string AdditionalAddressInformation2 { get; set; }

        /// <summary>
        /// Optional, but it must be 1 to 30 characters when set.
        /// </summary>
        [MinLength(1)]
        [MaxLength(30)]
        public string State { get; set; }

        /// <summary>
        /// This Phone allows at most 20 characters. The Phone on ShipperAddress has no limit.
        /// </summary>
        [MinLength(1)]
        [MaxLength(20)]
        public string Phone { get; set; }
    }

    public class ReceiverIdentyCheck
    {
        [Required]
        [MinLength(1)]
        [MaxLength(35)]
        public string FirstName { get; set; }

        [Required]
        [MinLength(1)]
        [MaxLength(35)]
        public string LastName { get; set; }

        public string DateOfBirth { get; set; }

        public string MinimumAge { get; set; }
    }

    public class ShipmentCurrency
    {
        /// <summary>
        /// The range is inclusive, so 0 and 100000 pass and 100001 fails.
        /// </summary>
        [Range(0, 100000)]
        public int Value { get; set; }

        [Required]
        public string Currency { get; set; } = "EUR";
    }

    public class ShipmentDetails
    {
        public ShipmentDetails()
        {
            Dim = new ShipmentDimension();
            Weight = new ShipmentWeight();
        }

        public ShipmentDimension Dim { get; set; }

        /// <summary>
        /// Required here only checks that the object is not null, which the constructor already
        /// ensures. It does not validate Weight's own fields.
        /// </summary>
        [Required]
        public ShipmentWeight Weight { get; set; }
    }

    public class ShipmentDimension
    {
        /// <summary>
        /// Uom is the only member here that Required can reject. The int members always pass it.
        /// </summary>
        [Required]
        public string Uom { get; set; }

        [Required]
        public int Height { get; set; }

        [Required]
        public int Width { get; set; }

        [Required]
        public int Length { get; set; }
    }

    public class ShipmentReturnAddress : ReceiverAddress
    {
        /// <summary>
        /// A plain bool, so it is false unless set.
        /// </summary>
        public bool PostalDeliveryDutyPaid { get; set; }
    }

    public class BaseShipments
    {
        /// <summary>
        /// Creates all five nested objects, so none of them starts null.
        /// </summary>
        public BaseShipments()
        {
            this.Shipper = new Shipper();
            Consignee = new Receiver();
            Details = new ShipmentDetails();
            this.Services = new PostalServices();
            Customs = new ExportInformation();
        }

        public string Product { get; set; }

        public string BillingNumber { get; set; }

        /// <summary>
        /// Null passes, but a set value must be 8 to 35 characters. For example, "ABC1234" fails
        /// and "ABC12345" passes.
        /// </summary>
        [MinLength(8)]
        [MaxLength(35)]
        public string RefNo { get; set; }

        public string CostCenter { get; set; }

        public string CreationSoftware { get; set; }

        public string ShipDate { get; set; }

        public Shipper Shipper { get; set; }

        public Receiver Consignee { get; set; }

        public ShipmentDetails Details { get; set; }

        public PostalServices Services { get; set; }

        public ExportInformation Customs { get; set; }
    }

    public class ShipmentWeight
    {
        [Required]
        public string Uom { get; set; }

        /// <summary>
        /// Inclusive, so 31500 passes and 31501 fails.
        /// </summary>
        [Range(0, 31500)]
        public int Value { get; set; }
    }

    public class ShipperAddress : BaseAddress
    {
        public string Phone { get; set; }
    }

    public class ShipperReference
    {
        /// <summary>
        /// Null fails and an empty string passes, with at most 50 characters.
        /// </summary>
        [Required(AllowEmptyStrings = true)]
        [MaxLength(50)]
        public string ShipperRef { get; set; }
    }

    public class ShippingItem
    {
        /// <summary>
        /// Both nested objects exist from the start, so the Required checks on ItemValue and
        /// ItemWeight hold by default.
        /// </summary>
        public ShippingItem()
        {
            ItemValue = new ShipmentCurrency();
            ItemWeight = new ShipmentWeight();
        }

        [Required]
        [MinLength(1)]
        [MaxLength(256)]
        public string ItemDescription { get; set; }

        public string CountryOfOrigin { get; set; }

        /// <summary>
        /// Optional, but it must be 6 to 11 characters when set.
        /// </summary>
        [MinLength(6)]
        [MaxLength(11)]
        public string HsCode { get; set; }

        /// <summary>
        /// Never rejected by Required, because the default 0 counts as a value.
        /// </summary>
        [Required]
        public int PackagedQuantity { get; set; }

        [Required]
        public ShipmentCurrency ItemValue { get; set; }

        [Required]
        public ShipmentWeight ItemWeight { get; set; }
    }
}
