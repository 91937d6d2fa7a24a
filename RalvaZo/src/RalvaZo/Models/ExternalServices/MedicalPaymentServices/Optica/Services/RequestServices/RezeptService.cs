/*
 * Sends requests to a remote billing service and turns the typed replies into command strings in M
 * (MUMPS) syntax. The commands write the replies under one node of the global ^ORECHZEN. Each
 * public method builds an HttpRequestMessage with CreateRequest, hands it to the injected
 * IRequestService for a typed result, and passes that result to the matching CreateDbCmds
 * overload. The resulting command array goes to an optional save callback. The only state kept
 * between calls is the base URL from the constructor. The bearer token is read from the auth
 * service each time a request is built, so it must already be set.
 */
using RalvaZo.Models.ExternalServices.MedicalPaymentServices.Optica.Contracts;
using RalvaZo.Models.ExternalServices.MedicalPaymentServices.Optica.Services.Models;
using RalvaZo.Models.ExternalServices.MedicalPaymentServices.Optica.Services.Models.Requests;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;

namespace RalvaZo.Models.ExternalServices.MedicalPaymentServices.Optica.Services.RequestServices
{
    /// <summary>
    /// Every command list it produces starts by clearing the RESPONSE node, so the GET and POST
    /// paths overwrite each other's stored results rather than adding to them.
    /// </summary>
    internal class RezeptService : IRezepte
    {
        /// <summary>
        /// Base address that every request path is appended to; set once in the constructor and
        /// never changed.
        /// </summary>
        private readonly string _url;

        /// <summary>
        /// Stores the base URL exactly as given: no trimming, validation or trailing-slash handling
        /// is done here.
        /// </summary>
        internal RezeptService(string url)
        {
            _url = url;
        }

        /// <summary>
        /// Turns a value into text for use inside a double-quoted M string literal, where a quote
        /// is written as two quotes. Decimals use the invariant culture, so 12.5m becomes 12.5 and
        /// not 12,5 under a German culture. Every other value goes through Convert.ToString, and a
        /// null value becomes an empty string. Example: He said "ok" becomes He said ""ok"", which
        /// stays one literal when placed between the quotes in the Set commands below.
        /// </summary>
        internal static string Escape(object value)
        {
            return (value is decimal d ? d.ToString(System.Globalization.CultureInfo.InvariantCulture) : Convert.ToString(value))?.Replace("\"", "\"\"");
        }

        /// <summary>
        /// Builds a GET request when requestData is null and a POST otherwise. Both carry the
        /// bearer token current at build time. Only the POST case gets extra headers and a body.
        /// </summary>
        private HttpRequestMessage CreateRequest(
            string url,
            IOpticaAuthService authService,
            PostData requestData = null)
        {
            // Starts as GET and is switched to POST only when request data is supplied; the final
            // value is assigned to the message after the body is attached.
            var method = HttpMethod.Get;
            // The base URL and the path are joined with no separator, so any slash between them
            // must already be at the end of one or the start of the other. Reading
            // authService.Tokendata.Token here requires the token data to be present before the
            // call.
            var message = new HttpRequestMessage
            {
                RequestUri = new Uri($"{_url}{url}"),
                Headers =
                {
                    Authorization = new AuthenticationHeaderValue(
                        "Bearer",
                        authService.Tokendata.Token)
                }
            };

            // A non-null PostData is what turns the request into a POST, even if it yields no
            // headers and empty content.
            if (requestData != null)
            {
                method = HttpMethod.Post;

                // The headers from the request data are copied, and its content strings, joined,
                // are the JSON body.
                foreach (var header in requestData.GetHeaders())
                {
                    // HttpRequestHeaders.Add checks header names, so content headers such as
                    // Content-Type cannot come through GetHeaders. The JSON content type is set on
                    // the StringContent instead.
                    message.Headers.Add(header.Key, header.Value);
                }
                message.Content = new StringContent(string.Concat(requestData.GetContentString()), System.Text.Encoding.UTF8, "application/json");
            }

            // The method is set last so the single assignment reflects whether request data was
            // given.
            message.Method = method;

            return message;
        }

        /// <summary>
        /// Converts the per-line replies of a submission into M commands. It returns one Kill for
        /// the RESPONSE node followed by Set commands for each reply. With an empty array only the
        /// Kill is returned, which still clears any earlier result. Each reply's Errors must be
        /// non-null because it is enumerated without a check.
        /// </summary>
        internal static string[] CreateDbCmds(AbrechnungszeileResponse[] data)
        {
            // Error numbering starts at 1 and is shared across all replies rather than reset per
            // reply. Example: replies with two and one errors write ERROR,1 and ERROR,2, then
            // ERROR,3.
            int counter = 1;
            var list = new List<string>();
            // The path is left without its closing parenthesis so each command can append further
            // subscripts and then close it.
            string pathTo = "^ORECHZEN(%JOB,%MI,ORB,\"WEB\",\"OPTICA\",\"HMREZ\",\"RESPONSE\"";

            // The Kill must come before the Sets; otherwise error entries with higher numbers from
            // an earlier, longer result would survive next to the new ones.
            list.Add($"K {pathTo})");

            foreach (var response in data)
            {
                // These four nodes have no per-reply subscript, so with several replies each Set
                // replaces the previous reply's value and the last reply's values remain.
                list.Add($@"S {pathTo},""LINEINDEX"")=""{Escape(response.LineIndex)}""");
                list.Add($@"S {pathTo},""STATUS"")=""{Escape(response.Status)}""");
                list.Add($@"S {pathTo},""BELEGIDLEISTUNGSERBRINGER"")=""{Escape(response.BelegIdLeistungserbringer)}""");
                list.Add($@"S {pathTo},""ERRORCODE"")=""{Escape(response.ErrorCode)}""");

                foreach (var error in response.Errors)
                {
                    list.Add($@"S {pathTo},""ERROR"",{counter})=""{Escape(error)}""");
                    counter++;
                }
            }

            return list.ToArray();
        }

        /// <summary>
        /// Converts the billing metadata and its prescriptions into M commands under the same
        /// RESPONSE node the submission path uses. It first clears the node and then writes the
        /// top-level fields. Next come numbered REZEPTE entries, each with nested insured-person,
        /// alternate-recipient, prescriber, optional accident, diagnosis and service subtrees.
        /// </summary>
        private string[] CreateDbCmds(MetadatenAbrechnungen data)
        {
            var list = new List<string>();
            // Same node text as in the other overload, written as a verbatim string, so a fetch
            // and a submission share one storage location.
            string pathTo = @"^ORECHZEN(%JOB,%MI,ORB,""WEB"",""OPTICA"",""HMREZ"",""RESPONSE""";

            // Clearing first removes prescriptions, services and staff entries left from a
            // previous result that had more of them.
            list.Add($"K {pathTo})");
            list.Add($@"S {pathTo},""IKABRECHNUNGSZENTRUM"")=""{Escape(data.IkAbrechnungszentrum)}""");
            list.Add($@"S {pathTo},""NAMEABRECHNUNGSZENTRUM"")=""{Escape(data.NameAbrechnungszentrum)}""");
            list.Add($@"S {pathTo},""LEISTUNGSERBRINGERIK"")=""{Escape(data.LeistungserbringerIk)}""");
            list.Add($@"S {pathTo},""KUNDENNUMMERABRECHNUNGSZENTRUM"")=""{Escape(data.KundenNummerAbrechnungszentrum)}""");
            list.Add($@"S {pathTo},""FILIALENNUMMERLEISTUNGSERBRINGER"")=""{Escape(data.FilialenummerLeistungserbringer)}""");
            list.Add($@"S {pathTo},""ABRECHNUNGSMONATABRECCHNUNGSZENTRUM"")=""{Escape(data.AbrechnungsMonatAbrechnungszentrum)}""");
            list.Add($@"S {pathTo},""ABRECHNUNGSJAHRABRECCHNUNGSZENTRUM"")=""{Escape(data.AbrechnungsJahrAbrechnungszentrum)}""");
            list.Add($@"S {pathTo},""ANZAHLBELEGE"")=""{Escape(data.AnzahlBelege)}""");
            list.Add($@"S {pathTo},""ZEITSTEMPEL"")=""{Escape(data.Zeitstempel)}""");
            // The request id is turned to a string before escaping, so Escape only doubles any
            // quotes and its decimal branch never applies.
            list.Add($@"S {pathTo},""REQUESTID"")=""{Escape(data.RequestID.ToString())}""");

            // Prescriptions are numbered from 1 in the order Rezepte yields them; the counter is
            // only advanced at the end of each prescription.
            int rezeptcounter = 1;
            foreach (var rezept in data.Rezepte)
            {
                list.Add($@"S {pathTo},""REZEPTE"",{rezeptcounter},""RECHNUNGSNUMMERABRECHNUNGSZENTRUM"")=""{Escape(rezept.RechnungsnummerAbrechnungszentrum)}""");
                list.Add($@"S {pathTo},""REZEPTE"",{rezeptcounter},""RECHNUNGSDATUMABRECHNUNGSZENTRUM"")=""{Escape(rezept.RechnungsdatumAbrechnungszentrum)}""");
                list.Add($@"S {pathTo},""REZEPTE"",{rezeptcounter},""ABRECHNUNGSART"")=""{Escape(rezept.AbrechnungsArt)}""");
                list.Add($@"S {pathTo},""REZEPTE"",{rezeptcounter},""BELEGEIDABRECHNUNGSZENTRUM"")=""{Escape(rezept.BelegIdAbrechnungszentrum)}""");
                list.Add($@"S {pathTo},""REZEPTE"",{rezeptcounter},""BELEGEIDLEISTUNGSERBRINGER"")=""{Escape(rezept.BelegIdLeistungserbringer)}""");
                list.Add($@"S {pathTo},""REZEPTE"",{rezeptcounter},""RECHNUNGIDLEISTUNGSERBRINGER"")=""{Escape(rezept.RechnungIdLeistungserbringer)}""");
                list.Add($@"S {pathTo},""REZEPTE"",{rezeptcounter},""RECHNUNGSNUMMERKOSTENTRAEGER"")=""{Escape(rezept.RechnungsnummerKostentraeger)}""");
                list.Add($@"S {pathTo},""REZEPTE"",{rezeptcounter},""ABRECHNUNGSSTATUS"")=""{Escape(rezept.Abrechnungsstatus)}""");
                list.Add($@"S {pathTo},""REZEPTE"",{rezeptcounter},""ABRECHNUNGSSTATUSDETAIL"")=""{Escape(rezept.AbrechnungsstatusDetail)}""");
                list.Add($@"S {pathTo},""REZEPTE"",{rezeptcounter},""ABRCHNUNGSPARAGRAPHSGBV"")=""{Escape(rezept.AbrechnungsparagraphSgbV)}""");
                list.Add($@"S {pathTo},""REZEPTE"",{rezeptcounter},""AUFTRAGIDLEISTUNGSERBRINGER"")=""{Escape(rezept.AuftragIdLeistungserbringer)}""");
                list.Add($@"S {pathTo},""REZEPTE"",{rezeptcounter},""KENNZEICHENAUFTRAGMITMEHRERENREZEPTEN"")=""{Escape(rezept.KennzeichenAuftragMitMehrerenRezepten)}""");
                list.Add($@"S {pathTo},""REZEPTE"",{rezeptcounter},""BELEGIDREFERENZ"")=""{Escape(rezept.BelegIdReferenz)}""");
                list.Add($@"S {pathTo},""REZEPTE"",{rezeptcounter},""KENNZEICHENREFERENZ"")=""{Escape(rezept.KennzeichenReferenz)}""");
                list.Add($@"S {pathTo},""REZEPTE"",{rezeptcounter},""REZEPTBRUTTO"")=""{Escape(rezept.Rezeptbrutto)}""");
                list.Add($@"S {pathTo},""REZEPTE"",{rezeptcounter},""REZEPTGESETZLICHEZUZAHLUNG"")=""{Escape(rezept.RezeptGesetzlicheZuzahlung)}""");
                list.Add($@"S {pathTo},""REZEPTE"",{rezeptcounter},""REZEPTEIGENANTEIL"")=""{Escape(rezept.RezeptEigenanteil)}""");
                list.Add($@"S {pathTo},""REZEPTE"",{rezeptcounter},""REZEPTMEHRKOSTEN"")=""{Escape(rezept.RezeptMehrkosten)}""");
                list.Add($@"S {pathTo},""REZEPTE"",{rezeptcounter},""KENNZEICHENINKASSO"")=""{Escape(rezept.KennzeichenInkasso)}""");
                list.Add($@"S {pathTo},""REZEPTE"",{rezeptcounter},""SPRECHSTUNDENBEDARF"")=""{Escape(rezept.Sprechstundenbedarf)}""");
                list.Add($@"S {pathTo},""REZEPTE"",{rezeptcounter},""KENNZEICHENHILFSMITTEL"")=""{Escape(rezept.KennzeichenHilfsmittel)}""");
                list.Add($@"S {pathTo},""REZEPTE"",{rezeptcounter},""DAUERVERORDNUNG"")=""{Escape(rezept.Dauerverordnung)}""");
                list.Add($@"S {pathTo},""REZEPTE"",{rezeptcounter},""GENEHMIGUNGSDATUM"")=""{Escape(rezept.Genehmigungsdatum)}""");
                list.Add($@"S {pathTo},""REZEPTE"",{rezeptcounter},""GENEHMIGUNGSKENNZEICHEN"")=""{Escape(rezept.Genehmigungskennzeichen)}""");
                list.Add($@"S {pathTo},""REZEPTE"",{rezeptcounter},""GENEHMIGUNGSART"")=""{Escape(rezept.Genehmigungsart)}""");
                list.Add($@"S {pathTo},""REZEPTE"",{rezeptcounter},""VERORDNUNGSDATUM"")=""{Escape(rezept.Verordnungsdatum)}""");
                // Versicherter, AbweichenderRechnungsEmpfaenger and Verordner are dereferenced
                // without null checks, so every prescription must carry all three. Only Unfall is
                // treated as optional.
                list.Add($@"S {pathTo},""REZEPTE"",{rezeptcounter},""VERSICHERTER"",""VERSICHERUNGSART"")=""{Escape(rezept.Versicherter.Versicherungsart)}""");
                list.Add($@"S {pathTo},""REZEPTE"",{rezeptcounter},""VERSICHERTER"",""KENNZEICHENPFLEGEVERSICHERUNG"")=""{Escape(rezept.Versicherter.KennzeichenPflegeversicherung)}""");
                list.Add($@"S {pathTo},""REZEPTE"",{rezeptcounter},""VERSICHERTER"",""VERSICHERTENSTATUS"")=""{Escape(rezept.Versicherter.Versichertenstatus)}""");
                list.Add($@"S {pathTo},""REZEPTE"",{rezeptcounter},""VERSICHERTER"",""VERSICHERTENNUMMER"")=""{Escape(rezept.Versicherter.Versichertennummer)}""");
                list.Add($@"S {pathTo},""REZEPTE"",{rezeptcounter},""VERSICHERTER"",""KASSENIK"")=""{Escape(rezept.Versicherter.KassenIk)}""");
                list.Add($@"S {pathTo},""REZEPTE"",{rezeptcounter},""VERSICHERTER"",""TITEL"")=""{Escape(rezept.Versicherter.Titel)}""");
                list.Add($@"S {pathTo},""REZEPTE"",{rezeptcounter},""VERSICHERTER"",""ANREDE"")=""{Escape(rezept.Versicherter.Anrede)}""");
                list.Add($@"S {pathTo},""REZEPTE"",{rezeptcounter},""VERSICHERTER"",""NACHNAME"")=""{Escape(rezept.Versicherter.Nachname)}""");
                list.Add($@"S {pathTo},""REZEPTE"",{rezeptcounter},""VERSICHERTER"",""VORNAME"")=""{Escape(rezept.Versicherter.Vorname)}""");
                list.Add($@"S {pathTo},""REZEPTE"",{rezeptcounter},""VERSICHERTER"",""GESCHLECHT"")=""{Escape(rezept.Versicherter.Geschlecht)}""");
                list.Add($@"S {pathTo},""REZEPTE"",{rezeptcounter},""VERSICHERTER"",""GEBURTSTAG"")=""{Escape(rezept.Versicherter.Geburtsdatum)}""");
                list.Add($@"S {pathTo},""REZEPTE"",{rezeptcounter},""VERSICHERTER"",""STRASSE"")=""{Escape(rezept.Versicherter.Strasse)}""");
                list.Add($@"S {pathTo},""REZEPTE"",{rezeptcounter},""VERSICHERTER"",""POSTLEITZAHL"")=""{Escape(rezept.Versicherter.Postleitzahl)}""");
                list.Add($@"S {pathTo},""REZEPTE"",{rezeptcounter},""VERSICHERTER"",""ORT"")=""{Escape(rezept.Versicherter.Ort)}""");
                list.Add($@"S {pathTo},""REZEPTE"",{rezeptcounter},""VERSICHERTER"",""LAENDERKENNZEICHEN"")=""{Escape(rezept.Versicherter.Laenderkennzeichen)}""");
                list.Add($@"S {pathTo},""REZEPTE"",{rezeptcounter},""VERSICHERTER"",""EXTERNEKUNDENIDLEISTUNGSERBRINGER"")=""{Escape(rezept.Versicherter.ExterneKundenIdLeistungserbringer)}""");
                list.Add($@"S {pathTo},""REZEPTE"",{rezeptcounter},""VERSICHERTER"",""RECHNUNGSNUMMERPRIVAT"")=""{Escape(rezept.Versicherter.RechnungsnummerPrivat)}""");
                list.Add($@"S {pathTo},""REZEPTE"",{rezeptcounter},""VERSICHERTER"",""RECHNUNGSARTPRIVAT"")=""{Escape(rezept.Versicherter.RechnungsArtPrivat)}""");
                list.Add($@"S {pathTo},""REZEPTE"",{rezeptcounter},""ABWEICHENDERRECHNUNGSEMPFAENGER"",""ANREDE"")=""{Escape(rezept.AbweichenderRechnungsEmpfaenger.Anrede)}""");
                list.Add($@"S {pathTo},""REZEPTE"",{rezeptcounter},""ABWEICHENDERRECHNUNGSEMPFAENGER"",""NACHNAME"")=""{Escape(rezept.AbweichenderRechnungsEmpfaenger.Nachname)}""");
                list.Add($@"S {pathTo},""REZEPTE"",{rezeptcounter},""ABWEICHENDERRECHNUNGSEMPFAENGER"",""STRASSE"")=""{Escape(rezept.AbweichenderRechnungsEmpfaenger.Strasse)}""");
                list.Add($@"S {pathTo},""REZEPTE"",{rezeptcounter},""ABWEICHENDERRECHNUNGSEMPFAENGER"",""POSTLEITZAHL"")=""{Escape(rezept.AbweichenderRechnungsEmpfaenger.Postleitzahl)}""");
                list.Add($@"S {pathTo},""REZEPTE"",{rezeptcounter},""ABWEICHENDERRECHNUNGSEMPFAENGER"",""ORT"")=""{Escape(rezept.AbweichenderRechnungsEmpfaenger.Ort)}""");
                list.Add($@"S {pathTo},""REZEPTE"",{rezeptcounter},""ABWEICHENDERRECHNUNGSEMPFAENGER"",""LAENDERKENNZEICHEN"")=""{Escape(rezept.AbweichenderRechnungsEmpfaenger.Laenderkennzeichen)}""");
                list.Add($@"S {pathTo},""REZEPTE"",{rezeptcounter},""VERORDNER"",""ARZTNUMMER"")=""{Escape(rezept.Verordner.Arztnummer)}""");
                list.Add($@"S {pathTo},""REZEPTE"",{rezeptcounter},""VERORDNER"",""BETRIEBSSTAETTENNUMMER"")=""{Escape(rezept.Verordner.Betriebsstaettennummer)}""");
                list.Add($@"S {pathTo},""REZEPTE"",{rezeptcounter},""VERORDNER"",""KENNZEICHENVERORDNUNGSBESONDERHEITEN"")=""{Escape(rezept.Verordner.KennzeichenVerordnungsbesonderheiten)}""");

                // When Unfall is null no UNFALL subtree is written at all, and no empty
                // placeholders are set.
                if (rezept.Unfall != null)
                {
                    list.Add($@"S {pathTo},""REZEPTE"",{rezeptcounter},""UNFALL"",""UNFALLKENNZEICHEN"")=""{Escape(rezept.Unfall.Unfallkennzeichen)}""");
                    list.Add($@"S {pathTo},""REZEPTE"",{rezeptcounter},""UNFALL"",""UNFALLTAG"")=""{Escape(rezept.Unfall.Unfalltag)}""");
                    list.Add($@"S {pathTo},""REZEPTE"",{rezeptcounter},""UNFALL"",""BVG"")=""{Escape(rezept.Unfall.Bvg)}""");
                }

                foreach (var diag in rezept.Diagnoseschluessel)
                {
                    // The diagnosis key is used both as the subscript and as the value, so
                    // duplicate keys within one prescription write the same node and only one
                    // entry remains.
                    list.Add($@"S {pathTo},""REZEPTE"",{rezeptcounter},""DIAGNOSESCHLUESSEL"",""{Escape(diag)}"")=""{Escape(diag)}""");
                }

                // Service numbering restarts at 1 for every prescription. Example: the first
                // service of the second prescription is REZEPTE,2,LEISTUNG,1.
                int leistungcounter = 1;
                foreach (var leistung in rezept.Leistungen)
                {
                    // The subscript text, not the property name, decides which node receives a
                    // value; several differ from their property, for example GEBURTSTAG holds
                    // Geburtsdatum. Changing either spelling moves where the data lands.
                    list.Add($@"S {pathTo},""REZEPTE"",{rezeptcounter},""LEISTUNG"",{leistungcounter},""LAUFENDENUMMER"")=""{Escape(leistung.LaufendeNummer)}""");
                    list.Add($@"S {pathTo},""REZEPTE"",{rezeptcounter},""LEISTUNG"",{leistungcounter},""HILFSMITTELIDENTIFIKATIONSNUMMER"")=""{Escape(leistung.HilfsmittelIdentifikationsnummer)}""");
                    list.Add($@"S {pathTo},""REZEPTE"",{rezeptcounter},""LEISTUNG"",{leistungcounter},""ABRECHNUNGSPOSITIONSNUMMER"")=""{Escape(leistung.Abrechnungspositionsnummer)}""");
                    list.Add($@"S {pathTo},""REZEPTE"",{rezeptcounter},""LEISTUNG"",{leistungcounter},""HILFSMITTELKENNZEICHEN"")=""{Escape(leistung.HilfsmittelKennzeichen)}""");
                    list.Add($@"S {pathTo},""REZEPTE"",{rezeptcounter},""LEISTUNG"",{leistungcounter},""PRODUKTIONSBESONDERHEITEN"")=""{Escape(leistung.Produktbesonderheiten)}""");
                    list.Add($@"S {pathTo},""REZEPTE"",{rezeptcounter},""LEISTUNG"",{leistungcounter},""BEZEICHNUNG"")=""{Escape(leistung.Bezeichnung)}""");
                    list.Add($@"S {pathTo},""REZEPTE"",{rezeptcounter},""LEISTUNG"",{leistungcounter},""INVENTARNUMMER"")=""{Escape(leistung.Inventarnummer)}""");
                    list.Add($@"S {pathTo},""REZEPTE"",{rezeptcounter},""LEISTUNG"",{leistungcounter},""FAKTOR"")=""{Escape(leistung.Faktor)}""");
                    list.Add($@"S {pathTo},""REZEPTE"",{rezeptcounter},""LEISTUNG"",{leistungcounter},""BRUTTOPOSITION"")=""{Escape(leistung.BruttoPosition)}""");
                    list.Add($@"S {pathTo},""REZEPTE"",{rezeptcounter},""LEISTUNG"",{leistungcounter},""ZUZAHLUNGSPOSITION"")=""{Escape(leistung.ZuzahlungPosition)}""");
                    list.Add($@"S {pathTo},""REZEPTE"",{rezeptcounter},""LEISTUNG"",{leistungcounter},""ZUZAHLUNGSART"")=""{Escape(leistung.Zuzahlungsart)}""");
                    list.Add($@"S {pathTo},""REZEPTE"",{rezeptcounter},""LEISTUNG"",{leistungcounter},""EIGENANTEILPOSITION"")=""{Escape(leistung.EigenanteilPosition)}""");
                    list.Add($@"S {pathTo},""REZEPTE"",{rezeptcounter},""LEISTUNG"",{leistungcounter},""LEISTUNGSERBRINGERDATUM"")=""{Escape(leistung.LeistungserbringungDatum)}""");
                    list.Add($@"S {pathTo},""REZEPTE"",{rezeptcounter},""LEISTUNG"",{leistungcounter},""KENNZEICHENMEHRWERTSTEUERPOSITION"")=""{Escape(leistung.KennzeichenMehrwertsteuerPosition)}""");
                    list.Add($@"S {pathTo},""REZEPTE"",{rezeptcounter},""LEISTUNG"",{leistungcounter},""MEHRWERTSTEUERSATZPOSITION"")=""{Escape(leistung.MehrwertsteuersatzPosition)}""");
                    list.Add($@"S {pathTo},""REZEPTE"",{rezeptcounter},""LEISTUNG"",{leistungcounter},""MEHRWERTSTEUERBETRAG"")=""{Escape(leistung.MehrwertsteuerBetrag)}""");
                    list.Add($@"S {pathTo},""REZEPTE"",{rezeptcounter},""LEISTUNG"",{leistungcounter},""ANWENDUNGSORT"")=""{Escape(leistung.Anwendungsort)}""");
                    list.Add($@"S {pathTo},""REZEPTE"",{rezeptcounter},""LEISTUNG"",{leistungcounter},""VERSORGUNGSZEITRAUMVON"")=""{Escape(leistung.VersorgungszeitraumVon)}""");
                    list.Add($@"S {pathTo},""REZEPTE"",{rezeptcounter},""LEISTUNG"",{leistungcounter},""VERSORGUNGSZEITRAUMBIS"")=""{Escape(leistung.VersorgungszeitraumBis)}""");
                    list.Add($@"S {pathTo},""REZEPTE"",{rezeptcounter},""LEISTUNG"",{leistungcounter},""LEISTUNGSERBRINGERGRUPPENSCHLUESSEL"")=""{Escape(leistung.Leistungserbringergruppenschluessel)}""");
                    list.Add($@"S {pathTo},""REZEPTE"",{rezeptcounter},""LEISTUNG"",{leistungcounter},""BEGRUENDUNGSTEXT"")=""{Escape(leistung.Begruendungstext)}""");
                    list.Add($@"S {pathTo},""REZEPTE"",{rezeptcounter},""LEISTUNG"",{leistungcounter},""WARENGRUPPEIDLEISTUNGSERBRINGER"")=""{Escape(leistung.WarengruppeIdLeistungserbringer)}""");
                    list.Add($@"S {pathTo},""REZEPTE"",{rezeptcounter},""LEISTUNG"",{leistungcounter},""HANDELSGRUPPENIDLEISTUNGSERBRINGER"")=""{Escape(leistung.HandelsgruppeIdLeistungserbringer)}""");

                    // Staff entries restart at 1 for each service and nest one level below it.
                    // IdMitarbeiterLeistungserbringer must be non-null because it is enumerated
                    // directly.
                    int mitarbeitercounter = 1;
                    foreach (var mitarbeiterLeistung in leistung.IdMitarbeiterLeistungserbringer)
                    {
                        list.Add($@"S {pathTo},""REZEPTE"",{rezeptcounter},""LEISTUNG"",{leistungcounter},""MITARBEITERLEISTUNG"",{mitarbeitercounter},""MITARBEITERNUMMER"")=""{Escape(mitarbeiterLeistung.MitarbeiterNummer)}""");
                        list.Add($@"S {pathTo},""REZEPTE"",{rezeptcounter},""LEISTUNG"",{leistungcounter},""MITARBEITERLEISTUNG"",{mitarbeitercounter},""ANZAHL"")=""{Escape(mitarbeiterLeistung.Anzahl)}""");
                        mitarbeitercounter++;
                    }

                    leistungcounter++;
                }

                rezeptcounter++;
            }

            return list.ToArray();
        }

        /// <summary>
        /// Fetches billing metadata with a GET to the base URL plus url. The request is sent and
        /// the result fetched even when save is null; the result is then only discarded.
        /// </summary>
        public void GetAbrechnungRezepte(
            string url,
            IOpticaAuthService authService,
            IRequestService requestService,
            Action<string[]> save = null)
        {
            // No request data is passed, so CreateRequest builds a GET with only the Authorization
            // header.
            var message = CreateRequest(url, authService);
            var data = requestService.GetRequestResult<MetadatenAbrechnungen>(message);

            // The commands are built only when a callback exists, which keeps the conversion and
            // its null-sensitive dereferences off the path without a save.
            if (save != null)
            {
                save(CreateDbCmds(data));
            }
        }

        /// <summary>
        /// Submits data with a POST and hands the per-line replies, converted to M commands, to
        /// save when given.
        /// </summary>
        public void PostSubmitRezept(
            string url,
            IOpticaAuthService authService,
            IRequestService requestService,
            PostData data,
            Action<string[]> save = null)
        {
            var message = CreateRequest(url, authService, data);
            // The reply is read as an array of line results, one AbrechnungszeileResponse per
            // line, matching the static overload that consumes it.
            var responses = requestService.GetRequestResult<AbrechnungszeileResponse[]>(message);

            if (save != null)
            {
                save(CreateDbCmds(responses));
            }
        }
    }
}
