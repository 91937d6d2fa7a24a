/*
 * Applies common TCP options: keep-alive and no Nagle delay on every socket, and, for server
 * sockets, acceptance of both IPv4 and IPv6.
 */
using System;
using System.Net.Sockets;

namespace RalvaZo.Models.Net
{
    public class NordazaSocketOption
    {
        public void Set(Socket socket, Boolean isServer = false)
        {
            socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.KeepAlive, true);
            socket.NoDelay = true;

            if (isServer)
            {
                socket.SetSocketOption(SocketOptionLevel.IPv6, SocketOptionName.IPv6Only, false);
            }
        }
    }
}
