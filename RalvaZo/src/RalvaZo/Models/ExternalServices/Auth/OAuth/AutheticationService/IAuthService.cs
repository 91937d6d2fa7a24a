/*
 * Abstracts the token request so callers can depend on AuthService through this single operation.
 */
using RalvaZo.Models.ExternalServices.Auth.OAuth.Models;
using ZALROTRO.Auth.Response;
using System.Threading.Tasks;

namespace RalvaZo.Models.ExternalServices.Auth.OAuth.AutheticationService
{
    public interface IAuthService
    {
        Task<TokenData> RequestToken(string url, AuthModel authdata);
    }
}
