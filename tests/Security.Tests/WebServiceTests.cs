/*
 * Tests for the DHL and OpticaServices web-service clients against a local HTTP service that is
 * started for each test on a free port. Service.Start takes a colon-separated credential string
 * and is disposed at the end of its using block. Each test first writes URLs and credentials into
 * database globals; the clients read them from there, call the service, and put their results into
 * globals, files, %FF or the application's message boxes, and the test checks each of these.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using GarneNo.Models.Platform;
using GarneNo.Models.WebRef;
using RalvaZo.Models.DbUsage;
using RalvaZo.Models.ExternalServices.Auth.OAuth.AutheticationService;
using RalvaZo.Models.ExternalServices.MedicalPaymentServices.Optica;
using RalvaZo.Models.ExternalServices.ParcelServices.DHL;
using RalvaZo.Models.Platform;
using WebServices;
using Xunit;
using RalvaZo.Models.ExternalServices.Auth.OAuth.Models;
using ZALROTRO;
using ZALROTRO.Shipment;
using ZALROTRO.Shipment.Requests.CurrentShipmentAndLabel;
using ZALROTRO.Tracking;
using ZALROTRO.Tracking.Requests;

namespace Security.Tests
{
    /// <summary>DHL and Optica clients against the web-service stand-in, with their addresses and credentials in the database.</summary>
    [Collection("db")]
    public class WebServiceTests
    {
        private readonly NordazaServer rServer;
        private readonly int rPort;
        private readonly string rUrl;
        public WebServiceTests(NordazaServer server)
        {
            rServer = server;
            // Each instance takes a fresh free port, so every test talks to its own service URL.
            rPort = Ports.Free();
            rUrl = $"http://127.0.0.1:{rPort}/";
        }

        /// <summary>
        /// Builds an M string literal: quote the text and double every inner quote, so a"b becomes
        /// "a""b".
        /// </summary>
        private static string Q(string s) => "\"" + s.Replace("\"", "\"\"") + "\"";

        [DbFact]
        public void DhlOrderWritesLabelAndIsTracked()
        {
            var dir = Path.Combine(Path.GetTempPath(), "dhl" + Guid.NewGuid().ToString("N"));
            using (Service.Start(rPort, "key:geheim:anna:sig"))
            using (var du = new NordazaDbUsage(false))
            using (var app = new TestApp(du))
            {
                du.LoginDb(rServer.Info());
                // n is an open reference to shipment 7; appending a quoted subscript and ")" names
                // one of its fields.
                var n = "^ZPAKET(\"DHL\",\"PAKET_SENDUNG\",7,";
                // Queues shipment 7 for this job and writes the four credentials through
                // indirection via A.
                du.QueryDb($"K ^ZPAKET S %MI=1,ID=7,^ZPAKET(\"DHL\",\"PAKET_SENDUNG\",7)={du.JobId},A=\"^LFD(1,\"\"DHL\"\",\"\"WEB\"\",\"\"Authentification\"\")\",@A@(\"UserID\")=\"anna\",@A@(\"UserSignature\")=\"sig\",@A@(\"SECRET\")=\"geheim\",@A@(\"APIKEY\")=\"key\"");
                // The token and shipment URLs point at the local service; the label directory does
                // not exist yet, and the label is later read as label7.pdf.
                du.QueryDb($"S {n}\"URL-Token\")={Q(rUrl + "token")},{n}\"URL-Sendung\")={Q(rUrl + "parcel/de/shipping/v2/")},{n}\"DATEINAME\")={Q(dir + "/label.pdf")},{n}\"ship.Product\")=\"V01PAK\",{n}\"ship.BillingNumber\")=\"33333333330101\""
                    + $",{n}\"ship.Consignee.Name1\")=\"Max Muster\",{n}\"ship.Consignee.AddressStreet\")=\"Hauptstr. 1\",{n}\"ship.Consignee.PostalCode\")=\"53113\",{n}\"ship.Consignee.City\")=\"Bonn\",{n}\"ship.Consignee.County\")=\"DEU\",{n}\"ship.Details.Weight.Value\")=\"1.5\"");

                // Mono finds no shell handler to print the label: the failed print is reported.
                Assert.False(new DhlServices().TryOrderAndPrint());
                Assert.Equal(new[] { "Cannot find the specified file" }, app.Msgs);

                var number = du.QueryDb("W $G(^ZPAKET(\"DHL\",\"SENDUNGSNUMMER\",7))");
                Assert.NotEmpty(number);
                // After a successful order the shipment number is stored and the queue entry for 7
                // is removed.
                Assert.Equal("0", du.QueryDb("W $D(^ZPAKET(\"DHL\",\"PAKET_SENDUNG\",7))"));
                // The client joins directory and file name with a backslash, as on Windows.
                Assert.StartsWith("%PDF", File.ReadAllText(dir + "\\label7.pdf"));
                File.Delete(dir + "\\label7.pdf");
                Directory.Delete(dir);

                var tracker = new Tracker(new DHL_Auth("anna", "sig", null, null), rUrl + "track");
                Assert.Equal(new[] { "Die Auftragsdaten zu dieser Sendung wurden vom Absender elektronisch an DHL übermittelt." }, tracker.GetShipmentStatusList(new Request("app", "pw", number, null)));
                // An unknown number, made by prefixing 1, is answered with code 100, the same code
                // that deleted orders get below.
                Assert.Equal(100, tracker.GetShipmentsAsModel(new Request("app", "pw", "1" + number, null)).Code);
                tracker.SaveSignature(new Request("app", "pw", number, null), dir, "unterschrift");
                // SaveSignature writes the file as the given name plus .gif in the given
                // directory.
                Assert.StartsWith("GIF8", File.ReadAllText(Path.Combine(dir, "unterschrift.gif")));
                // A reply without signature data saves nothing.
                tracker.SaveSignature(new Request("app", "pw", "1" + number, null), dir, "keine");
                Assert.False(File.Exists(Path.Combine(dir, "keine.gif")));
                Directory.Delete(dir, true);

                // Every request of an order goes out, and more than 30 numbers are all deleted.
                var orders = new ShipmentDHL(new DHL_Auth("anna", "sig", new AuthModel { ClientId = "key", ClientSecret = "geheim", Username = "anna", Password = "sig", Grant_Type = "password" }, rUrl + "token"), rUrl + "parcel/de/shipping/v2/").LabelAndOrder;
                // Builds one shipment request for the given consignee name.
                BaseCreateShipmenAndLabeltRequest Order(string name) => new BaseCreateShipmenAndLabeltRequest { Profile = "STANDARD_GRUPPENPROFIL", Shipments = new[] { new BaseShipments
                    { Product = "V01PAK", BillingNumber = "33333333330101", Consignee = { Name1 = name, AddressStreet = "Hauptstr. 1", PostalCode = "53113", City = "Bonn", Country = "DEU" }, Details = { Weight = { Value = 1 } } } } };
                var numbers = orders.CreateOrdersAndGetLabel(new[] { Order("Erika Muster"), Order("Hans Muster") }).Items.Select(x => x.ShipmentNo).ToList();
                Assert.Equal(2, numbers.Count);
                // Thirty made-up numbers plus the two real ones make 32, more than 30; both real
                // numbers then track with code 100.
                orders.DeleteOrders("STANDARD_GRUPPENPROFIL", Enumerable.Range(1, 30).Select(i => "0034" + i).Concat(numbers).ToList());
                Assert.All(numbers, x => Assert.Equal(100, tracker.GetShipmentsAsModel(new Request("app", "pw", x, null)).Code));

                // A queued shipment without a shipment URL is reported, not dropped in silence.
                du.QueryDb($"S ID=8,^ZPAKET(\"DHL\",\"PAKET_SENDUNG\",8)={du.JobId}");
                Assert.False(new DhlServices().TryOrderAndPrint());
                // Msgs now holds the earlier print failure plus the report for shipment 8.
                Assert.Equal(2, app.Msgs.Count);
            }
        }

        [DbFact]
        public void DhlSoapOrderStoresShipmentNumberAndFetchesLabel()
        {
            using (Service.Start(rPort, "app:geheim:anna:sig"))
            using (var app = new App($"/ip 127.0.0.1 /port {rServer.Port} /s TAF"))
            {
                var du = app.DbUsage;
                du.LoginDb(rServer.Info());
                // Seeds the SOAP URL and four credentials under ^LFD, and delivery note 4711 with
                // a six-field §-separated address and one package P1 with product and weight.
                du.QueryDb($"K ^LFD,^LVP,^LAL,%FF S %MI=1,%WM=1,A=\"^LFD(1,\"\"DHL\"\",\"\"WEB\"\")\",@A@(\"URL\")={Q(rUrl + "soap")},A=$NA(@A@(\"Authentification\")),@A@(\"DeveloperID\")=\"app\",@A@(\"EportalPassword\")=\"geheim\",@A@(\"UserID\")=\"anna\",@A@(\"UserSignature\")=\"sig\""
                    + ",^LVP(1,\"LS\",4711,\"AN\")=\"Max Muster§§§Hauptstr. 1§53113§Bonn\",A=$NA(^LVP(1,\"LS\",4711,\"VI\",\"P1\",\"Shipment\",\"ShipmentDetails\")),@A@(\"product\")=\"V01PAK\",@A@(\"ShipmentItem\",\"weightInKG\")=\"1.5\"");
                // Files present before the call are remembered so that the new label can be
                // singled out afterwards.
                var before = Directory.GetFiles(Env.DirTemp, "*.pdf");

                DhlShipmentOrderer.TryCreateAndPrint("4711");

                // The shipment number is piece 1 of the package's ID node and must match piece 4
                // of its VERSAND node.
                var number = du.QueryDb("W $P(^LVP(1,\"LS\",4711,\"ID\",\"P1\"),\"§\",1)");
                Assert.StartsWith("00340434", number);
                Assert.Equal(number, du.QueryDb("W $P(^LAL(1,4711,0,\"VERSAND\",\"P1\"),\"§\",4)"));
                var label = Directory.GetFiles(Env.DirTemp, "*.pdf").Except(before).Single();
                Assert.StartsWith("%PDF", File.ReadAllText(label));
                File.Delete(label);
                // Mono knows no "print" verb and finds no shell handler (xdg-open) here: the code reports the failed print in %FF.
                Assert.Equal("Exception:\nAccess denied", du.QueryDb("W $G(%FF)"));

                // With a wrong signature the service refuses the login; the formatted reply lands
                // in %FF, and the number stored by the first run stays unchanged.
                du.QueryDb("K %FF S ^LFD(1,\"DHL\",\"WEB\",\"Authentification\",\"UserSignature\")=\"falsch\"");
                DhlShipmentOrderer.TryCreateAndPrint("4711");
                Assert.Equal("DHL response:\n\tStatusCode:\t1001\n\tStatusText:\tlogin failed\n\tStatusMessage:\tlogin failed", du.QueryDb("W $G(%FF)"));
                Assert.Equal(number, du.QueryDb("W $P(^LVP(1,\"LS\",4711,\"ID\",\"P1\"),\"§\",1)"));
            }
            AApp.Clear();
        }

        [DbFact]
        public void OpticaTestUploadAndRefusedToken()
        {
            using (Service.Start(rPort, "praxis:geheim"))
            using (var du = new NordazaDbUsage(false))
            using (var app = new TestApp(du))
            {
                du.LoginDb(rServer.Info());
                // One prescription with a gross amount of 100.5 and a single position of 90.
                var body = "{\"belegIdLeistungserbringer\":\"B-1\",\"rezeptbrutto\":100.5,\"rezeptGesetzlicheZuzahlung\":10,\"rezeptEigenanteil\":0,\"rezeptMehrkosten\":0,\"verordnungsdatum\":\"2024-05-02\",\"versicherter\":{\"versicherungsart\":\"1\",\"kassenIk\":\"109519005\"},\"leistungen\":[{\"bruttoPosition\":90}]}";
                // Config under ^OCONF for OR1 and request header and body under ^ORECHZEN for this
                // job; C and R hold global names used through indirection.
                du.QueryDb("K ^OCONF,^ORECHZEN S %JOB=$J,%MI=1,ORB=\"OR1\",C=\"^OCONF(1,\"\"OR1\"\",\"\"WEB\"\",\"\"ABRECHNUNG\"\",\"\"OPTICA\"\")\",R=\"^ORECHZEN(%JOB,1,\"\"OR1\"\",\"\"WEB\"\",\"\"OPTICA\"\",\"\"HMSTREAM\"\",\"\"REQUEST\"\")\""
                    + $",@C@(\"AUTH\",\"TOKENURL\")={Q(rUrl + "token")},@C@(\"AUTH\",\"CLIENTID\")=\"praxis\",@C@(\"AUTH\",\"CLIENTSECRET\")=\"geheim\",@C@(\"AUTH\",\"GRANTTYPE\")=\"client_credentials\",@C@(\"AUTH\",\"BASEURL\")={Q(rUrl + "optica/")}"
                    + $",@C@(\"URL\",\"TEST\")=\"ping\",@C@(\"URL\",\"HMSTREAM\")=\"rezepte\",@C@(\"URL\",\"HMDIF\")=\"differenzen\",@R@(\"HEADER\",\"leistungserbringerIk\")=\"123456789\",@R@(\"BODY\",1)={Q(body)}");

                var optica = new OpticaServices(new AuthService(), "OR1§Test");
                optica.SendRequest();
                optica.SendRequest("HMSTREAM");
                // The HMSTREAM reply is stored under the HMREZ node, with status OK and the
                // document id.
                Assert.Equal("OK/B-1", du.QueryDb("S R=$NA(^ORECHZEN(%JOB,1,\"OR1\",\"WEB\",\"OPTICA\",\"HMREZ\",\"RESPONSE\")) W $G(@R@(\"STATUS\")),\"/\",$G(@R@(\"BELEGIDLEISTUNGSERBRINGER\"))"));
                // Amounts reach M with a decimal point also on a German Windows.
                var culture = Thread.CurrentThread.CurrentCulture;
                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                // Restoring the culture in finally keeps the change from leaking into later tests.
                try { optica.SendRequest("HMDIF"); } finally { Thread.CurrentThread.CurrentCulture = culture; }
                Assert.Equal(new[] { "Erfolgreich" }, app.Msgs);
                // The stand-in reports the uploaded prescription: its positions sum to 90, not 100.5.
                Assert.Equal("1/B-1/-10.5", du.QueryDb("S R=$NA(^ORECHZEN(%JOB,1,\"OR1\",\"WEB\",\"OPTICA\",\"HMDIF\",\"RESPONSE\")) W @R@(\"ANZAHLDIFFERENZEN\"),\"/\",@R@(\"IKABRECHNUNGSZENTRUM\",\"ABBRECHNUNGSDIFFERENZEN\",1,\"BELEGIDLEISTUNGSERBRINGER\"),\"/\",@R@(\"IKABRECHNUNGSZENTRUM\",\"ABBRECHNUNGSDIFFERENZEN\",1,\"DIFFERENZBETRAG\")"));

                // With a wrong client secret the token request is refused, and the second message
                // box shows the failure text.
                du.QueryDb("S ^OCONF(1,\"OR1\",\"WEB\",\"ABRECHNUNG\",\"OPTICA\",\"AUTH\",\"CLIENTSECRET\")=\"falsch\"");
                new OpticaServices(new AuthService(), "OR1§Test").SendRequest();
                Assert.Equal("Fehlgeschlagen", app.Msgs[1]);
            }
        }
    }
}
