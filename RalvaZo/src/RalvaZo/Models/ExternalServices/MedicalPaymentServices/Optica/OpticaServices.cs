/*
 * Reads connection and OAuth settings from the ^OCONF global, builds one request service per
 * remote operation on a shared base URL, and dispatches a chosen operation to the matching
 * service. The constructor splits its command string into a settings key and a default operation.
 * GetAuthData must run before the services are created, because it fills _baseUrl as a side
 * effect. SendRequest asks the database for the operation's URL, calls the service and hands it
 * Save as the callback that writes result commands back to the database. The TEST and HMSTREAM
 * branches also read extra data from the database and report to the user by message box.
 */
using System;
using System.Collections.Generic;
using RalvaZo.Models.Data;
using RalvaZo.Models.ExternalServices.Auth.OAuth.AutheticationService;
using RalvaZo.Models.ExternalServices.MedicalPaymentServices.Optica.Contracts;
using RalvaZo.Models.ExternalServices.MedicalPaymentServices.Optica.Services;
using RalvaZo.Models.ExternalServices.MedicalPaymentServices.Optica.Services.Models.Requests;
using RalvaZo.Models.ExternalServices.MedicalPaymentServices.Optica.Services.RequestServices;
using RalvaZo.Models.ExternalServices.MedicalPaymentServices.Optica.Services.RequestServices.HttpService;
using RalvaZo.Models.Platform;

namespace RalvaZo.Models.ExternalServices.MedicalPaymentServices.Optica
{
    public class OpticaServices
    {
        private readonly IOpticaAuthService _authService;
        private readonly IConnectionTest _connectionTestService;
        private readonly IRezepte _rezepteService;
        private readonly IRezeptStreaming _rezeptStreamingService;
        private readonly IDifferenz _differenzService;
        private readonly IAbZusetzung _abZusetzungService;
        private readonly IRequestService _requestService;
        /// <summary>
        /// A constant passed as the first argument to every OXABRZEN lookup, so those lookups
        /// answer for this billing centre.
        /// </summary>
        private readonly string _abrechnungsZentrum;

        /// <summary>
        /// _baseUrl is set only inside GetAuthData, and _operation is the default that SendRequest
        /// uses when it is given null.
        /// </summary>
        private string _baseUrl, _operation;

        /// <summary>
        /// Dbcommando wird mit "§" getrennt, z.B "ORConst9-20 §Test", wollte eigentlich einen Strukt nutzen, aber das ist dann 
        /// vermutlich zu viel Arbeit für diese Methode
        /// </summary>
        /// <param name="requestData"></param>
        /// <param name="authService"></param>
        public OpticaServices(IAuthService authService, string requestData)
        {
            // For example, "A§TEST" gives orb "A" and _operation "TEST". Only the first two parts
            // are used, any text after a second § is ignored, and neither part is trimmed.
            var split = requestData?.Split('§');
            var orb = split[0];
            _operation = split[1];

            // This must come before the service constructors, because GetAuthData reads BASEURL
            // into _baseUrl and each service stores that value as the prefix of its request URIs.
            _authService = GetAuthData(authService, orb);
            _connectionTestService = new TestRequest(_baseUrl);
            _rezepteService = new RezeptService(_baseUrl);
            _rezeptStreamingService = new RezeptStreaminService(_baseUrl);
            _differenzService = new DifferenzService(_baseUrl);
            _abZusetzungService = new AbZuSetzungService(_baseUrl);
            _requestService = new RequestService();

            _abrechnungsZentrum = "OPTICA".ToUpper();
        }

        /// <summary>
        /// Doubles each double quote so a value can sit inside an M string literal, e.g. a"b
        /// becomes a""b; null stays null.
        /// </summary>
        private static string Escape(string value) => value?.Replace("\"", "\"\"");

        private OpticaAuthService GetAuthData(IAuthService authService, string orb)
        {
            // The subscript list is left open so that each setting name can be appended and the
            // parenthesis closed; orb selects the configuration branch.
            var conf = $"^OCONF(%MI,\"{Escape(orb)}\",\"WEB\",\"ABRECHNUNG\",\"OPTICA\",\"AUTH\"";
            OpticaAuthService result;

			// Each W command writes one configuration node, and QueryDb returns that output.
			// TOKENURL is where tokens are requested, while the client values go into Auth, which
			// the token request needs.
			result = new OpticaAuthService(AApp.Current.Du.QueryDb($"W {conf},\"TOKENURL\")"), authService); 
            result.Auth = new Auth.OAuth.Models.AuthModel()
            {
                ClientSecret = AApp.Current.Du.QueryDb($"W {conf},\"CLIENTSECRET\")"),
                ClientId = AApp.Current.Du.QueryDb($"W {conf},\"CLIENTID\")"),
                Grant_Type = AApp.Current.Du.QueryDb($"W {conf},\"GRANTTYPE\")")
            };

            // BASEURL becomes the shared prefix of the request URIs of all five services.
            _baseUrl = AApp.Current.Du.QueryDb($"W {conf},\"BASEURL\")");

            return result;
        }

        private void Save(string[] data)
        {
            // A null or empty array skips the database; otherwise the whole array is passed
            // unchanged in one QueryDb call.
            if (data?.Length == 0 || data == null) return;

            AApp.Current.Du.QueryDb(data);
        }

        public void SendRequest(string operation = null)
        {
            // Null falls back to the operation from the constructor, and upper-casing lets "test"
            // match the TEST case below.
            operation = (operation ?? _operation).ToUpper();

            string query = $@"W $$GetURL^OXABRZEN(""{_abrechnungsZentrum}"",""{Escape(operation)}"")";
            // Gets a URL or path for each operation; each service appends it directly to the
            // stored BASEURL, so a prefix P and a value /x give P/x with no separator added.
            string baseUrl = AApp.Current.Du.QueryDb(query);

            if (string.IsNullOrEmpty(baseUrl))
            {
                // With no URL configured, the operation is skipped without any message.
                return;
            }

            // An operation that is not listed below falls through and nothing is done.
            switch (operation)
            {
                case "TEST":
                    // SendTest is given Save, so its result commands reach the database the same
                    // way as for the other operations.
                    _connectionTestService.SendTest(baseUrl, _authService, _requestService, Save);

                    // The PING answer is read and then killed, so a later test cannot show an old
                    // result; the comparison with PONG ignores case.
                    string xyz = AApp.Current.Du.QueryDb($"W $G(^ORECHZEN(%JOB,%MI,ORB,\"WEB\",\"OPTICA\",\"TEST\",\"RESPONSE\",\"PING\"))");
                    AApp.Current.Du.QueryDb($"K ^ORECHZEN(%JOB,%MI,ORB,\"WEB\",\"OPTICA\",\"TEST\",\"RESPONSE\",\"PING\")");

                    AApp.Current.MsgBox(xyz.ToUpper() == "PONG" ? "Erfolgreich" : "Fehlgeschlagen", MsgLevel.Information);
                    break;

                case "HMABZU":
                    _abZusetzungService.GetAbZusetzung(baseUrl, _authService, _requestService, Save);
                    break;

                case "HMDIF":
                    _differenzService.GetDifferenzen(baseUrl, _authService, _requestService, Save);
                    break;

                case "HMREZ":
                    _rezepteService.GetAbrechnungRezepte(baseUrl, _authService, _requestService, Save);
                    break;

                case "HMSTREAM":
                    // Header data comes back as name,value pairs joined by this character, e.g.
                    // "A,1|B,2".
                    char separator = '|';

                    // Header Daten laden
                    query = $@"W $$GetHeaderData^OXABRZEN(""{_abrechnungsZentrum}"",""{Escape(operation)}"",""{separator}"")";
                    string headerData = AApp.Current.Du.QueryDb(query);

                    // Only the empty string stops here.
                    if (headerData == "")
                    {
                        AApp.Current.MsgBox("Keine Headerdaten für die Anfrage an Optica gefunden!", MsgLevel.Error);
                        return;
                    }

                    // Header Daten splitten
                    var headerSplit = headerData.Split(separator);

                    // Rezept Daten laden
                    query = $@"W $$GetBodyData^OXABRZEN(""{_abrechnungsZentrum}"",""{Escape(operation)}"")";
                    // headerData is reused, and from here on it holds the request body, not the
                    // header.
                    headerData = AApp.Current.Du.QueryDb(query);

                    if (headerData.IsNullOrEmpty())
                    {
                        AApp.Current.MsgBox("Keine Rezeptdaten für die Versendeung an Optica gefunden!", MsgLevel.Error);
                        return;
                    }

                    var header = new Dictionary<string, string>();
                    // For example, "A,1|B,2" gives A→"1" and B→"2". Text after a second comma in a
                    // pair is dropped, a pair without a comma throws IndexOutOfRangeException, and
                    // a repeated name throws ArgumentException from Add.
                    for (int i = 0; i < headerSplit.Length; i++)
                    {
                        var split = headerSplit[i].Split(',');
                        header.Add(split[0], split[1]);
                    }

                    // The body goes first, then the header dictionary.
                    var postData = new PostData(headerData, header);

                    // GetAwaiter().GetResult() waits for the post to finish, and any exception
                    // from the post is rethrown here.
                    _rezeptStreamingService.PostRezepte(baseUrl, _authService, _requestService, postData, Save).GetAwaiter().GetResult();
                    break;
            }


        }

    }
}
