/*
 * Contract for sending a connection test to a base URL through the given auth and request
 * services, with an optional string-array callback that defaults to null.
 */
using RalvaZo.Models.ExternalServices.Auth.OAuth.AutheticationService;
using System;

namespace RalvaZo.Models.ExternalServices.MedicalPaymentServices.Optica.Contracts
{
    public interface IConnectionTest
    {
        void SendTest(string baseUrl, IOpticaAuthService authService, IRequestService requestService, Action<string[]> save = null);
    }
}
