/*
 * Fetches billing differences with a bearer-token GET request and converts the response into M
 * commands for the HMDIF response node under ^ORECHZEN. The request URI is the constructor's base
 * URL followed by the path passed on each call. The commands start with a kill of the node, then
 * sets for the header fields, then one numbered group per difference. They reach the database only
 * through the optional save callback.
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
    internal class DifferenzService : IDifferenz
    {
        private readonly string _url;

        internal DifferenzService(string url)
        {
            _url = url;
        }


        private HttpRequestMessage CreateRequest(string url, IOpticaAuthService authService)
        {
            // The two URL strings are concatenated directly, so the result must form an absolute
            // URI. Reading Tokendata may fetch a new token before the header is built.
            return new HttpRequestMessage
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
        }

        private static string Escape(object value) => RezeptService.Escape(value);

        private string[] GetDbCmds(MetadatenDifferenzen data)
        {
            // Header values go directly under the response node, and the kill clears any earlier
            // result first.
            var path = "^ORECHZEN(%JOB,%MI,ORB,\"WEB\",\"OPTICA\",\"HMDIF\",\"RESPONSE\"";
            var dbCmds = new List<string>
            {
                "K " + path + ")",
                "S " + path + ",\"IKABRECHNUNGSZENTRUM\")=\"" + Escape(data.IkAbrechnungszentrum) + "\"",
                "S " + path + ",\"NAMEABRECHNUNGSZENTRUM\")=\"" + Escape(data.NameAbrechnungszentrum) + "\"",
                "S " + path + ",\"LEISTUNGSERBRINGERIK\")=\"" + Escape(data.LeistungserbringerIk) + "\"",
                "S " + path + ",\"KUNDENNUMMERABRECHNUNGSZENTRUM\")=\"" + Escape(data.KundenNummerAbrechnungszentrum) + "\"",
                $"S {path},\"ABRECHNUNGSMONATABRECHNUNGSZENTRUM\")=\"{Escape(data.AbrechnungsMonatAbrechnungszentrum)}\"",
                $"S {path},\"ABRECHNUNGSJAHRABRECHNUNGSZENTRUM\")=\"{Escape(data.AbrechnungsJahrAbrechnungszentrum)}\"",
                $"S {path},\"ANZAHLDIFFERENZEN\")=\"{Escape(data.AnzahlDifferenzen)}\"",
                "S " + path + ",\"ZEITSTEMPEL\")=\"" + Escape(data.Zeitstempel) + "\"",
            };

            // c numbers the differences from 1 in list order. A null Abrechnungen list makes
            // foreach throw, and an empty one adds nothing.
            var c = 1;

            foreach (var differenz in data.Abrechnungen)
            {
                // Each difference is stored beneath the IKABRECHNUNGSZENTRUM subscript, which also
                // holds the header IK value; an M node can have both a value and children. For
                // example, the third entry's Grund is at
                // ...,"IKABRECHNUNGSZENTRUM","ABBRECHNUNGSDIFFERENZEN",3,"GRUND").
                dbCmds.Add($"S {path},\"IKABRECHNUNGSZENTRUM\",\"ABBRECHNUNGSDIFFERENZEN\",{c},\"BELEGIDABRECHNUNGSZENTRUM\")=\"{Escape(differenz.BelegIdAbrechnungszentrum)}\"");
                dbCmds.Add($"S {path},\"IKABRECHNUNGSZENTRUM\",\"ABBRECHNUNGSDIFFERENZEN\",{c},\"BELEGIDLEISTUNGSERBRINGER\")=\"{Escape(differenz.BelegIdLeistungserbringer)}\"");
                dbCmds.Add($"S {path},\"IKABRECHNUNGSZENTRUM\",\"ABBRECHNUNGSDIFFERENZEN\",{c},\"RECHNUNGIDLEISTUNGSERBRINGER\")=\"{Escape(differenz.RechnungIdLeistungserbringer)}\"");
                dbCmds.Add($"S {path},\"IKABRECHNUNGSZENTRUM\",\"ABBRECHNUNGSDIFFERENZEN\",{c},\"EXTERNEKUNDENNUMMER\")=\"{Escape(differenz.ExterneKundennummer)}\"");
                dbCmds.Add($"S {path},\"IKABRECHNUNGSZENTRUM\",\"ABBRECHNUNGSDIFFERENZEN\",{c},\"REZEPTBRUTTOEINGEREICHT\")=\"{Escape(differenz.RezeptBruttoeingereicht)}\"");
                dbCmds.Add($"S {path},\"IKABRECHNUNGSZENTRUM\",\"ABBRECHNUNGSDIFFERENZEN\",{c},\"REZEPTBRUTTOKORREKTUR\")=\"{Escape(differenz.RezeptBruttokorrektur)}\"");
                dbCmds.Add($"S {path},\"IKABRECHNUNGSZENTRUM\",\"ABBRECHNUNGSDIFFERENZEN\",{c},\"DIFFERENZBETRAG\")=\"{Escape(differenz.Differenzbetrag)}\"");             
                dbCmds.Add($"S {path},\"IKABRECHNUNGSZENTRUM\",\"ABBRECHNUNGSDIFFERENZEN\",{c},\"GRUND\")=\"{Escape(differenz.Grund)}\"");

                c++;
            }

            return dbCmds.ToArray();
        }

        public void GetDifferenzen(string url, IOpticaAuthService authService, IRequestService requestService, Action<string[]> save = null)
        {
            // The request runs whether or not save is given; without a callback the result is
            // dropped.
            var result = requestService.GetRequestResult<MetadatenDifferenzen>(CreateRequest(url, authService));
			if (save != null)
			{
				save.Invoke(GetDbCmds(result));
			}
        }
    }
}
