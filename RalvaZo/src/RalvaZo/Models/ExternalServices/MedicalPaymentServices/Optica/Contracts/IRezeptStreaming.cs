/*
 * Contract for posting Rezepte to a URL with a PostData payload and an optional string-array
 * callback. It is the only Optica contract here that returns a Task instead of void, so callers
 * can await it.
 */
using RalvaZo.Models.ExternalServices.Auth.OAuth.AutheticationService;
using RalvaZo.Models.ExternalServices.MedicalPaymentServices.Optica.Services.Models.Requests;
using System;
using System.Threading.Tasks;

namespace RalvaZo.Models.ExternalServices.MedicalPaymentServices.Optica.Contracts
{
    public interface IRezeptStreaming
    {
        Task PostRezepte(string url, IOpticaAuthService authService, IRequestService requestService, PostData data, Action<string[]> save = null);
    }
}
