/*
 * SSL client contract with socket timeouts and disposal that exposes read readiness, handshake
 * state and a DbStream.
 */
using System;
using RalvaZo.Models.Database;
using RalvaZo.Models.Interface;

namespace RalvaZo.Models.Net.Ssl;

public interface ISslClient : ISocketTimeout, IDisposable
{
	bool CanRead { get; }
	bool HasHandsShaked { get; }

	DbStream DbStream { get; }
}
