/*
 * Reads the shipment API's version information by a synchronous call. The base URL is passed
 * unchanged to ShipmentApiVersionService, and the JSON reply is deserialized into VersionSuccess.
 */
using ZALROTRO.Contracts;
using ZALROTRO.Services.ShipmentServices;
using ZALROTRO.Shipment.Response.APIVersion;
using Newtonsoft.Json;

namespace ZALROTRO.Shipment.Endpoints
{
    public class APIStatus : IAPIStatus
    {
        private readonly DHL_Auth _dhl;
        private readonly ShipmentApiVersionService _service;
        private readonly string _baseUrl;

        public APIStatus(DHL_Auth dhl, string baseUrl)
        {
            _dhl = dhl;
            _service = new ShipmentApiVersionService();
            _baseUrl = baseUrl;
        }

        public VersionSuccess GetShipmentApiStatusInfo()
        {
            return JsonConvert.DeserializeObject<VersionSuccess>(GetAPIVersionInfo());
        }

        private string GetAPIVersionInfo()
        {
            // Blocks until the request ends. A failure status surfaces as an AggregateException
            // wrapping the HTTP error.
            return _service.GetVersionData(_dhl, _baseUrl).Result;
        }
    }
}
