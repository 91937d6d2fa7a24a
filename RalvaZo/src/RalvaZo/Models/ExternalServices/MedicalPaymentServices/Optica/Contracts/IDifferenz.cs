/*
 * Contract for fetching Differenzen from a URL through the given auth and request services, with
 * an optional string-array callback that defaults to null.
 */
using RalvaZo.Models.ExternalServices.Auth.OAuth.AutheticationService;
using System;
namespace RalvaZo.Models.ExternalServices.MedicalPaymentServices.Optica.Contracts
{
    public interface IDifferenz
    {
        void GetDifferenzen(string url, IOpticaAuthService authService, IRequestService requestService, Action<string[]> save = null);
    }
}
