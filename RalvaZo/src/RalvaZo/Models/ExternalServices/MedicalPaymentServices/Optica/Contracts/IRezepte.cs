/*
 * Contract for two Rezept operations against a URL: reading Abrechnung Rezepte and submitting one
 * Rezept as PostData. Both are synchronous and take the same auth service, request service and
 * optional string-array callback as the other Optica contracts.
 */
using System;
using RalvaZo.Models.ExternalServices.MedicalPaymentServices.Optica.Services.Models.Requests;
using RalvaZo.Models.ExternalServices.Auth.OAuth.AutheticationService;
namespace RalvaZo.Models.ExternalServices.MedicalPaymentServices.Optica.Contracts
{
    public interface IRezepte
    {
        void GetAbrechnungRezepte(string url, IOpticaAuthService authService, IRequestService requestService, Action<string[]> save = null);
        void PostSubmitRezept(string url, IOpticaAuthService authService, IRequestService requestService, PostData rezept, Action<string[]> save = null);
    }
}
