/*
 * Requests a token by posting the grant type, username, password, client id and client secret as
 * form-encoded fields, then deserializes the JSON reply into TokenData. The status code and any
 * error text are attached as ResponseMetaData. A failure status therefore comes back as a
 * TokenData object rather than an exception, while network errors still throw.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using RalvaZo.Models.ExternalServices.Auth.OAuth.Models;
using ZALROTRO.Auth.Response;
using Newtonsoft.Json;

namespace ZALROTRO.Services.Authentication
{
    internal class DHLAuthService
    {
        /// <summary>
        /// One client per service instance, reused for every token request this instance makes.
        /// </summary>
        private readonly HttpClient _webClient;

        internal DHLAuthService()
        {
            _webClient = new HttpClient();
        }

        internal async Task<TokenData> RequestToken(string url, AuthModel authdata)
        {
            var content = new FormUrlEncodedContent(new[]
            {
                new KeyValuePair<string, string>("grant_type", authdata.Grant_Type),
                new KeyValuePair<string, string>("username", authdata.Username),
                new KeyValuePair<string, string>("password", authdata.Password),
                new KeyValuePair<string, string>("client_id", authdata.ClientId),
                new KeyValuePair<string, string>("client_secret", authdata.ClientSecret)
            });

            var response = await _webClient.PostAsync(url, content);
            var json = await response.Content.ReadAsStringAsync();
            // Runs before the status check, so error replies are parsed too. Fields that are
            // missing keep their defaults.
            var data = JsonConvert.DeserializeObject<TokenData>(json);

            var metaData = new HttpResponseMetaData
            {
                StatusCode = (int)response.StatusCode
            };

            if (response.IsSuccessStatusCode)
            {
                metaData.Message = "";
            }
            else
            {
                // Reads the body a second time. ReasonPhrase is used only if that read yields
                // null.
                metaData.Message = await response.Content.ReadAsStringAsync() ?? response.ReasonPhrase;
            }

            // Null for an empty or literal "null" body. The replacement has a null Token, so
            // DHL_Authorize requests again on the next read.
            if (data == null)
            {
                data = new TokenData();
            }

            data.ResponseMetaData = metaData;
            return data;
        }
    }
}
