/*
 * Sends an HTTP request and blocks until the reply arrives, then deserializes the response body as
 * JSON into the requested type. One HttpClient, created in the constructor, serves every request
 * made through an instance.
 */
using RalvaZo.Models.ExternalServices.MedicalPaymentServices.Optica.Contracts;
using Newtonsoft.Json;
using System.Net.Http;

namespace RalvaZo.Models.ExternalServices.MedicalPaymentServices.Optica.Services.RequestServices.HttpService

{
    internal class RequestService : IRequestService
    {
        private readonly HttpClient _httpClient;

        internal RequestService()
        {
            _httpClient = new HttpClient();
        }

        public T GetRequestResult<T>(HttpRequestMessage message) where T : class
        {
            var response = _httpClient.SendAsync(message).GetAwaiter().GetResult();
            return JsonConvert.DeserializeObject<T>(response.Content.ReadAsStringAsync().Result);
        }
    }
}
