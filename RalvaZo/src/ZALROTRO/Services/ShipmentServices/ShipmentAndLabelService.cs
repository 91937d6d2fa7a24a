/*
 * Sends shipment requests over HTTP and turns their answers into strings, Base64 lists or
 * DocumentResponse objects. DeleteShipments signs in with Basic credentials built from the user
 * name and password, while the order POST uses the bearer token held in
 * dhl.DHL_Authorize.Tokendata. GetLabelResponses reads a DocumentResponse from a GET and downloads
 * each item's label URL as Base64 text. The array overload of CreatShipmentsAndDocuments
 * serializes each request and waits on the string overload one request at a time, then merges the
 * answers. Each call opens and disposes its own HttpClient, and the synchronous methods block on
 * the asynchronous helpers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using ZALROTRO.Shipment.Requests.CurrentShipmentAndLabel;
using ZALROTRO.Shipment.Response.ShipmentAndLabel;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace ZALROTRO.Services.ShipmentServices
{
    internal class ShipmentAndLabelService
    {
        /// <summary>
        /// Returns the response body as text without checking the status code, so callers parse
        /// error bodies the same way as successful ones.
        /// </summary>
        private async Task<string> RequestShipmentAndLabel(HttpRequestMessage requestMessage)
        {
            using (var client = new HttpClient())
            {
                var response = await client.SendAsync(requestMessage);
                return await response.Content.ReadAsStringAsync();
            }
        }

        /// <summary>
        /// Reads the whole resource into memory and returns its bytes as one Base64 string; a
        /// non-success status makes GetStreamAsync throw before any copying.
        /// </summary>
        private async Task<string> GetResourceFromUrlAsB64(string url)
        {
            using (var client = new HttpClient())
            {
                var stream = await client.GetStreamAsync(url);
                using (var memory = new MemoryStream())
                {
                    stream.CopyTo(memory);
                    memory.Position = 0L;
                    stream.Dispose();
                    return Convert.ToBase64String(memory.ToArray());
                }
            }
        }

        public void DeleteShipments(DHL_Auth dhl, string url)
        {
            // The Basic scheme value is the user name and password joined by a colon, ASCII
            // encoded, then Base64 encoded; characters outside ASCII turn into '?'.
            var credentials = Convert.ToBase64String(Encoding.ASCII.GetBytes(dhl.Username + ":" + dhl.Password));
            var request = new HttpRequestMessage
            {
                Method = HttpMethod.Delete,
                RequestUri = new Uri(url),
                Headers =
                {
                    { "Accept-Language", "de-DE" },
                    { "Authorization", "Basic " + credentials }
                }
            };
            // Waits for the delete; network errors and rejected requests are thrown to the caller.
            using (var client = new HttpClient())
            {
                client.SendAsync(request).GetAwaiter().GetResult().EnsureSuccessStatusCode();
            }
        }

        public List<string> GetLabelResponses(DHL_Auth dhl, string url)
        {
            var labels = new List<string>();
            var request = new HttpRequestMessage
            {
                Method = HttpMethod.Get,
                RequestUri = new Uri(url),
                Headers =
                {
                    { "Accept-Language", "de-DE" }
                }
            };

            // Blocks on the request and parses the body as a DocumentResponse; no Authorization
            // header is set, so the callers put the token into the URL's query string.
            var response = JsonConvert.DeserializeObject<DocumentResponse>(RequestShipmentAndLabel(request).Result);
            foreach (Details item in response?.Items)
            {
                // Items with no label or URL are skipped, so the list holds one Base64 string per
                // downloaded label, in item order, and can be shorter than Items.
                var labelUrl = item?.Label?.URL;
                if (!string.IsNullOrEmpty(labelUrl))
                {
                    labels.Add(GetResourceFromUrlAsB64(labelUrl).GetAwaiter().GetResult());
                }
            }

            return labels;
        }

        public DocumentResponse CreatShipmentsAndDocuments(DHL_Auth dhl, string url, BaseCreateShipmenAndLabeltRequest[] request)
        {
            // Each request is sent in turn, serialized in camelCase with nulls left out. The answer
            // has the first answer's status and the items of all answers in order.
            var settings = new JsonSerializerSettings
            {
                NullValueHandling = NullValueHandling.Ignore,
                ContractResolver = new CamelCasePropertyNamesContractResolver()
            };
            // ToArray runs the Select, and .Result waits for each POST before the next request is
            // serialized, so the requests never overlap.
            var responses = request.Select(x => CreatShipmentsAndDocuments(dhl, url, JsonConvert.SerializeObject(x, settings)).Result).ToArray();
            return new DocumentResponse { Status = responses[0].Status, Items = responses.SelectMany(x => x.Items).ToArray() };
        }

        public async Task<DocumentResponse> CreatShipmentsAndDocuments(DHL_Auth dhl, string url, string jsonString)
        {
            url += "orders";
            if (string.IsNullOrEmpty(url) || string.IsNullOrEmpty(jsonString))
            {
                // Empty JSON returns an empty DocumentResponse without sending anything.
                return new DocumentResponse();
            }

            var token = dhl.DHL_Authorize.Tokendata.Token;
            var content = new StringContent(jsonString);
            content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
            var request = new HttpRequestMessage
            {
                Method = HttpMethod.Post,
                RequestUri = new Uri(url),
                Headers =
                {
                    { "Accept-Language", "de-DE" }
                },
                Content = content
            };
            // The stored bearer token authorizes this POST, unlike DeleteShipments, which sends
            // Basic credentials.
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);

            // The body is parsed whatever the HTTP status, so an error answer becomes whatever
            // DocumentResponse its JSON maps to.
            return JsonConvert.DeserializeObject<DocumentResponse>(await RequestShipmentAndLabel(request));
        }
    }
}
