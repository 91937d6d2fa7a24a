/*
 * Creates DHL shipment orders for a delivery and prints the labels that come back. DhlApi wraps
 * the generated SOAP client: its constructor sets credentials and transport options, and
 * CreateShipmentOrder stamps today's date, attaches the service version and sends one order.
 * DhlShipmentOrderer reads credentials, bank data, return receiver and shipper from the database
 * into a single order template. Create then fills in the receiver and item details from the
 * delivery record, sends one request per item and writes each successful shipment number back.
 * CreateAndPrint prints the label URLs or writes the status to %FF, and TryCreateAndPrint turns
 * any exception into a %FF message.
 */
namespace GarneNo.Models.WebRef {
using GarneNo.WsDhl;
using GarneNo.Models.Platform;
using System.Net;
using System.Linq;

public sealed class DhlApi {
    /// <summary>
    /// Compared against Statusinformation.statusCode by IsStatusSuccess; any other code counts as
    /// failure.
    /// </summary>
    public const string cStatusCodeSuccess = "0";
    public const string cStatusCodeException = "1";
    /// <summary>
    /// Generated SOAP client; every call in this class goes through it after the constructor has
    /// configured it.
    /// </summary>
    public readonly GVAPI_2_0_de Api = new GVAPI_2_0_de();

    /// <summary>
    /// The constructor needs all four values: username and password form the Basic credential,
    /// while user and signature travel in the Authentification header. GetCredential on a plain
    /// NetworkCredential returns that same credential for the client's current Url. PreAuthenticate
    /// sends the Basic header with the first request, and Timeout is in milliseconds, so calls give
    /// up after 5 seconds.
    /// </summary>
    public DhlApi(string username, string password, string user, string signature) {
        var cred = new NetworkCredential(username, password);
        var authentification = new AuthentificationType { user = user, signature = signature };
        Api.Credentials = cred.GetCredential(new System.Uri(Api.Url), "Basic");
        Api.Authentification = authentification;
        Api.SoapVersion = System.Web.Services.Protocols.SoapProtocolVersion.Soap11;
        Api.PreAuthenticate = true;
        Api.Timeout = 5000;
        Api.RequestEncoding = System.Text.Encoding.UTF8;
    }

    private Version version;
    /// <summary>
    /// Asks the service for its version by sending a version whose three parts are all "?", and
    /// returns the Version from the response. CreateShipmentOrders reads this, so each order
    /// request begins with a getVersion round trip.
    /// </summary>
    public GarneNo.WsDhl.Version Version {
        get {
            if (version != null) return version;
            var wantedVersion = new Version {
                build = "?",
                majorRelease = "?",
                minorRelease = "?"
            };
            return Api.getVersion(wantedVersion).Version;
        }
    }

    /// <summary>
    /// Changes the orders passed in by setting each shipmentDate to the local date in yyyy-MM-dd
    /// form. All orders then go to the service in one createShipmentOrder request.
    /// </summary>
    public CreateShipmentOrderResponse CreateShipmentOrders(GarneNo.WsDhl.ShipmentOrderType[] orders) {
        var deliveryDate = System.DateTime.Now.ToString("yyyy-MM-dd");
        foreach (var order in orders) {
            order.Shipment.ShipmentDetails.shipmentDate = deliveryDate;
        }
        var request = new CreateShipmentOrderRequest {
            Version = Version,
            ShipmentOrder = orders
        };
        return Api.createShipmentOrder(request);
    }

    /// <summary>
    /// The result always has a LabelData.Status that callers can test. On success it is the first
    /// CreationState from the response; on failure a CreationState is built from the order's
    /// sequenceNumber and the overall response status.
    /// </summary>
    public CreationState CreateShipmentOrder(ShipmentOrderType order) {
        var r = CreateShipmentOrders(new ShipmentOrderType[] { order });
        if (IsStatusSuccess(r.Status)) return r.CreationState[0];
        return new CreationState { sequenceNumber = order.sequenceNumber, LabelData = new LabelData { Status = r.Status } };
    }

    /// <summary>
    /// A null status throws NullReferenceException; a null statusCode returns false.
    /// </summary>
    public static bool IsStatusSuccess(Statusinformation status) {
        return cStatusCodeSuccess.Equals(status.statusCode);
    }
}

public class DhlShipmentOrderer {
    private readonly DhlApi Api;
    /// <summary>
    /// A single order template built once in the constructor. Create overwrites its receiver,
    /// references and item fields on every pass instead of copying it.
    /// </summary>
    private readonly ShipmentOrderType Order;
    private readonly string CustomerId;
    private readonly string ParticipationId;
    private readonly string ProcedureId;
    /// <summary>
    /// Concatenated with no separator, e.g. "1234567890" + "01" + "01" gives "12345678900101".
    /// </summary>
    private string AccountNumber => CustomerId + ParticipationId + ProcedureId;
    /// <summary>
    /// Piece delimiter for the $P writes in Create.
    /// </summary>
    char nordazaDL = '§';

    public DhlShipmentOrderer() {
        var queryParts = new string[] {
            "W $G(^LFD(%MI,\"DHL\",\"WEB\",\"Authentification\",\"DeveloperID\"))",
            "W $G(^LFD(%MI,\"DHL\",\"WEB\",\"Authentification\",\"EportalPassword\"))",
            "W $G(^LFD(%MI,\"DHL\",\"WEB\",\"Authentification\",\"UserID\"))",
            "W $G(^LFD(%MI,\"DHL\",\"WEB\",\"Authentification\",\"UserSignature\"))",
            "W $G(^LFD(%MI,\"DHL\",\"WEB\",\"Authentification\",\"CustomerID\"))",
            "W $G(^LFD(%MI,\"DHL\",\"WEB\",\"Authentification\",\"Participation\"))",
            "W $G(^LFD(%MI,\"DHL\",\"WEB\",\"Authentification\",\"Procedure\"))",
            "W $G(^LFD(%MI,\"DHL\",\"WEB\",\"BankData\",\"accountOwner\"))",
            "W $G(^LFD(%MI,\"DHL\",\"WEB\",\"BankData\",\"bankName\"))",
            "W $G(^LFD(%MI,\"DHL\",\"WEB\",\"BankData\",\"bic\"))",
            "W $G(^LFD(%MI,\"DHL\",\"WEB\",\"BankData\",\"iban\"))",
            "W $G(^LFD(%MI,\"DHL\",\"WEB\",\"ReturnReceiver\",\"Address\",\"addressAddition\"))",
            "W $G(^LFD(%MI,\"DHL\",\"WEB\",\"ReturnReceiver\",\"Address\",\"city\"))",
            "W $G(^LFD(%MI,\"DHL\",\"WEB\",\"ReturnReceiver\",\"Address\",\"streetName\"))",
            "W $G(^LFD(%MI,\"DHL\",\"WEB\",\"ReturnReceiver\",\"Address\",\"streetNumber\"))",
            "W $G(^LFD(%MI,\"DHL\",\"WEB\",\"ReturnReceiver\",\"Address\",\"zip\"))",
            "W $G(^LFD(%MI,\"DHL\",\"WEB\",\"ReturnReceiver\",\"Address\",\"country\",\"isoCode\"))",
            "W $G(^LFD(%MI,\"DHL\",\"WEB\",\"ReturnReceiver\",\"Address\",\"country\",\"name\"))",
            "W $G(^LFD(%MI,\"DHL\",\"WEB\",\"ReturnReceiver\",\"Name\",\"name1\"))",
            "W $G(^LFD(%MI,\"DHL\",\"WEB\",\"ReturnReceiver\",\"Name\",\"name2\"))",
            "W $G(^LFD(%MI,\"DHL\",\"WEB\",\"ReturnReceiver\",\"Name\",\"name3\"))",
            "W $G(^LFD(%MI,\"DHL\",\"WEB\",\"Shipper\",\"Address\",\"addressAddition\"))",
            "W $G(^LFD(%MI,\"DHL\",\"WEB\",\"Shipper\",\"Address\",\"city\"))",
            "W $G(^LFD(%MI,\"DHL\",\"WEB\",\"Shipper\",\"Address\",\"streetName\"))",
            "W $G(^LFD(%MI,\"DHL\",\"WEB\",\"Shipper\",\"Address\",\"streetNumber\"))",
            "W $G(^LFD(%MI,\"DHL\",\"WEB\",\"Shipper\",\"Address\",\"zip\"))",
            "W $G(^LFD(%MI,\"DHL\",\"WEB\",\"Shipper\",\"Address\",\"country\",\"isoCode\"))",
            "W $G(^LFD(%MI,\"DHL\",\"WEB\",\"Shipper\",\"Address\",\"country\",\"name\"))",
            "W $G(^LFD(%MI,\"DHL\",\"WEB\",\"Shipper\",\"Name\",\"name1\"))",
            "W $G(^LFD(%MI,\"DHL\",\"WEB\",\"Shipper\",\"Name\",\"name2\"))",
            "W $G(^LFD(%MI,\"DHL\",\"WEB\",\"Shipper\",\"Name\",\"name3\"))",
            "W $G(^LFD(%MI,\"DHL\",\"WEB\",\"URL\"))" };
        // Results come back in query order, so output[i] answers queryParts[i]: 0–3 credentials,
        // 4–6 account parts, 7–10 bank data, 11–20 return receiver, 21–30 shipper, 31 URL.
        var output = App.Current.DbUsage.QueryDb(queryParts, '\b');
        // If the count differs, the constructor returns and leaves Api, Order and the account
        // parts at their defaults.
        if (output.Length != queryParts.Length) {
            return;
        }
        Api = new DhlApi(output[0], output[1],
            output[2], output[3]);
        // An address stored beside the credentials replaces the generated production address.
        if (!string.IsNullOrEmpty(output[31])) Api.Api.Url = output[31];
        CustomerId = output[4];
        ParticipationId = output[5];
        ProcedureId = output[6];
        Order = new ShipmentOrderType {
            Shipment = new ShipmentOrderTypeShipment {
                ShipmentDetails = new ShipmentDetailsTypeType {
                    accountNumber = AccountNumber,
                    BankData = new BankType {
                        accountOwner =  output[7],
                        bankName =  output[8],
                        bic =  output[9],
                        iban =  output[10]
                    }
                },
                ReturnReceiver = new ShipperType {
                    Address = new NativeAddressType {
                        addressAddition = output[11],
                        city = output[12],
                        streetName = output[13],
                        streetNumber = output[14],
                        zip = output[15],
                        Origin = GetCountryType(output[16], output[17])
                    },
                    Name = new NameType {
                        name1 = output[18],
                        name2 = output[19],
                        name3 = output[20]
                    }
                },
                Shipper = new ShipperType {
                    Address = new NativeAddressType {
                        addressAddition = output[21],
                        city = output[22],
                        streetName = output[23],
                        streetNumber = output[24],
                        zip = output[25],
                        Origin = GetCountryType(output[26], output[27])
                    },
                    Name = new NameType {
                        name1 = output[28],
                        name2 = output[29],
                        name3 = output[30]
                    }
                }
            }
        };
    }

    /// <summary>
    /// If both parts are empty, the country defaults to DE/Deutschland. If only one part is empty,
    /// an exception names the value that is present. If both are given, they are used as they are.
    /// </summary>
    private CountryType GetCountryType(string countryIsoCode, string countryName) {
        if (string.IsNullOrEmpty(countryIsoCode)) {
            if (string.IsNullOrEmpty(countryName)) {
                return new CountryType { countryISOCode = "DE", country = "Deutschland" };
            } else {
                throw new System.Exception("Der Länder-ISO-Code ist für \"" + countryName + "\" nicht angegeben");
            }
        } else {
            if (string.IsNullOrEmpty(countryName)) {
                throw new System.Exception("Der Ländername ist für \"" + countryIsoCode + "\" nicht angegeben");
            } else {
                return new CountryType { countryISOCode = countryIsoCode, country = countryName };
            }
        }
    }

    /// <summary>
    /// Doubles embedded quotes so that the value can sit inside a quoted database string, e.g. a"b
    /// becomes a""b; null stays null.
    /// </summary>
    private static string EscapeDbString(string value) {
        return value?.Replace("\"", "\"\"");
    }

    /// <summary>
    /// Runs lazily: no query or request happens until the sequence is enumerated, and each item is
    /// sent only when it is reached.
    /// </summary>
    private System.Collections.Generic.IEnumerable<LabelData> Create(string deliveryNumber) {
        var id = "%WM,\"LS\",\"" + EscapeDbString(deliveryNumber) + "\"";
        Order.sequenceNumber = deliveryNumber;
        Order.Shipment.ShipmentDetails.customerReference = deliveryNumber;
        // Only the second result (the AN node) is used. It is split into pieces for name1 to
        // name3, street with number, zip, city and an optional ISO code and country name.
        var shipperOutput = App.Current.DbUsage.QueryDb(new string[] {
            "W $G(^LVP(" + id + ",\"AB\"))",
            "W $G(^LVP(" + id + ",\"AN\"))"
        }, '\b')[1].Split('§');
        var streetAndNumber = RalvaZo.Models.Data.StreetNameAndNumber.Parse(shipperOutput[3]);
        Order.Shipment.Receiver = new ReceiverType {
            name1 = shipperOutput[0],
            Address = new ReceiverNativeAddressType {
                name2 = shipperOutput[1],
                name3 = shipperOutput[2],
                streetName = streetAndNumber.Name,
                streetNumber = streetAndNumber.FullNumber,
                zip = shipperOutput[4],
                city = shipperOutput[5],
                Origin = GetCountryType(shipperOutput.ElementAtOrDefault(6), shipperOutput.ElementAtOrDefault(7))
            }
        };
        // Loops over every subscript Q under VI. Each record holds Q plus six fields separated by
        // $C(127) and ends with $C(27). The output is split on $C(27) and empty records are
        // dropped, so each remaining string is one item.
        foreach (var output in RalvaZo.Models.Data.Extensions.TrimSplit(App.Current.DbUsage.QueryDb(
            "N Q S Q=\"\" F  S Q=$O(^LVP(" + id + ",\"VI\",Q)) Q:Q=\"\"  " +
            "W Q,$C(127),$G(^LVP(" + id + ",\"VI\",Q,\"Shipment\",\"ShipmentDetails\",\"ShipmentItem\",\"heightInCM\")),$C(127),$G(^LVP(" + id + ",\"VI\",Q,\"Shipment\",\"ShipmentDetails\",\"ShipmentItem\",\"lengthInCM\")),$C(127),$G(^LVP(" + id + ",\"VI\",Q,\"Shipment\",\"ShipmentDetails\",\"ShipmentItem\",\"weightInKG\")),$C(127),$G(^LVP(" + id + ",\"VI\",Q,\"Shipment\",\"ShipmentDetails\",\"ShipmentItem\",\"widthInCM\")),$C(127),$G(^LVP(" + id + ",\"VI\",Q,\"Shipment\",\"ShipmentDetails\",\"product\")),$C(127),$G(^LVP(" + id + ",\"VI\",Q,\"Shipment\",\"ShipmentDetails\",\"Service\",\"NoNeighbourDelivery\")),$C(27)"),
            '\u001B', true, false).Where(x => !string.IsNullOrEmpty(x))) {
            // Pieces: 0 item key, 1 height, 2 length, 3 weight, 4 width, 5 product, 6 no-neighbour
            // flag.
            var outputParts = output.Split((char)0x7F);
            Order.Shipment.ShipmentDetails.product = outputParts[5];
            // Only "1" after trimming switches the service on, e.g. " 1 " gives Item1, while "" or
            // "0" gives Item0.
            Order.Shipment.ShipmentDetails.Service = new ShipmentService {
                NoNeighbourDelivery = new Serviceconfiguration { active = "1".Equals(outputParts[6].Trim()) ? ServiceconfigurationActive.Item1 : ServiceconfigurationActive.Item0 }
            };
            Order.Shipment.ShipmentDetails.ShipmentItem = new ShipmentItemType {
                heightInCM = outputParts[1],
                lengthInCM = outputParts[2],
                weightInKG = System.Convert.ToDouble(RalvaZo.Models.Utils.NumberUtil.ParseNumber(outputParts[3]).GetValueOrDefault()),
                widthInCM = outputParts[4]
            };
            // Each item is sent as a separate request with the shared Order, so product, service
            // and item replace those of the previous pass.
            var data = Api.CreateShipmentOrder(Order).LabelData;
            if (DhlApi.IsStatusSuccess(data.Status)) {
                // Runs only on success. The shipment number goes into piece 1 of the ID node and
                // piece 4 of the VERSAND node, both delimited by nordazaDL.
                App.Current.DbUsage.QueryDb(
                    $"S $P(^LVP({id},\"ID\",\"{EscapeDbString(outputParts[0])}\"),\"{nordazaDL}\",1)=\"{EscapeDbString(data.shipmentNumber)}\"");
                App.Current.DbUsage.QueryDb(
                    $"S $P(^LAL(%WM,\"{EscapeDbString(deliveryNumber)}\",0,\"VERSAND\",\"{EscapeDbString(outputParts[0])}\"),\"{nordazaDL}\",4)=\"{EscapeDbString(data.shipmentNumber)}\"");
            }
            // Failed results are yielded as well, so the caller sees every item's status.
            yield return data;
        }
    }

    /// <summary>
    /// For a successful item with a label URL, the label is printed as a PDF. A successful item
    /// without a URL, or any failure, writes the status code, text and first status message to %FF
    /// instead.
    /// </summary>
    private void CreateAndPrint(string deliveryNumber) {
        foreach (var data in Create(deliveryNumber)) {
            if (DhlApi.IsStatusSuccess(data.Status)) {
                var url = data.BaseUrl as string;
                if (!string.IsNullOrEmpty(url)) {
                    GarneNo.Models.Dev.Printer.PrintUrl(url, ".pdf", false);
                } else {
                    App.Current.DbUsage.S("%FF", "DHL response:\n\tStatusCode:\t" + data.Status.statusCode + "\n\tStatusText:\t" + data.Status.statusText + "\n\tStatusMessage:\t" + data.Status.statusMessage[0] + "\n\tUrl:\tnull");
                }
            } else {
                App.Current.DbUsage.S("%FF",
                    "DHL response:\n\tStatusCode:\t" + data.Status.statusCode + "\n\tStatusText:\t" +
                    data.Status.statusText + "\n\tStatusMessage:\t" + data.Status.statusMessage[0]);
            }
        }
    }

    /// <summary>
    /// Catches any exception from the constructor, the lookups or the requests and writes only its
    /// message to %FF. Items that were sent before the exception keep their stored shipment
    /// numbers, and the remaining items are not sent.
    /// </summary>
    public static void TryCreateAndPrint(string deliveryNumber) {
        try {
                new DhlShipmentOrderer().CreateAndPrint(deliveryNumber);
        } catch (System.Exception err) {
            App.Current.DbUsage.S("%FF", "Exception:\n" + err.Message);
        }
    }
}

}
