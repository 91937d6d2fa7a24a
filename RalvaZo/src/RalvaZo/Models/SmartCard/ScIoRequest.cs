/*
 * Protocol and header length that describe a send to the card; ScReader.Transmit fills it with the
 * active protocol and a length of 8.
 */
namespace RalvaZo.Models.SmartCard
{
    public class ScIoRequest
    {
        public ScProtocol Protocol;
        public int PciLength;
    }
}
