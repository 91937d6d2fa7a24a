/*
 * Sends an authorized GET to a ping path and stores the answer as one node under the TEST response
 * root, after clearing that root with a K command. SendTest builds the request, lets the
 * IRequestService deserialize the reply into PingPong200Response and, if a save callback is given,
 * passes it the two commands.
 */
using RalvaZo.Models.ExternalServices.MedicalPaymentServices.Optica.Contracts;
using RalvaZo.Models.ExternalServices.MedicalPaymentServices.Optica.Services.Models;
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;

namespace RalvaZo.Models.ExternalServices.MedicalPaymentServices.Optica.Services.RequestServices
{
    internal class TestRequest : IConnectionTest
    {
        private string _url;

        internal TestRequest(string url)
        {
            _url = url;
        }

        private HttpRequestMessage CreateRequest(string url, IOpticaAuthService authService)
        {
            return new HttpRequestMessage
            {
                Method = HttpMethod.Get,
                RequestUri = new Uri($"{_url}{url}"),
                Headers =
                {
                    Authorization = new AuthenticationHeaderValue("Bearer", authService.Tokendata.Token),
                }
            };
        }

        /// <summary>
        /// Uses the same quoting rule as RezeptService.Escape, without its decimal case: each
        /// double quote is doubled, and a null Answer ends up as an empty literal.
        /// </summary>
        private string[] GetSavingArray(PingPong200Response data)
        {
            return new string[]
            {
                "K ^ORECHZEN(%JOB,%MI,ORB,\"WEB\",\"OPTICA\",\"TEST\",\"RESPONSE\")",
                "S ^ORECHZEN(%JOB,%MI,ORB,\"WEB\",\"OPTICA\",\"TEST\",\"RESPONSE\",\"PING\")=\"" + Convert.ToString(data.Answer)?.Replace("\"", "\"\"") + "\"",
            };
        }

        public void SendTest(
            string pathparam,
            IOpticaAuthService authService,
            IRequestService requestService,
            Action<string[]> save = null)
        {
            var message = CreateRequest(pathparam, authService);
            var response = requestService.GetRequestResult<PingPong200Response>(message);

            if (save != null)
            {
                save(GetSavingArray(response));
            }
        }
    }
}
