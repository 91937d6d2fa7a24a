/*
 * Bundles the credentials for the DHL services: the username and password are stored as given, and
 * one DHL_Authorize is built from the auth data and base auth URL at construction and exposed
 * read-only.
 */
using RalvaZo.Models.ExternalServices.Auth.OAuth.Models;
using ZALROTRO.Auth;

namespace ZALROTRO
{
    public class DHL_Auth
    {
        readonly string _username;
        readonly string _password;
        readonly DHL_Authorize _authorize;

        public DHL_Auth(string username, string password, AuthModel authdata, string baseAuthUrl)
        {
            _username = username;
            _password = password;
            _authorize = new DHL_Authorize(authdata, baseAuthUrl);
        }

        public string Username => _username;
        public string Password => _password;
        public DHL_Authorize DHL_Authorize => _authorize;
    }
}
