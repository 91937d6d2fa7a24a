/*
 * Posts PostData as a JSON body and records the single line result it gets back.
 * CreateRequestMessage writes each of data's content strings in order into one in-memory stream
 * and attaches it as the body, along with data's headers and a Bearer token. PostRezepte sends
 * that message through the supplied IRequestService and saves the reply in the same command layout
 * RezeptService uses for line results.
 */
using RalvaZo.Models.ExternalServices.MedicalPaymentServices.Optica.Contracts;
using RalvaZo.Models.ExternalServices.MedicalPaymentServices.Optica.Services.Models;
using RalvaZo.Models.ExternalServices.MedicalPaymentServices.Optica.Services.Models.Requests;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace RalvaZo.Models.ExternalServices.MedicalPaymentServices.Optica.Services.RequestServices
{
    internal class RezeptStreaminService : IRezeptStreaming
    {
        private string _url;

        internal RezeptStreaminService(string url)
        {
            _url = url;
        }

        private HttpRequestMessage CreateRequestMessage(
            string url,
            IOpticaAuthService authService,
            PostData data)
        {
            var message = new HttpRequestMessage();
            message.Method = HttpMethod.Post;
            message.RequestUri = new Uri($"{_url}{url}");
            message.Headers.Authorization = new AuthenticationHeaderValue("Bearer", authService.Tokendata.Token);

            foreach (var header in data.GetHeaders())
            {
                message.Headers.Add(header.Key, header.Value);
            }

            var msStream = new MemoryStream();
            var sw = new StreamWriter(msStream);

            foreach (var contentString in data.GetContentString())
            {
                sw.Write(contentString);
            }

            // Flush pushes the writer's buffered text into the stream, and rewinding to 0 lets
            // StreamContent read from the start; without either step the body would go out short
            // or empty. StreamWriter(Stream) writes UTF-8 without a byte-order mark.
            sw.Flush();
            msStream.Position = 0;

            var streamContent = new StreamContent(msStream);
            streamContent.Headers.ContentType = new MediaTypeHeaderValue("application/json");
            message.Content = streamContent;

            return message;
        }

        private string [] DbCmds(AbrechnungszeileResponse response)
        {
            return RezeptService.CreateDbCmds(new[] { response });
        }

        /// <summary>
        /// Contains no await, so the blocking request and the save both finish before the returned
        /// Task is handed back.
        /// </summary>
        public async Task PostRezepte(
            string url,
            IOpticaAuthService authService,
            IRequestService requestService,
            PostData data,
            Action<string[]> save = null)
        {
            var message = CreateRequestMessage(url, authService, data);
            var response = requestService.GetRequestResult<AbrechnungszeileResponse>(message);  
            
            if(save != null)
            {
                save(DbCmds(response));
            }
        }
    }
}
