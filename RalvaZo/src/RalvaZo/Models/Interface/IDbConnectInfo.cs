/*
 * Connection parameters for IDb.Connect, including host, port and a part size.
 */
namespace RalvaZo.Models.Interface;

public interface IDbConnectInfo
{
	string Host { get; }
	int Port { get; }
	string Module { get; }
	string Vg { get; }
	string Code { get; }
	int PartSize { get; }
}
