/*
 * Turns an HttpRequestMessage into a result of reference type T.
 */
using System.Net.Http;

namespace RalvaZo.Models.ExternalServices.MedicalPaymentServices.Optica.Contracts;

public interface IRequestService
{
	T GetRequestResult<T>(HttpRequestMessage message) where T : class;
}
