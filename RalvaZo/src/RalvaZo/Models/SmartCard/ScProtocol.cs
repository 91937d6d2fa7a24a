using System.ComponentModel;

namespace RalvaZo.Models.SmartCard
{
    /// <summary>
    /// Represents the protocol to use between the reader and the card.
    /// </summary>
    public enum ScProtocol
    {
        /// <summary>
        /// Protocol not set
        /// Obviously won't work when connecting to a card
        /// N = 0
        /// </summary>
        [Description("Protocol not set")]
        None = 0,

        /// <summary>
        /// T=0 active protocol.
        /// May be used with other protocols with SCardTransmit usage
        /// </summary>
        [Description("T=0 active protocol")]
        T0 = 1,

        /// <summary>
        /// T=1 active protocol.
        /// May be used with other protocols with SCardTransmit usage
        /// </summary>
        [Description("T=1 active protocol")]
        T1 = 2,

        /// <summary>
        /// Raw active protocol. Use with memory type cards
        /// N = 4
        /// </summary>
        [Description("Raw active protocol, Use with memory type cards")]
        Raw = 4,

        /// <summary>
        /// T=15 protocol.
        /// May be used with other protocols with SCardTransmit usage
        /// N = 8
        /// </summary>
        [Description("T=15 protocol")]
        T15 = 8,

        /// <summary>
        /// IFD (Interface device) determines protocol.
        /// Not really an enum value, but it's equivalent to (T0 | T1)
        /// </summary>
        [Description("IFD (Interface device) determines protocol")]
        Any = T0 | T1
    }
}
