/*
 * Enum members are character literals, so each integer value is that character's code point.
 */
namespace RalvaZo.Models.Database
{
    public enum NordazaDbCsIaOp
    {
        Connect = '/',
        Disconnect = 'L',
        Authenticate = 'A',
        Register = 'R',
        Change = 'C',
        Query = 'X'
    }
}
