/*
 * Holds a label as a URL, B64 text or Zpl2 text, together with its file and print formats.
 */
namespace ZALROTRO.Shipment.Response.ShipmentAndLabel
{
    public class Label
    {
        public string URL { get; set; }
        public string B64 { get; set; }
        public string Zpl2 { get; set; }
        public string FileFormat { get; set; }
        public string PrintFormat { get; set; }
    }
}
