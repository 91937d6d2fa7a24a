/*
 * Caches an OAuth token and fetches a new one through the injected IAuthService whenever the
 * cached one is missing or past its expiry. Auth must be set before the first Tokendata read,
 * because it is sent with the token request.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using RalvaZo.Models.ExternalServices.Auth.OAuth.AutheticationService;
using RalvaZo.Models.ExternalServices.MedicalPaymentServices.Optica.Contracts;
using Newtonsoft.Json;
using ZALROTRO.Auth.Response;

namespace RalvaZo.Models.ExternalServices.MedicalPaymentServices.Optica.Services
{
    public class OpticaAuthService : IOpticaAuthService
    {

        public OpticaAuthService(string authUrl, IAuthService authService)
        {
            _authUrl = authUrl;
            _authService = authService;
        }


        private readonly string _authUrl;
        private readonly IAuthService _authService;

        private TokenData _tokenData = new TokenData();

        public Auth.OAuth.Models.AuthModel Auth { get ; set ; }

        public TokenData Tokendata
        {
            get
            {
                var now = DateTime.Now;
                // ExpiresAt is compared with DateTime.Now, so it has to be local time. .Result
                // blocks the caller until the token request completes, and every service that
                // reads Token passes through here.
                if (string.IsNullOrEmpty(_tokenData?.Token) || now > _tokenData?.ExpiresAt)
                {
                    _tokenData = _authService.RequestToken(_authUrl, Auth).Result;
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
