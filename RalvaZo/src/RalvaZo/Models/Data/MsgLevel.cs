/*
 * Message level flags: each main level sets one high bit plus low bits equal to MsgResult values,
 * and RE to RI are aliases.
 */
namespace RalvaZo.Models.Data;

public enum MsgLevel
{
    Error = (1 << 8) | 1,
    Question = (1 << 9) | 4 | 8,
    Warning = (1 << 10) | 1,
    Information = (1 << 11) | 1,
    OK = 1,
    CancelEnabled = 1 << 1,
    Critical = 1 << 12,
    RE = Error,
    RY = Question,
    RW = Warning,
    RI = Information
}
