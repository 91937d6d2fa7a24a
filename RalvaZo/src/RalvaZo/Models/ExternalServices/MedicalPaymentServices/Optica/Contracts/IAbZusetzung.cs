/*
 * Contract for fetching Ab- and Zusetzung data from a URL through the given auth and request
 * services, with an optional callback that takes a string array and defaults to null.
 */
using RalvaZo.Models.ExternalServices.Auth.OAuth.AutheticationService;
using System;

namespace RalvaZo.Models.ExternalServices.MedicalPaymentServices.Optica.Contracts
{
    public interface IAbZusetzung
    {
        void GetAbZusetzung(string url, IOpticaAuthService authService, IRequestService requestService, Action<string[]> save = null);
    }
}
