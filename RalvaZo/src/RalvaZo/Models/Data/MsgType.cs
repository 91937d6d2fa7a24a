/*
 * Message type codes; several names are aliases, so Local and dialog both equal User (11).
 */
namespace RalvaZo.Models.Data;

public enum MsgType
{
    Workplace = 0,
    System = 10,
    User = 11,
    Mobile = 12,
    Shared = 13,
    Dialog = 14,
    Error = 15,
    Filemove = 16,
    NONE = -1,
    Global = Workplace,
    Local = User,
    dialog = User
}
