/*
 * Database connection contract that also carries socket timeouts and must be disposed. It exposes
 * connection and authentication state and command length limits. Its operations match the seven
 * DBEnums.NordazaDbCsIaOp codes: Connect, Disconnect, Authenticate, Register, Change, Query and
 * SocketUpload.
 */
using System;
using System.Security.Authentication;
using System.Text;
using RalvaZo.Models.Data;

namespace RalvaZo.Models.Interface;

public interface IDb : ISocketTimeout, IDisposable
{
	EventValue<bool> Connected { get; }
	SslProtocols? SslProtocol { get; set; }
	Encoding DbEncoding { get; set; }
	int SecurityLevel { get; }
	bool IsAuthenticated { get; }
	int CmdMaxLen { get; }

	void Connect(IDbConnectInfo connInfo);
	void Disconnect();
	void Authenticate(IDbAuthenticateInfo authInfo);
	void Register(IDbRegisterInfo info);
	void Change(string uci, string vg);
	string Query(string cmd);
	string SocketUpload(string data);
}
