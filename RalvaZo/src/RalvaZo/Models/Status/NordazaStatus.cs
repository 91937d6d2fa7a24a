/*
 * Maps named status results to int codes; Success is zero and every other member has the
 * 0x20000000 bit set.
 */
namespace RalvaZo.Models.Status
{
    public enum NordazaStatus
    {
        Success = 0,
        MsmConnerr = 0x20002716,
        MsmTcplib = 0x2000271A,
        MsmTcpver = 0x2000271B,
        MsmDkful = 0x20002753,
        MsmModer = 0x20002756,
        /// <summary>
        /// Starts a consecutive run of codes, 0x20003E80 through 0x20003E86.
        /// </summary>
        Failed = 0x20003E80,
        NoActivation = 0x20003E81,
        NoLicense = 0x20003E82,
        NoUci = 0x20003E83,
        InternalDbError = 0x20003E84,
        ForbiddenCmd = 0x20003E85,
        W71DC050 = 0x20003E86
    }
}
