/*
 * Message results, each a distinct bit, used as the low bits of MsgLevel.
 */
namespace RalvaZo.Models.Data;

public enum MsgResult
{
    OK  = 1 << 0,
    Cancel = 1 << 1,
    Yes = 1 << 2,
    No = 1 << 3
}
