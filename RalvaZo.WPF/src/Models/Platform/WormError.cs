using System.ComponentModel;
using System.Reflection;
using RalvaZo.Models.Data;

namespace RalvaZo.WPF.Models.Platform
{
    /// <summary>
    /// /// <a href="https://www.i-sec.de">i-sec.de</a>  - FS TSE24 KS462 Manual
    /// </summary>
    public enum WormError
    {
        /// <summary>No error. </summary>
        [Description("No error.")] WORM_ERROR_NOERROR = 0,

        /// <summary>Invalid input parameter. </summary>
        [Description("Invalid input parameter.")] WORM_ERROR_INVALID_PARAMETER = 1,

        /// <summary>No TSE was found at the provided path. </summary>
        [Description("No TSE was found at the provided path.")] WORM_ERROR_NO_WORM_CARD = 2,

        /// <summary>IO Error. </summary>
        [Description("IO Error.")] WORM_ERROR_IO = 3,

        /// <summary>Operation timed out. </summary>
        [Description("Operation timed out.")] WORM_ERROR_TIMEOUT = 4,

        /// <summary>Out of memory. </summary>
        [Description("Out of memory.")] WORM_ERROR_OUTOFMEM = 5,

        /// <summary>
        /// Invalid Response from TSE. This error may occur in case the passed ctss_info has a different hardware revision
        /// TSE than the one you are using, or when using an unstable Transport Layer. You might want to select a different
        /// Transports Layer than the USB Keyboard.
        /// </summary>
        [Description("Invalid Response from TSE.")] WORM_ERROR_INVALID_RESPONSE = 6,

        /// <summary>The TSE Store is full. </summary>
        [Description("The TSE Store is full.")] WORM_ERROR_STORE_FULL_INTERNAL = 7,

        /// <summary>
        /// A command was not acknowledged, i.e. it was ignored by the card. This happens if two commands are sent at the
        /// same time or if a command is not allowed in the current state.
        /// </summary>
        [Description(
             "A command was not acknowledged, i.e. it was ignored by the card. This happens if two commands are sent at the same time or if a command is not allowed in the current state.")]
        WORM_ERROR_RESPONSE_MISSING = 8,

        /// <summary>TSE not initialized. </summary>
        [Description("TSE not initialized.")] WORM_ERROR_EXPORT_NOT_INITIALIZED = 9,

        /// <summary>Export Failed. </summary>
        [Description("Export Failed.")] WORM_ERROR_EXPORT_FAILED = 10,

        /// <summary>Incremental Export: invalid state. </summary>
        [Description("Incremental Export: invalid state.")] WORM_ERROR_INCREMENTAL_EXPORT_INVALID_STATE = 11,

        /// <summary>Incremental Export: no new data. </summary>
        [Description("Incremental Export: no new data.")] WORM_ERROR_INCREMENTAL_EXPORT_NO_DATA = 12,

        /// <summary>A power cycle occurred during command execution. </summary>
        [Description("A power cycle occurred during command execution.")] WORM_ERROR_POWER_CYCLE_DETECTED = 13,

        /// <summary>The firmware update was not properly applied. </summary>
        [Description("The firmware update was not properly applied.")] WORM_ERROR_FIRMWARE_UPDATE_NOT_APPLIED = 14,

        /// <summary>
        /// Failed to start the background thread for keeping the TSE awake. This error is only relevant when using the
        /// Shell Transport Layer. check ts_shell_get_info for the errno.
        /// </summary>
        [Description("Failed to start the background thread for keeping the TSE awake.")]
        WORM_ERROR_THREAD_START_FAILED = 15,

        /// <summary>Lowest error code that might be raised from the TSE. </summary>
        [Description("Lowest error code that might be raised from the TSE.")]
        WORM_ERROR_FROM_CARD_FIRST = 4096,

        /// <summary>Unspecified, internal processing error. </summary>
        [Description("Unspecified, internal processing error.")] WORM_ERROR_UNKNOWN = WORM_ERROR_FROM_CARD_FIRST + 1,

        /// <summary>Time not set. </summary>
        [Description("Time not set.")] WORM_ERROR_NO_TIME_SET = WORM_ERROR_FROM_CARD_FIRST + 2,

        /// <summary>No transaction in progress. </summary>
        [Description("No transaction in progress.")]
        WORM_ERROR_NO_TRANSACTION_IN_PROGRESS = WORM_ERROR_FROM_CARD_FIRST + 4,

        /// <summary>Wrong command length. </summary>
        [Description("Wrong command length.")] WORM_ERROR_INVALID_CMD_SYNTAX = WORM_ERROR_FROM_CARD_FIRST + 5,

        /// <summary>Not enough data written during transaction. </summary>
        [Description("Not enough data written during transaction.")]
        WORM_ERROR_NOT_ENOUGH_DATA_WRITTEN = WORM_ERROR_FROM_CARD_FIRST + 6,

        /// <summary>Invalid Parameter. </summary>
        [Description("Invalid Parameter.")] WORM_ERROR_TSE_INVALID_PARAMETER = WORM_ERROR_FROM_CARD_FIRST + 7,

        /// <summary>Given transaction is not started. </summary>
        [Description("Given transaction is not started.")]
        WORM_ERROR_TRANSACTION_NOT_STARTED = WORM_ERROR_FROM_CARD_FIRST + 8,

        /// <summary>Maximum parallel transactions reached. </summary>
        [Description("Maximum parallel transactions reached.")]
        WORM_ERROR_MAX_PARALLEL_TRANSACTIONS = WORM_ERROR_FROM_CARD_FIRST + 9,

        /// <summary>Certificate expired. </summary>
        [Description("Certificate expired.")] WORM_ERROR_CERTIFICATE_EXPIRED = WORM_ERROR_FROM_CARD_FIRST + 10,

        /// <summary>
        /// No last transaction to fetch. This might be caused by a new transaction being already started and signed with
        /// start_transaction or update_transaction.
        /// </summary>
        [Description("No last transaction to fetch.")]
        WORM_ERROR_NO_LAST_TRANSACTION = WORM_ERROR_FROM_CARD_FIRST + 12,

        /// <summary>Command not allowed in current state. </summary>
        [Description("Command not allowed in current state.")]
        WORM_ERROR_CMD_NOT_ALLOWED = WORM_ERROR_FROM_CARD_FIRST + 13,

        /// <summary>Signatures exceeded. </summary>
        [Description("Signatures exceeded.")]
        WORM_ERROR_TRANSACTION_SIGNATURES_EXCEEDED = WORM_ERROR_FROM_CARD_FIRST + 14,

        /// <summary>Not authorized. </summary>
        [Description("Not authorized.")] WORM_ERROR_NOT_AUTHORIZED = WORM_ERROR_FROM_CARD_FIRST + 15,

        /// <summary>Maximum registered clients reached. </summary>
        [Description("Maximum registered clients reached.")]
        WORM_ERROR_MAX_REGISTERED_CLIENTS_REACHED = WORM_ERROR_FROM_CARD_FIRST + 16,

        /// <summary>Client not registered. </summary>
        [Description("Client not registered.")] WORM_ERROR_CLIENT_NOT_REGISTERED = WORM_ERROR_FROM_CARD_FIRST + 17,

        /// <summary>Failed to delete, data not completely exported. </summary>
        [Description("Failed to delete, data not completely exported.")]
        WORM_ERROR_EXPORT_UNACKNOWLEDGED_DATA = WORM_ERROR_FROM_CARD_FIRST + 18,

        /// <summary>Failed to deregister, client has unfinished transactions. </summary>
        [Description("Failed to deregister, client has unfinished transactions.")]
        WORM_ERROR_CLIENT_HAS_UNFINISHED_TRANSACTIONS = WORM_ERROR_FROM_CARD_FIRST + 19,

        /// <summary>Failed to decommission, TSE has unfinished transactions. </summary>
        [Description("Failed to decommission, TSE has unfinished transactions.")]
        WORM_ERROR_TSE_HAS_UNFINISHED_TRANSACTIONS = WORM_ERROR_FROM_CARD_FIRST + 20,

        /// <summary>Wrong state, there is no response to fetch. </summary>
        [Description("Wrong state, there is no response to fetch.")]
        WORM_ERROR_TSE_NO_RESPONSE_TO_FETCH = WORM_ERROR_FROM_CARD_FIRST + 21,

        /// <summary>Wrong state, ongoing Filtered Export must be finished before this command is allowed. </summary>
        [Description("Wrong state, ongoing Filtered Export must be finished before this command is allowed.")]
        WORM_ERROR_NOT_ALLOWED_EXPORT_IN_PROGRESS = WORM_ERROR_FROM_CARD_FIRST + 22,

        /// <summary>Operation failed, not enough remaining capacity in TSE Store. </summary>
        [Description("Operation failed, not enough remaining capacity in TSE Store.")]
        WORM_ERROR_STORE_FULL = WORM_ERROR_FROM_CARD_FIRST + 23,

        /// <summary>Wrong state, changed PUK required. </summary>
        [Description("Wrong state, changed PUK required.")]
        WORM_ERROR_WRONG_STATE_NEEDS_PUK_CHANGE = WORM_ERROR_FROM_CARD_FIRST + 80,

        /// <summary>Wrong state, changed PIN required. </summary>
        [Description("Wrong state, changed PIN required.")]
        WORM_ERROR_WRONG_STATE_NEEDS_PIN_CHANGE = WORM_ERROR_FROM_CARD_FIRST + 81,

        /// <summary>Wrong state, active CTSS interface required. </summary>
        [Description("Wrong state, active CTSS interface required.")]
        WORM_ERROR_WRONG_STATE_NEEDS_ACTIVE_CTSS = WORM_ERROR_FROM_CARD_FIRST + 83,

        /// <summary>Wrong state, self test must be run first. </summary>
        [Description("Wrong state, self test must be run first.")]
        WORM_ERROR_WRONG_STATE_NEEDS_SELF_TEST = WORM_ERROR_FROM_CARD_FIRST + 84,

        /// <summary>Wrong state, passed self test required. </summary>
        [Description("Wrong state, passed self test required.")]
        WORM_ERROR_WRONG_STATE_NEEDS_SELF_TEST_PASSED = WORM_ERROR_FROM_CARD_FIRST + 85,

        /// <summary>Firmware Update: Integrity check failed. </summary>
        [Description("Firmware Update: Integrity check failed.")]
        WORM_ERROR_FWU_INTEGRITY_FAILURE = WORM_ERROR_FROM_CARD_FIRST + 97,

        /// <summary>Firmware Update: Decryption failed. </summary>
        [Description("Firmware Update: Decryption failed.")]
        WORM_ERROR_FWU_DECRYPTION_FAILURE = WORM_ERROR_FROM_CARD_FIRST + 98,

        /// <summary>Firmware Update: Wrong format. </summary>
        [Description("Firmware Update: Wrong format.")]
        WORM_ERROR_FWU_WRONG_FORMAT = WORM_ERROR_FROM_CARD_FIRST + 100,

        /// <summary>Firmware Update: Internal error. </summary>
        [Description("Firmware Update: Internal error.")]
        WORM_ERROR_FWU_INTERNAL_ERROR = WORM_ERROR_FROM_CARD_FIRST + 101,

        /// <summary>Firmware Update: downgrade prohibited. </summary>
        [Description("Firmware Update: downgrade prohibited.")]
        WORM_ERROR_FWU_DOWNGRADE_PROHIBITED = WORM_ERROR_FROM_CARD_FIRST + 103,

        /// <summary>TSE already initialized. </summary>
        [Description("TSE already initialized.")]
        WORM_ERROR_TSE_ALREADY_INITIALIZED = WORM_ERROR_FROM_CARD_FIRST + 253,

        /// <summary>TSE decommissioned. </summary>
        [Description("TSE decommissioned.")] WORM_ERROR_TSE_DECOMMISSIONED = WORM_ERROR_FROM_CARD_FIRST + 254,

        /// <summary>TSE not initialized. </summary>
        [Description("TSE not initialized.")] WORM_ERROR_TSE_NOT_INITIALIZED = WORM_ERROR_FROM_CARD_FIRST + 255,

        /// <summary>Authentication failed. </summary>
        [Description("Authentication failed.")]
        WORM_ERROR_AUTHENTICATION_FAILED = WORM_ERROR_FROM_CARD_FIRST + 256,

        /// <summary>PIN is blocked. </summary>
        [Description("PIN is blocked.")] WORM_ERROR_AUTHENTICATION_PIN_BLOCKED = WORM_ERROR_FROM_CARD_FIRST + 513,

        /// <summary>Given user is not authenticated. </summary>
        [Description("Given user is not authenticated.")]
        WORM_ERROR_AUTHENTICATION_USER_NOT_LOGGED_IN = WORM_ERROR_FROM_CARD_FIRST + 514,

        /// <summary>Self test of FW failed. </summary>
        [Description("Self test of FW failed.")]
        WORM_ERROR_SELF_TEST_FAILED_FW = WORM_ERROR_FROM_CARD_FIRST + 768,

        /// <summary>Self test of CSP failed. </summary>
        [Description("Self test of CSP failed.")]
        WORM_ERROR_SELF_TEST_FAILED_CSP = WORM_ERROR_FROM_CARD_FIRST + 784,

        /// <summary>Self test of RNG failed. </summary>
        [Description("Self test of RNG failed.")]
        WORM_ERROR_SELF_TEST_FAILED_RNG = WORM_ERROR_FROM_CARD_FIRST + 800,

        /// <summary>Firmware Update: Base FW update error. </summary>
        [Description("Firmware Update: Base FW update error.")]
        WORM_ERROR_FWU_BASE_FW_ERROR = WORM_ERROR_FROM_CARD_FIRST + 1024,

        /// <summary>Firmware Update: FW Extension update error. </summary>
        [Description("Firmware Update: FW Extension update error.")]
        WORM_ERROR_FWU_FWEXT_ERROR = WORM_ERROR_FROM_CARD_FIRST + 1280,

        /// <summary>Firmware Update: CSP update error. </summary>
        [Description("Firmware Update: CSP update error.")]
        WORM_ERROR_FWU_CSP_ERROR = WORM_ERROR_FROM_CARD_FIRST + 1536,

        /// <summary>Filtered Export: no export in progress. </summary>
        [Description("Filtered Export: no export in progress.")]
        WORM_ERROR_EXPORT_NONE_IN_PROGRESS = WORM_ERROR_FROM_CARD_FIRST + 4097,

        /// <summary>Filtered Export: no new data, keep polling. </summary>
        [Description("Filtered Export: no new data, keep polling.")]
        WORM_ERROR_EXPORT_RETRY = WORM_ERROR_FROM_CARD_FIRST + 4098,

        /// <summary>Filtered Export: no matching entries, export would be empty. </summary>
        [Description("Filtered Export: no matching entries, export would be empty.")]
        WORM_ERROR_EXPORT_NO_DATA_AVAILABLE = WORM_ERROR_FROM_CARD_FIRST + 4099,

        /// <summary>Command not found. </summary>
        [Description("Command not found.")] WORM_ERROR_CMD_NOT_FOUND = 0xF000,

        /// <summary>Signature creation error. </summary>
        [Description("Signature creation error.")] WORM_ERROR_SIG_ERROR = 0xFF00,

        /// <summary>Highest error code that might be raised from the TSE. </summary>
        [Description("Highest error code that might be raised from the TSE.")]
        WORM_ERROR_FROM_CARD_LAST = 0xFFFF,
    }

    public static class WormErrorExt
    {
        public static WormError ToWormError(this int result) => (WormError)result;

        /// <summary>
        /// Returns on WORM_ERROR_NOERROR, otherwise throws with the code and its description.
        /// </summary>
        public static void Throw(this WormError error)
        {
            if (WormError.WORM_ERROR_NOERROR == error)
                return;
            var desc = typeof(WormError).GetField(error.ToString())?.GetCustomAttribute<DescriptionAttribute>()?.Description ?? error.ToString();
            MsgCode.ErrorCodeOccurred.Throw("TSE (" + desc + ")", ((int)error).ToString());
        }
    }
}
