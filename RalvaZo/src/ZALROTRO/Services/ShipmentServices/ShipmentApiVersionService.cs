using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace ZALROTRO.Services.ShipmentServices
{
    internal class ShipmentApiVersionService
    {
        /// <summary>
        /// Each call makes a new HttpClient and sends Basic authentication. The response body is
        /// returned only for a success status.
        /// </summary>
        private async Task<string> GetVersionResponse(DHL_Auth dhl, string url)
        {
            var result = "";
            using (var client = new HttpClient())
            {
                var credentials = Convert.ToBase64String(Encoding.ASCII.GetBytes(dhl.Username + ":" + dhl.Password));
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", credentials);
                var response = await client.GetAsync(url);
                response.EnsureSuccessStatusCode();
                result = await response.Content.ReadAsStringAsync();
            }

            return result;
        }

        public Task<string> GetVersionData(DHL_Auth dhl, string url)
        {
            return GetVersionResponse(dhl, url);
        }
    }
}
