/*
 * Fetches deduction (Abzusetzung) results with a GET request that carries a bearer token, then
 * turns the response into M commands that rebuild the HMABZU response node under ^ORECHZEN. The
 * request URI joins the base URL given to the constructor with the path passed on each call. The
 * command array starts with a kill of the whole node, followed by sets for the header fields and
 * then for each Abrechnung and its Abzusetzungen, numbered from 1. The array reaches the database
 * only when a save callback is supplied.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using RalvaZo.Models.ExternalServices.MedicalPaymentServices.Optica.Contracts;
using RalvaZo.Models.ExternalServices.MedicalPaymentServices.Optica.Services.Models;

namespace RalvaZo.Models.ExternalServices.MedicalPaymentServices.Optica.Services.RequestServices
{
    internal class AbZuSetzungService : IAbZusetzung
    {
        /// <summary>
        /// The prefix of every request URI; OpticaServices passes its configured BASEURL here.
        /// </summary>
        private readonly string _url;

        internal AbZuSetzungService(string url)
        {
            _url = url;
        }


        private HttpRequestMessage CreateRequest(string url, IOpticaAuthService authService)
        {
            // The two URL parts are joined with nothing in between, and new Uri throws
            // UriFormatException unless the result is absolute. With OpticaAuthService, reading
            // Tokendata may block while a new token is fetched.
            var request = new HttpRequestMessage
            {
                Method = HttpMethod.Get,
                RequestUri = new Uri($"{_url}{url}"),
                Headers =
                {
                    Authorization =
                        new AuthenticationHeaderValue("Bearer",
                            authService.Tokendata.Token)
                },
            };

            return request;
        }

        /// <summary>
        /// Delegates to RezeptService.Escape, so this service and DifferenzService quote values the
        /// same way.
        /// </summary>
        private static string Escape(object value) => RezeptService.Escape(value);

        private string[] CreateSavingData(MetadatenAbZusetzungen data)
        {
            // Left open so each command can add subscripts and close the parenthesis; %JOB, %MI
            // and ORB are M variables resolved when the command runs.
            var path = "^ORECHZEN(%JOB,%MI,ORB,\"WEB\",\"OPTICA\",\"HMABZU\",\"RESPONSE\"";
            // The kill comes first so that nothing from an earlier call survives under this node,
            // and every value is written as a quoted M string. AnzahlAbzusetzungen and Zeitstempel
            // are in mixed case, and M subscripts match case exactly, so readers must use these
            // exact spellings.
            var dbCmds = new List<string>()
            {
                "K " + path + ")",
                "S " + path + ",\"IKABRECHENZENTRUM\")=\"" + Escape(data.IkAbrechnungszentrum) + "\"",
                "S " + path + ",\"NAMEABRECHNUNGSZENTRUM\")=\"" + Escape(data.NameAbrechnungszentrum) + "\"",
                "S " + path + ",\"LEISTUNGSERBRINGERIK\")=\"" + Escape(data.LeistungserbringerIk) + "\"",
                "S " + path + ",\"KUNDENNUMMERABBRECHNUNGSZENTRUM\")=\"" + Escape(data.KundenNummerAbrechnungszentrum) + "\"",
                $"S {path},\"ABRECHNUNGSMONATABRECHNUNGSZENTRUM\")=\"{Escape(data.AbrechnungsMonatAbrechnungszentrum)}\"",
                $"S {path},\"ABRECHNUNGSJAHRABRECHNUNGSZENTRUM\")=\"{Escape(data.AbrechnungsJahrAbrechnungszentrum)}\"",
                $"S {path},\"AnzahlAbzusetzungen\")=\"{Escape(data.AnzahlAbZusetzungen)}\"",
                "S " + path + ",\"Zeitstempel\")=\"" + Escape(data.Zeitstempel) + "\""
            };
            // c numbers the Abrechnungen from 1 in list order, and i restarts at 1 for each
            // Abrechnung.
            var c = 1;

            // Abrechnungen and each AbZusetzungen list must be non-null, since foreach throws
            // NullReferenceException on null; empty lists add no commands.
            foreach (var abrechnung in data.Abrechnungen)
            {
                dbCmds.Add($"S {path},\"ABRECHNUNG\",{c},\"RECHNUNGSNUMMERABRECHNUNGSZENTRUM\")=\"{Escape(abrechnung.RechnungsnummerAbrechnungszentrum)}\"");
                dbCmds.Add($"S {path},\"ABRECHNUNG\",{c},\"RECHNUNGSDATUMABRECHNUNGSZENTRUM\")=\"{Escape(abrechnung.RechnungsdatumAbrechnungszentrum)}\"");

                int i = 1;
                foreach (var abzusetzung in abrechnung.AbZusetzungen)
                {
                    // For example, the first Abzusetzung of the second Abrechnung is stored at
                    // ...,"ABRECHNUNG",2,"ABZUSETZUNG",1,"ABZUSETZUNGSID").
                    dbCmds.Add($"S {path},\"ABRECHNUNG\",{c},\"ABZUSETZUNG\",{i},\"ABZUSETZUNGSID\")=\"{Escape(abzusetzung.AbZusetzungsId)}\"");
                    dbCmds.Add($"S {path},\"ABRECHNUNG\",{c},\"ABZUSETZUNG\",{i},\"BELEGEIDABRECHNUNGSZENTRUM\")=\"{Escape(abzusetzung.BelegIdAbrechnungsZentrum)}\"");
                    dbCmds.Add($"S {path},\"ABRECHNUNG\",{c},\"ABZUSETZUNG\",{i},\"RECHNUNGSIDLEISTUNGSERBRINGER\")=\"{Escape(abzusetzung.RechnungIdLeistungserbringer)}\"");
                    dbCmds.Add($"S {path},\"ABRECHNUNG\",{c},\"ABZUSETZUNG\",{i},\"ABZUSETZUNGSART\")=\"{Escape(abzusetzung.AbZusetzungsart)}\"");
                    dbCmds.Add($"S {path},\"ABRECHNUNG\",{c},\"ABZUSETZUNG\",{i},\"ABZUSETZUNGSBETRAG\")=\"{Escape(abzusetzung.AbZusetzungsBetrag)}\"");
                    dbCmds.Add($"S {path},\"ABRECHNUNG\",{c},\"ABZUSETZUNG\",{i},\"ABZUSETZUNGSHERKUNFT\")=\"{Escape(abzusetzung.AbZusetzungsHerkunft)}\"");
                    dbCmds.Add($"S {path},\"ABRECHNUNG\",{c},\"ABZUSETZUNG\",{i},\"KENNZEICHENMEHRWERTSTEUER\")=\"{Escape(abzusetzung.KennzeichenMehrwertsteuer)}\"");
                    dbCmds.Add($"S {path},\"ABRECHNUNG\",{c},\"ABZUSETZUNG\",{i},\"MEHRWERTSTEUERSATZ\")=\"{Escape(abzusetzung.MehrwertsteuerSatz)}\"");
                    dbCmds.Add($"S {path},\"ABRECHNUNG\",{c},\"ABZUSETZUNG\",{i},\"BEGRUENDUNGSTEXTSCHLUESSEL\")=\"{Escape(abzusetzung.BegruendungsTextSchluessel)}\"");
                    dbCmds.Add($"S {path},\"ABRECHNUNG\",{c},\"ABZUSETZUNG\",{i},\"BEGRUENDUNGSTEXT\")=\"{Escape(abzusetzung.BegruendungsText)}\"");
                    dbCmds.Add($"S {path},\"ABRECHNUNG\",{c},\"ABZUSETZUNG\",{i},\"EXTERNEKUNDENNUMMER\")=\"{Escape(abzusetzung.ExterneKundennummer)}\"");

                    // The Kostentraeger and Rechnung subnodes are written only when those objects
                    // exist, so code that reads the global must allow them to be absent.
                    if (abzusetzung.Kostentraeger != null)
                    {
                        dbCmds.Add($"S {path},\"ABRECHNUNG\",{c},\"ABZUSETZUNG\",{i},\"KOSTENTRAEGER\",\"KASSENIK\")=\"{Escape(abzusetzung.Kostentraeger.KassenIK)}\"");
                        dbCmds.Add($"S {path},\"ABRECHNUNG\",{c},\"ABZUSETZUNG\",{i},\"KOSTENTRAEGER\",\"KRANKENKASSE\")=\"{Escape(abzusetzung.Kostentraeger.Krankenkasse)}\"");
                        dbCmds.Add($"S {path},\"ABRECHNUNG\",{c},\"ABZUSETZUNG\",{i},\"KOSTENTRAEGER\",\"KOSTENTRAEGERIK\")=\"{Escape(abzusetzung.Kostentraeger.KostentraegerIK)}\"");
                        dbCmds.Add($"S {path},\"ABRECHNUNG\",{c},\"ABZUSETZUNG\",{i},\"KOSTENTRAEGER\",\"KOSTENTRAEGER\")=\"{Escape(abzusetzung.Kostentraeger.Kostentraegerr)}\"");
                        dbCmds.Add($"S {path},\"ABRECHNUNG\",{c},\"ABZUSETZUNG\",{i},\"KOSTENTRAEGER\",\"RECHNUNGSEMPFAENGERIK\")=\"{Escape(abzusetzung.Kostentraeger.RechnungsempfaengerIK)}\"");
                        dbCmds.Add($"S {path},\"ABRECHNUNG\",{c},\"ABZUSETZUNG\",{i},\"KOSTENTRAEGER\",\"RECHNUNGSEMPFAENGER\")=\"{Escape(abzusetzung.Kostentraeger.Rechnungsempfaenger)}\"");
                    }

                    if (abzusetzung.Rechnung != null)
                    {
                        dbCmds.Add($"S {path},\"ABRECHNUNG\",{c},\"ABZUSETZUNG\",{i},\"RECHNUNG\",\"RECHNUNGSNUMMER\")=\"{Escape(abzusetzung.Rechnung.Rechnungsnummer)}\"");
                        dbCmds.Add($"S {path},\"ABRECHNUNG\",{c},\"ABZUSETZUNG\",{i},\"RECHNUNG\",\"ABRECHNUNGSMONAT\")=\"{Escape(abzusetzung.Rechnung.Abrechnungsmonat)}\"");
                        dbCmds.Add($"S {path},\"ABRECHNUNG\",{c},\"ABZUSETZUNG\",{i},\"RECHNUNG\",\"ABRECHNUNGSJAHR\")=\"{Escape(abzusetzung.Rechnung.Abrechnungsjahr)}\"");
                    }

                    i++;
                }
                c++;
            }

            return dbCmds.ToArray();
        }

        public void GetAbZusetzung(string url, IOpticaAuthService authService, IRequestService requestService, Action<string[]> save = null)
        {
            // The request runs even when save is null, and the result is then discarded.
            var result = requestService.GetRequestResult<MetadatenAbZusetzungen>(CreateRequest(url, authService));

			if (save != null)
			{
				save.Invoke(CreateSavingData(result));
			}
        }
    }
}
