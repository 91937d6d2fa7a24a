/*
 * Holds the settable auth model and token data that each Optica contract method receives next to a
 * request service.
 */
using RalvaZo.Models.ExternalServices.Auth.OAuth.Models;
using ZALROTRO.Auth.Response;

namespace RalvaZo.Models.ExternalServices.MedicalPaymentServices.Optica.Contracts;

public interface IOpticaAuthService
{
	AuthModel Auth { get; set; }
	TokenData Tokendata { get; set; }
}
