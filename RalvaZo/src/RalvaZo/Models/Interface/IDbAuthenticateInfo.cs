/*
 * Login data for IDb.Authenticate: user name, password and device unique id.
 */
namespace RalvaZo.Models.Interface;

public interface IDbAuthenticateInfo
{
	string Username { get; }
	string Password { get; }
	string DeviceUniqueId { get; }
}
