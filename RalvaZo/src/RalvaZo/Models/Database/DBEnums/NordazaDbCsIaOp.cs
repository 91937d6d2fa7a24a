/*
 * Database operation codes nested in DBEnums, each value a character code, such as 'X' for Query.
 */
namespace RalvaZo.Models.Database;

using RalvaZo.Models.Database;

public static class DBEnums
{
public enum NordazaDbCsIaOp { Connect = '/', Disconnect = 'L', Authenticate = 'A', Register = 'R', Change = 'C', Query = 'X', SocketUpload = 'U'}
}
