/*
 * Posts OAuth credentials as a form-encoded body to a token endpoint and returns a TokenData even
 * when the server reports a failure. RequestToken builds the form through BuildAuthData, sends it
 * with the instance's HttpClient, deserializes the body, then attaches the status code and error
 * text as ResponseMetaData, so callers check that instead of catching HTTP errors.
 */
using RalvaZo.Models.ExternalServices.Auth.OAuth.Models;
using Newtonsoft.Json;
using ZALROTRO.Auth.Response;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace RalvaZo.Models.ExternalServices.Auth.OAuth.AutheticationService
{
    public sealed class AuthService : IAuthService
    {
        /// <summary>
        /// Created once per AuthService and reused by every RequestToken call on that instance.
        /// </summary>
        private readonly HttpClient _httpClient;

        public AuthService()
        {
            _httpClient = new HttpClient();
        }

        private KeyValuePair<string, string>[] BuildAuthData(AuthModel data)
        {
            // Username and password are sent only when both are non-empty; for example Username
            // "u" with an empty Password yields just the three client fields.
            if (string.IsNullOrEmpty(data?.Username) || string.IsNullOrEmpty(data?.Password))
                return new KeyValuePair<string, string>[]
                {
                    new KeyValuePair<string, string>("grant_type", data.Grant_Type),
                    new KeyValuePair<string, string>("client_id",data.ClientId),
                    new KeyValuePair<string, string>("client_secret",data.ClientSecret)
                };
            else
                return new KeyValuePair<string, string>[]
                {
                    new KeyValuePair<string, string>("grant_type", data.Grant_Type),
                    new KeyValuePair<string, string>("client_id",data.ClientId),
                    new KeyValuePair<string, string>("client_secret",data.ClientSecret),
                    new KeyValuePair<string, string>("username", data.Username),
                    new KeyValuePair<string, string>("password", data.Password)
                };
        }

        public async Task<TokenData> RequestToken(string url, AuthModel authdata)
        {
            var content = new FormUrlEncodedContent(BuildAuthData(authdata));

            //Send data to get authorization token as response
            var response = await _httpClient.PostAsync(url, content);

            //Read response to 'TokenData' type object
            string contents = await response.Content.ReadAsStringAsync();
            // Null for an empty body or a non-JSON error body, which is replaced below.
            TokenData responseData = null;
            // A malformed body is tolerated only on a failed status; a JsonException on a success
            // status propagates to the caller.
            try
            {
                responseData = JsonConvert.DeserializeObject<TokenData>(contents);
            }
            catch (JsonException) when (!response.IsSuccessStatusCode)
            {
            }
            // On success Message is the empty string; on failure it holds the response body,
            // falling back to ReasonPhrase.
            HttpResponseMetaData addtionalMetadata = new HttpResponseMetaData
            {
                StatusCode = (int)response.StatusCode,
                Message = response.IsSuccessStatusCode ? ""
                          : await response?.Content.ReadAsStringAsync() ?? response?.ReasonPhrase
            };
            // Guarantees a non-null result so ResponseMetaData can be attached.
            responseData = responseData ?? new TokenData();
            responseData.ResponseMetaData = addtionalMetadata;

            return responseData;

        }

    }

}
