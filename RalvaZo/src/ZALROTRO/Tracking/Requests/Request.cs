/*
 * Immutable set of values for one tracking call, which Tracker.BuildUrl inserts into the request
 * XML.
 */
namespace ZALROTRO.Tracking.Requests
{
    public class Request
    {

        public Request(string app, string pw, string pCode, string IsoCode)
        {
            Appname = app;
            Pw = pw;
            PieceCode = pCode;
            // Null or empty falls back to "de"; whitespace such as " " is kept as given.
            IsoCodeLanguage = string.IsNullOrEmpty(IsoCode) ? "de" : IsoCode;
        }

        public string Appname { get; }
        public string Pw { get; }
        public string PieceCode { get; }
        public string IsoCodeLanguage { get; }
    }
}
