/*
 * Optional send and receive socket timeouts, where null means no value is set.
 */
namespace RalvaZo.Models.Interface;

public interface ISocketTimeout
{
	int? SocketSendTimeout { get; set; }
	int? SocketReceiveTimeout { get; set; }
}
