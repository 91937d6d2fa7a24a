/*
 * Caches an access token for one account and base URL, and fetches a new one through
 * DHLAuthService when none is held or the held one has expired. Reading Tokendata is the only
 * thing that triggers a request. The setter replaces the cache without any check.
 */
using System;
using RalvaZo.Models.ExternalServices.Auth.OAuth.Models;
using ZALROTRO.Auth.Response;
using ZALROTRO.Services.Authentication;

namespace ZALROTRO.Auth
{
    public class DHL_Authorize
    {
        private readonly string _baseUrl;
        private readonly DHLAuthService _OAuthService;
        private TokenData _tokenData = new TokenData();

        public DHL_Authorize(AuthModel auth, string url)
        {
            this.Auth = auth;
            _baseUrl = url;
            _OAuthService = new DHLAuthService();
        }

        public AuthModel Auth { get; set; }

        public TokenData Tokendata
        {
            get
            {
                // Refreshes when Token is null or empty, which includes a failed request that left
                // Token unset, or when local time is past ExpiresAt. Result blocks the caller
                // until the token request completes.
                if (string.IsNullOrEmpty(_tokenData?.Token) || DateTime.Now > _tokenData.ExpiresAt)
                {
                    _tokenData = _OAuthService.RequestToken(_baseUrl, this.Auth).Result;
                }

                return _tokenData;
            }
            set
            {
                _tokenData = value;
            }
        }
    }
}
