/*
 * Models the token response. JsonProperty names map its JSON fields, and status metadata is
 * attached after deserialization.
 */
using System;
using Newtonsoft.Json;

namespace ZALROTRO.Auth.Response
{
    public class HttpResponseMetaData
    {
        public int StatusCode { get; set; }

        public string Message { get; set; }
    }

    public class TokenData
    {
        /// <summary>
        /// Set when the object is built, which is during deserialization. For example, expires_in
        /// 1800 received at 10:00:00 gives ExpiresAt 10:30:00. A missing expires_in stays 0, which
        /// makes the token expire as soon as it is received.
        /// </summary>
        private readonly DateTime _receivedAt = DateTime.Now;

        [JsonProperty("access_token")]
        public string Token { get; set; }

        [JsonProperty("token_type")]
        public string TokenType { get; set; }

        [JsonProperty("expires_in")]
        public int ExpartionInSeconds { get; set; }

        public DateTime ExpiresAt
        {
            get
            {
                return _receivedAt.AddSeconds(ExpartionInSeconds);
            }
        }

        public HttpResponseMetaData ResponseMetaData { get; set; }
    }
}
