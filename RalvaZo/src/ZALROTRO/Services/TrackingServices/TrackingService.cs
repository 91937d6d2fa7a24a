/*
 * Fetches tracking data as raw text with a GET request. The request uses Basic credentials built
 * from the account's username and password. Each call creates and disposes its own HttpClient.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace ZALROTRO.Services.TrackingServices
{
    internal class TrackingService
    {
        private async Task<string> GetResponse(DHL_Auth dhl, string url)
        {
            var result = "";
            using (var client = new HttpClient())
            {
                // The username and password are joined as "user:pass", ASCII-encoded and then
                // Base64-encoded. Characters outside ASCII become '?'.
                var credentials = Convert.ToBase64String(Encoding.ASCII.GetBytes(dhl.Username + ":" + dhl.Password));
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", credentials);
                // A non-success status code throws, so error pages never come back as
                // ordinary data.
                var response = await client.GetAsync(url);
                response.EnsureSuccessStatusCode();
                result = await response.Content.ReadAsStringAsync();
            }

            return result;
        }

        /// <summary>
        /// Returns the task itself, so the caller decides whether to await or block.
        /// </summary>
        public Task<string> GettrakingData(DHL_Auth dhl, string url)
        {
            return GetResponse(dhl, url);
        }
    }
}
