/*
 * Holds request body strings and header pairs together; every constructor funnels into the array
 * constructor.
 */
using System.Collections.Generic;

namespace RalvaZo.Models.ExternalServices.MedicalPaymentServices.Optica.Services.Models.Requests
{
    public class PostData
    {
        readonly string[] _content;
        readonly Dictionary<string, string> _headerData;

        public PostData(string content, Dictionary<string, string> headerData)
            : this(new string[] { content }, headerData)
        { }

        /// <summary>
        /// A null list fails in ToArray before the array constructor runs.
        /// </summary>
        public PostData(List<string> content, Dictionary<string, string> headerData)
            : this(content.ToArray(), headerData)
        { }

        public PostData(string[] content, Dictionary<string, string> headerData)
        {
            _content = content;
            // A null header map becomes an empty dictionary, so GetHeaders never returns null;
            // content is stored as given, without copying.
            _headerData = headerData == null ? new Dictionary<string, string>() : headerData;
        }

        public Dictionary<string, string> GetHeaders() => _headerData;
        public string[] GetContentString() => _content;
    }
}
