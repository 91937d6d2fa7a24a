/*
 * Gives names to the result codes of the PC/SC calls, each with a Description attribute holding
 * readable text. Success is zero. Every failure code has the high word 0x8010, so stored as an int
 * it is negative.
 */
using System.ComponentModel;

namespace RalvaZo.Models.SmartCard
{
    /// <summary>
    /// Result codes of the WinSCard (PC/SC) calls, with their SCARD_* values.
    /// </summary>
    public enum ScError
    {
        /// <summary>
        /// Among the members, only Success is not negative, so a sign test tells success from
        /// failure.
        /// </summary>
        [Description("No error was encountered")]
        Success = 0,
        /// <summary>
        /// The failure literals are unsigned values above int.MaxValue, so unchecked is needed to
        /// keep their bit pattern in an int; 0x80100001 becomes -2146435071.
        /// </summary>
        [Description("An internal consistency check failed")]
        InternalError = unchecked((int)0x80100001),
        [Description("The action was cancelled by an SCardCancel request")]
        Cancelled = unchecked((int)0x80100002),
        [Description("The supplied handle was invalid")]
        InvalidHandle = unchecked((int)0x80100003),
        [Description("One or more of the supplied parameters could not be properly interpreted")]
        InvalidParameter = unchecked((int)0x80100004),
        [Description("Not enough memory available to complete this command")]
        NoMemory = unchecked((int)0x80100006),
        [Description("The data buffer to receive returned data is too small for the returned data")]
        InsufficientBuffer = unchecked((int)0x80100008),
        [Description("The specified reader name is not recognized")]
        UnknownReader = unchecked((int)0x80100009),
        [Description("The user-specified timeout value has expired")]
        Timeout = unchecked((int)0x8010000A),
        [Description("The smart card cannot be accessed because of other connections outstanding")]
        SharingViolation = unchecked((int)0x8010000B),
        /// <summary>
        /// NoSmartcard reports an empty reader, while RemovedCard below reports a card taken out so
        /// that communication cannot go on.
        /// </summary>
        [Description("The operation requires a smart card, but no smart card is currently in the device")]
        NoSmartcard = unchecked((int)0x8010000C),
        [Description("The specified smart card name is not recognized")]
        UnknownCard = unchecked((int)0x8010000D),
        [Description("The requested protocols are incompatible with the protocol currently in use with the smart card")]
        ProtoMismatch = unchecked((int)0x8010000F),
        [Description("The reader or smart card is not ready to accept commands")]
        NotReady = unchecked((int)0x80100010),
        /// <summary>
        /// InvalidValue differs from InvalidParameter above only by its code; both report supplied
        /// arguments that could not be interpreted.
        /// </summary>
        [Description("One or more of the supplied parameters values could not be properly interpreted")]
        InvalidValue = unchecked((int)0x80100011),
        [Description("The action was cancelled by the system")]
        SystemCancelled = unchecked((int)0x80100012),
        [Description("An internal communications error has been detected")]
        CommError = unchecked((int)0x80100013),
        [Description("An internal error has been detected, but the source is unknown")]
        UnknownError = unchecked((int)0x80100014),
        [Description("The specified reader is not currently available for use")]
        ReaderUnavailable = unchecked((int)0x80100017),
        [Description("The Smart card resource manager is not running")]
        NoService = unchecked((int)0x8010001D),
        [Description("The Smart card resource manager has shut down")]
        ServiceStopped = unchecked((int)0x8010001E),
        [Description("Cannot find a smart card reader")]
        NoReadersAvailable = unchecked((int)0x8010002E),
        /// <summary>
        /// The members from 0x65 to 0x69 report the state of the card itself rather than of the
        /// reader or the service.
        /// </summary>
        [Description("The reader cannot communicate with the smart card, due to ATR configuration conflicts")]
        UnsupportedCard = unchecked((int)0x80100065),
        [Description("The smart card is not responding to a reset")]
        UnresponsiveCard = unchecked((int)0x80100066),
        [Description("Power has been removed from the smart card, so that further communication is not possible")]
        UnpoweredCard = unchecked((int)0x80100067),
        [Description("The smart card has been reset, so any shared state information is invalid")]
        ResetCard = unchecked((int)0x80100068),
        /// <summary>
        /// A code not named here can still be cast to ScError, but it has no Description, and its
        /// ToString gives the number.
        /// </summary>
        [Description("The smart card has been removed, so that further communication is not possible")]
        RemovedCard = unchecked((int)0x80100069),
    }
}
