/*
 * Holds one validation entry of a shipment-and-label response item. The JSON key validationMessage
 * maps to Message.
 */
using Newtonsoft.Json;

namespace RalvaZo.Models.ExternalServices.ParcelServices.DHL.Shipment.Response.ShipmentAndLabel
{
    public class ValidationMessage
    {
        public string Property { get; set; }
        [JsonProperty("validationMessage")]
        public string Message { get; set; }

        public string ValidationState { get; set; }

        public ValidationMessage()
        {
        }
    }
   
}
