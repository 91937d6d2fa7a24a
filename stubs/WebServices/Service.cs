// Stand-in for the outside web services the client calls: DHL Parcel DE REST (OAuth token, version, orders with label PDFs, labels by URL, tracking and signature XML), DHL business-customer SOAP (getVersion, createShipmentOrder) and Optica billing REST (OAuth token, ping, prescription upload, billings, differences, deductions).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using System.Xml.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;
using PdfSharp.Snippets.Font;

namespace WebServices
{
    /// <summary>Usage: Service.Start(port, "clientId:clientSecret[:user:password]", ...); the accounts are the only credentials it accepts.</summary>
    public sealed class Service : IDisposable
    {
        private const int cTokenSeconds = 1799;
        private const string cIkZentrum = "330000000";
        private static readonly XNamespace rSoap = "http://schemas.xmlsoap.org/soap/envelope/", rBcs = "http://dhl.de/webservices/businesscustomershipping", rCis = "http://dhl.de/webservice/cisbase";
        private readonly HttpListener rListener = new HttpListener();
        private readonly string[][] rAccounts;
        private readonly Dictionary<string, (string Account, DateTime Until)> rTokens = new Dictionary<string, (string, DateTime)>();
        private readonly List<(string No, string Account, JObject Data, DateTime Created, byte[] Pdf)> rParcels = new List<(string, string, JObject, DateTime, byte[])>();
        private readonly List<(string Beleg, string Account, string Ik, JObject Data)> rRezepte = new List<(string, string, string, JObject)>();
        private int mNumber;

        // The label text uses the fonts PDFsharp carries, so no system fonts are needed.
        static Service() => GlobalFontSettings.FontResolver = new FailsafeFontResolver();

        public static Service Start(int port, params string[] accounts) => new Service(port, accounts);

        private Service(int port, string[] accounts)
        {
            rAccounts = accounts.Select(x => x.Split(':')).ToArray();
            rListener.Prefixes.Add($"http://127.0.0.1:{port}/");
            rListener.Start();
            new Thread(() =>
            {
                while (rListener.IsListening)
                {
                    try { var c = rListener.GetContext(); ThreadPool.QueueUserWorkItem(_ => Handle(c)); }
                    catch (Exception) { }
                }
            }) { IsBackground = true }.Start();
        }

        public void Dispose() => rListener.Close();

        private void Handle(HttpListenerContext c)
        {
            (int Status, string Type, byte[] Body) a;
            try { lock (rParcels) a = Answer(c.Request); }
            catch (Exception ex) { a = Json(400, new { status = new { title = "Bad Request", statusCode = 400, detail = ex.Message } }); }
            c.Response.StatusCode = a.Status;
            if (a.Status == 401 && c.Request.Headers["SOAPAction"] != null) c.Response.AddHeader("WWW-Authenticate", "Basic realm=\"DHL\"");
            c.Response.ContentType = a.Type;
            c.Response.OutputStream.Write(a.Body, 0, a.Body.Length);
            c.Response.Close();
        }

        private (int, string, byte[]) Answer(HttpListenerRequest req)
        {
            var path = Regex.Replace(req.Url.AbsolutePath, "/+", "/").TrimEnd('/');
            var seg = path.Split('/');
            var last = seg.Last();
            var q = HttpUtility.ParseQueryString(req.Url.Query);
            var body = new StreamReader(req.InputStream, Encoding.UTF8).ReadToEnd();
            var get = req.HttpMethod == "GET";
            if (req.Headers["SOAPAction"] != null) return Soap(req, XElement.Parse(body));
            var token = req.Headers["Authorization"]?.StartsWith("Bearer ") == true ? req.Headers["Authorization"].Substring(7) : q["token"];
            var account = token != null && rTokens.TryGetValue(token, out var t) && t.Until > DateTime.UtcNow ? t.Account : null;
            if (last == "token" && req.HttpMethod == "POST") return IssueToken(HttpUtility.ParseQueryString(body));
            if (get && Regex.IsMatch(last, @"^v\d+$"))
                return Json(200, new { amp = new { name = "pp-parcel-shipping", version = last + ".0.0", rev = "1", env = "sandbox" }, backend = new { version = last + ".0.0", env = "sandbox" } });
            if (last == "orders" && req.HttpMethod == "DELETE") return Delete(BasicAccount(req), q.GetValues("shipment") ?? new string[0]);
            if (last == "track" && get) return Track(BasicAccount(req), XElement.Parse(q["xml"]));
            if (account == null) return Json(401, new { status = new { title = "Unauthorized", statusCode = 401, detail = "Token fehlt, ist ungültig oder abgelaufen" } });
            if (last == "orders" && req.HttpMethod == "POST") return CreateOrders(account, JObject.Parse(body));
            if (get && (last == "orders" || last == "labels"))
                return Json(200, new JObject
                {
                    ["status"] = Status(200),
                    ["items"] = new JArray(rParcels.Where(p => p.Account == account && (q["shipment"] == null || q.GetValues("shipment").Contains(p.No))).Select(p => new JObject
                    {
                        ["shipmentNo"] = p.No,
                        ["sstatus"] = Status(200),
                        ["label"] = new JObject { ["url"] = $"http://{req.Url.Authority}{path.Substring(0, path.LastIndexOf('/'))}/labels/{p.No}?token={token}", ["fileFormat"] = "PDF" },
                    }))
                });
            if (get && seg.Length > 1 && seg[seg.Length - 2] == "labels")
            {
                var p = rParcels.FirstOrDefault(x => x.No == last && x.Account == account);
                return p.No == null ? Json(404, new { status = Status(404) }) : (200, "application/pdf", p.Pdf);
            }
            if (last == "ping" && get) return Json(200, new { answer = "pong" });
            if (last == "rezepte" && req.HttpMethod == "POST") return Upload(account, req.Headers["leistungserbringerIk"], JToken.Parse(body));
            if (get && (last == "abrechnungen" || last == "differenzen" || last == "abzusetzungen")) return Billing(account, last, q);
            return Json(404, new { status = Status(404) });
        }

        private (int, string, byte[]) IssueToken(NameValueCollection f)
        {
            var a = rAccounts.FirstOrDefault(x => x[0] == f["client_id"] && x[1] == f["client_secret"]
                && (f["grant_type"] == "client_credentials" || f["grant_type"] == "password" && x.Length > 3 && x[2] == f["username"] && x[3] == f["password"]));
            if (a == null) return Json(401, new { error = "invalid_grant", error_description = "Zugangsdaten ungültig" });
            var token = Guid.NewGuid().ToString("N");
            rTokens[token] = (a[0], DateTime.UtcNow.AddSeconds(cTokenSeconds));
            return Json(200, new { access_token = token, token_type = "Bearer", expires_in = cTokenSeconds });
        }

        private string BasicAccount(HttpListenerRequest req)
        {
            var h = req.Headers["Authorization"];
            if (h?.StartsWith("Basic ") != true) return null;
            var up = Encoding.ASCII.GetString(Convert.FromBase64String(h.Substring(6))).Split(new[] { ':' }, 2);
            return rAccounts.FirstOrDefault(x => x.Length > 3 && x[2] == up[0] && x[3] == up.ElementAtOrDefault(1))?[0];
        }

        private (int, string, byte[]) CreateOrders(string account, JObject order)
        {
            var items = new JArray();
            foreach (JObject s in order["shipments"] ?? new JArray())
            {
                var missing = new[] { "product", "billingNumber", "consignee.name1", "consignee.addressStreet", "consignee.postalCode", "consignee.city", "consignee.country" }
                    .Where(p => string.IsNullOrEmpty((string)s.SelectToken(p))).ToList();
                if (!((double?)s.SelectToken("details.weight.value") > 0)) missing.Add("details.weight.value");
                if (missing.Count > 0)
                {
                    items.Add(new JObject
                    {
                        ["shipmentRefNo"] = s["refNo"],
                        ["sstatus"] = Status(400),
                        ["validationMessages"] = new JArray(missing.Select(p => new JObject { ["property"] = p, ["validationMessage"] = "Pflichtangabe fehlt", ["validationState"] = "Error" }))
                    });
                    continue;
                }
                var no = $"00340434{++mNumber:D10}";
                var pdf = Label(no, s);
                rParcels.Add((no, account, s, DateTime.Now, pdf));
                items.Add(new JObject
                {
                    ["shipmentNo"] = no,
                    ["shipmentRefNo"] = s["refNo"],
                    ["sstatus"] = Status(200),
                    ["validationMessages"] = new JArray(),
                    ["label"] = new JObject { ["b64"] = Convert.ToBase64String(pdf), ["fileFormat"] = "PDF", ["printFormat"] = "910-300-700" }
                });
            }
            var ok = items.Count(i => (int)i["sstatus"]["statusCode"] == 200);
            var code = ok == items.Count ? 200 : ok == 0 ? 400 : 207;
            return Json(code, new JObject { ["status"] = Status(code), ["items"] = items });
        }

        /// <summary>Basic auth carries the application's id and secret, the Authentification header the user and signature.</summary>
        private (int, string, byte[]) Soap(HttpListenerRequest req, XElement env)
        {
            var h = req.Headers["Authorization"];
            var up = h?.StartsWith("Basic ") == true ? Encoding.ASCII.GetString(Convert.FromBase64String(h.Substring(6))).Split(new[] { ':' }, 2) : new string[0];
            var a = rAccounts.FirstOrDefault(x => x[0] == up.ElementAtOrDefault(0) && x[1] == up.ElementAtOrDefault(1));
            if (a == null) return (401, "text/plain", Encoding.UTF8.GetBytes("Unauthorized"));
            var call = env.Element(rSoap + "Body").Elements().First();
            var version = new XElement(rBcs + "Version", new XElement("majorRelease", "2"), new XElement("minorRelease", "2"), new XElement("build", "14"));
            XElement reply;
            if (call.Name.LocalName == "Version") reply = new XElement(rBcs + "GetVersionResponse", version);
            else if (a.Length < 4 || X(env, "Header/Authentification/user") != a[2] || X(env, "Header/Authentification/signature") != a[3])
                reply = new XElement(rBcs + "CreateShipmentOrderResponse", version, SoapStatus("1001", "login failed"));
            else
            {
                var token = Guid.NewGuid().ToString("N");
                rTokens[token] = (a[0], DateTime.UtcNow.AddSeconds(cTokenSeconds));
                reply = new XElement(rBcs + "CreateShipmentOrderResponse", version, SoapStatus("0", "ok"), call.Elements("ShipmentOrder").Select(o =>
                {
                    // Kept in the REST form, so the label and the tracking are made as for REST orders.
                    Func<string, string> v = p => X(o, "Shipment/" + p);
                    var s = new JObject
                    {
                        ["product"] = v("ShipmentDetails/product"),
                        ["refNo"] = v("ShipmentDetails/customerReference"),
                        ["shipper"] = new JObject { ["name1"] = v("Shipper/Name/name1"), ["addressStreet"] = v("Shipper/Address/streetName"), ["addressHouse"] = v("Shipper/Address/streetNumber"), ["postalCode"] = v("Shipper/Address/zip"), ["city"] = v("Shipper/Address/city") },
                        ["consignee"] = new JObject { ["name1"] = v("Receiver/name1"), ["addressStreet"] = v("Receiver/Address/streetName") + " " + v("Receiver/Address/streetNumber"), ["postalCode"] = v("Receiver/Address/zip"), ["city"] = v("Receiver/Address/city"), ["country"] = v("Receiver/Address/Origin/countryISOCode") },
                        ["details"] = new JObject { ["weight"] = new JObject { ["value"] = double.Parse(v("ShipmentDetails/ShipmentItem/weightInKG"), System.Globalization.CultureInfo.InvariantCulture) } },
                    };
                    var no = $"00340434{++mNumber:D10}";
                    rParcels.Add((no, a[0], s, DateTime.Now, Label(no, s)));
                    return new XElement("CreationState", new XElement("sequenceNumber", X(o, "sequenceNumber")), new XElement("LabelData", SoapStatus("0", "ok"),
                        new XElement(rCis + "shipmentNumber", no), new XElement("labelUrl", $"http://{req.Url.Authority}/soap/labels/{no}?token={token}")));
                }).ToList());
            }
            return (200, "text/xml; charset=utf-8", Encoding.UTF8.GetBytes(new XElement(rSoap + "Envelope", new XElement(rSoap + "Body", reply)).ToString(SaveOptions.DisableFormatting)));
        }

        private static XElement SoapStatus(string code, string text) => new XElement("Status", new XElement("statusCode", code), new XElement("statusText", text), new XElement("statusMessage", text));

        private static string X(XElement e, string path) => path.Split('/').Aggregate(e, (x, n) => x?.Elements().FirstOrDefault(c => c.Name.LocalName == n))?.Value;

        private (int, string, byte[]) Delete(string account, string[] numbers)
        {
            if (account == null) return Json(401, new { status = Status(401) });
            var items = numbers.Select(n => new JObject { ["shipmentNo"] = n, ["sstatus"] = Status(rParcels.RemoveAll(p => p.No == n && p.Account == account) > 0 ? 200 : 404) }).ToList();
            var code = items.All(i => (int)i["sstatus"]["statusCode"] == 200) ? 200 : 207;
            return Json(code, new JObject { ["status"] = Status(code), ["items"] = new JArray(items) });
        }

        private (int, string, byte[]) Track(string account, XElement request)
        {
            var kind = (string)request.Attribute("request");
            var p = rParcels.FirstOrDefault(x => x.No == (string)request.Attribute("piece-code") && x.Account == account);
            var reply = new XElement("data", new XAttribute("name", kind), new XAttribute("request-id", Guid.NewGuid()));
            if (p.No == null || kind != "d-get-piece-detail" && kind != "d-get-signature")
            {
                reply.Add(new XAttribute("code", 100), new XAttribute("error", "Keine Daten gefunden"));
                return (200, "text/xml; charset=UTF-8", Encoding.UTF8.GetBytes(reply.ToString()));
            }
            var d = p.Data;
            // The signature is the consignee's name as written at the door, a GIF as DHL sends it.
            if (kind == "d-get-signature")
            {
                reply.Add(new XAttribute("code", 0), new XElement("data", new XAttribute("name", "signature"), new XAttribute("searched-piece-code", p.No),
                    new XAttribute("event-date", p.Created.ToString("dd.MM.yyyy")), new XAttribute("mime-type", "image/gif"), new XAttribute("image", Convert.ToBase64String(Signature((string)d.SelectToken("consignee.name1"))))));
                return (200, "text/xml; charset=UTF-8", Encoding.UTF8.GetBytes(reply.ToString()));
            }
            // Here each piece keeps this one announcement event and delivery-event-flag 0 however
            // old it is, while DHL's tracking adds events as a parcel moves and is delivered.
            const string cText = "Die Auftragsdaten zu dieser Sendung wurden vom Absender elektronisch an DHL übermittelt.";
            reply.Add(new XAttribute("code", 0), new XElement("data", new XAttribute("name", "pieceshipment"),
                new XAttribute("piece-code", p.No), new XAttribute("searched-piece-code", p.No), new XAttribute("shipment-code", p.No),
                new XAttribute("product-name", (string)d["product"]), new XAttribute("shipment-customer-reference", (string)d["refNo"] ?? ""),
                new XAttribute("shipper-name", (string)d.SelectToken("shipper.name1") ?? ""), new XAttribute("shipper-city", (string)d.SelectToken("shipper.city") ?? ""),
                new XAttribute("recipient-name", (string)d.SelectToken("consignee.name1")), new XAttribute("recipient-city", (string)d.SelectToken("consignee.city")),
                new XAttribute("recipient-street", (string)d.SelectToken("consignee.addressStreet")), new XAttribute("dest-country", (string)d.SelectToken("consignee.country")),
                new XAttribute("shipment-weight", (double)d.SelectToken("details.weight.value")), new XAttribute("status", cText), new XAttribute("short-status", "Elektronisch angekündigt"),
                new XAttribute("status-timestamp", p.Created.ToString("dd.MM.yyyy HH:mm")), new XAttribute("delivery-event-flag", 0),
                new XElement("data", new XAttribute("name", "pieceeventlist"), new XElement("data", new XAttribute("name", "pieceevent"),
                    new XAttribute("event-timestamp", p.Created.ToString("dd.MM.yyyy HH:mm")), new XAttribute("event-status", cText), new XAttribute("event-text", cText),
                    new XAttribute("event-short-status", "Elektronisch angekündigt"), new XAttribute("ice", "SHRCU"), new XAttribute("ric", "NRQRD")))));
            return (200, "text/xml; charset=UTF-8", Encoding.UTF8.GetBytes(reply.ToString()));
        }

        private static byte[] Signature(string name)
        {
            using (var bmp = new System.Drawing.Bitmap(240, 60))
            using (var g = System.Drawing.Graphics.FromImage(bmp))
            using (var font = new System.Drawing.Font(System.Drawing.FontFamily.GenericSerif, 18, System.Drawing.FontStyle.Italic))
            using (var ms = new MemoryStream())
            {
                g.Clear(System.Drawing.Color.White);
                g.DrawString(name, font, System.Drawing.Brushes.Navy, 8, 14);
                bmp.Save(ms, System.Drawing.Imaging.ImageFormat.Gif);
                return ms.ToArray();
            }
        }

        private (int, string, byte[]) Upload(string account, string ik, JToken body)
        {
            if (string.IsNullOrEmpty(ik)) return Json(400, new { status = Status(400), detail = "Header leistungserbringerIk fehlt" });
            var lines = body is JArray a ? a.Cast<JObject>().ToList() : new List<JObject> { (JObject)body };
            var results = lines.Select((r, i) =>
            {
                var beleg = (string)r["belegIdLeistungserbringer"];
                var errors = new[] { "belegIdLeistungserbringer", "rezeptbrutto", "rezeptGesetzlicheZuzahlung", "rezeptEigenanteil", "rezeptMehrkosten", "verordnungsdatum", "versicherter.versicherungsart", "versicherter.kassenIk" }
                    .Where(p => string.IsNullOrEmpty((string)r.SelectToken(p))).Select(p => "Pflichtangabe fehlt: " + p).ToList();
                if (rRezepte.Any(x => x.Account == account && x.Data["belegIdLeistungserbringer"].ToString() == beleg)) errors.Add("Beleg bereits eingereicht: " + beleg);
                if (errors.Count == 0) rRezepte.Add(($"{DateTime.Now:yyMM}{rRezepte.Count + 1:D6}", account, ik, r));
                return new JObject { ["lineIndex"] = i, ["status"] = errors.Count == 0 ? "OK" : "ERROR", ["belegIdLeistungserbringer"] = beleg, ["errors"] = new JArray(errors), ["errorCode"] = errors.Count == 0 ? null : "VALIDIERUNG" };
            }).ToList();
            return Json(200, body is JArray ? (JToken)new JArray(results) : results[0]);
        }

        private (int, string, byte[]) Billing(string account, string kind, NameValueCollection q)
        {
            var mine = rRezepte.Where(x => x.Account == account).ToList();
            var o = new JObject
            {
                ["ikAbrechnungszentrum"] = cIkZentrum,
                ["nameAbrechnungszentrum"] = "Optica",
                ["leistungserbringerIk"] = mine.FirstOrDefault().Ik ?? "0",
                ["kundenNummerAbrechnungszentrum"] = Array.FindIndex(rAccounts, x => x[0] == account) + 1,
                ["abrechnungsMonatAbrechnungszentrum"] = int.Parse(q["monat"] ?? DateTime.Now.Month.ToString()),
                ["abrechnungsJahrAbrechnungszentrum"] = int.Parse(q["jahr"] ?? DateTime.Now.Year.ToString()),
                ["zeitstempel"] = DateTime.Now.ToString("s"),
            };
            if (kind == "abrechnungen")
            {
                o["requestID"] = Guid.NewGuid();
                o["anzahlBelege"] = mine.Count;
                o["rezepte"] = new JArray(mine.Select(r =>
                {
                    var d = (JObject)r.Data.DeepClone();
                    d["belegIdAbrechnungszentrum"] = r.Beleg;
                    d["abrechnungsstatus"] = "EINGEGANGEN";
                    d["abweichenderRechnungsempfaenger"] = d["abweichenderRechnungsempfaenger"] ?? d["versicherter"];
                    return d;
                }));
            }
            else if (kind == "differenzen")
            {
                // A difference is a prescription whose total differs from the sum of its positions; the centre corrects it to that sum.
                var diffs = mine.Select(r => (r, Sum: r.Data["leistungen"]?.Sum(l => (decimal)l["bruttoPosition"]) ?? 0m, Brutto: (decimal)r.Data["rezeptbrutto"])).Where(x => x.Sum != x.Brutto).ToList();
                o["anzahlDifferenzen"] = diffs.Count;
                o["abrechnungen"] = new JArray(diffs.Select(x => new JObject
                {
                    ["belegIdAbrechnungszentrum"] = x.r.Beleg,
                    ["belegIdLeistungserbringer"] = x.r.Data["belegIdLeistungserbringer"],
                    ["rechnungIdLeistungserbringer"] = (string)x.r.Data["rechnungIdLeistungserbringer"] ?? "",
                    ["externeKundennummer"] = (string)x.r.Data.SelectToken("versicherter.externeKundenIdLeistungserbringer") ?? "",
                    ["rezeptBruttoeingereicht"] = x.Brutto,
                    ["rezeptBruttokorrektur"] = x.Sum,
                    ["differenzbetrag"] = x.Sum - x.Brutto,
                    ["grund"] = "Rezeptbrutto weicht von der Summe der Positionen ab",
                }));
            }
            else
            {
                // No deductions are ever booked here.
                o["anzahlAbZusetzungen"] = 0;
                o["abrechnungen"] = new JArray();
            }
            return Json(200, o);
        }

        private static JObject Status(int code) => new JObject
        {
            ["title"] = code == 200 ? "OK" : code == 207 ? "Multi-Status" : code == 401 ? "Unauthorized" : code == 404 ? "Not Found" : "Bad Request",
            ["statusCode"] = code
        };

        private static (int, string, byte[]) Json(int status, object o) => (status, "application/json", Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(o)));

        private static byte[] Label(string no, JObject s)
        {
            var doc = new PdfDocument();
            var page = doc.AddPage();
            page.Width = XUnit.FromMillimeter(103);
            page.Height = XUnit.FromMillimeter(150);
            using (var g = XGraphics.FromPdfPage(page))
            {
                var font = new XFont("Arial", 9);
                var y = 24.0;
                foreach (var line in new[]
                {
                    $"Von: {s.SelectToken("shipper.name1")}, {s.SelectToken("shipper.addressStreet")} {s.SelectToken("shipper.addressHouse")}, {s.SelectToken("shipper.postalCode")} {s.SelectToken("shipper.city")}",
                    "An:", (string)s.SelectToken("consignee.name1"), (string)s.SelectToken("consignee.addressStreet"),
                    $"{s.SelectToken("consignee.postalCode")} {s.SelectToken("consignee.city")}", (string)s.SelectToken("consignee.country"),
                    $"{s["product"]}  {s.SelectToken("details.weight.value")} kg", "Sendungsnummer " + no
                })
                {
                    g.DrawString(line ?? "", font, XBrushes.Black, 14, y);
                    y += 14;
                }
                // These bars only widen with each digit's value and follow no barcode symbology,
                // unlike the scannable barcodes on DHL labels.
                var x = 14.0;
                foreach (var digit in no)
                {
                    var w = 1 + (digit - '0') % 3;
                    g.DrawRectangle(XBrushes.Black, x, y, w, 50);
                    x += w + 2;
                }
            }
            using (var ms = new MemoryStream())
            {
                doc.Save(ms);
                return ms.ToArray();
            }
        }
    }
}
