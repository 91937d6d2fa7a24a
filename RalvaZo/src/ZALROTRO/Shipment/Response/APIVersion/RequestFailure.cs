/*
 * Holds a failed request's title, integer status code, instance and detail text.
 */
namespace ZALROTRO.Shipment.Response.APIVersion
{
    public class RequestFailure
    {
        public string Title { get; set; }
        public int StatusCode { get; set; }
        public string Instance { get; set; }
        public string Detail { get; set; }
    }
}
