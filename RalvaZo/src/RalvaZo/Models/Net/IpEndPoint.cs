/*
 * Turns a host string and a port into an IPEndPoint. A host without letters is parsed directly as
 * a four-part address, and any other host is resolved through DNS.
 */
using System;
using System.IO;
using System.Net;

namespace RalvaZo.Models.Net
{
    public class IpEndPoint
    {
        public String Host { get; }
        public Int32 Port { get; }

        public IpEndPoint(String host, Int32 port)
        {
            this.Host = host;
            this.Port = port;
        }

        private IPAddress GetIpAddress(Int32 timeoutInMs)
        {
            if (String.IsNullOrEmpty(this.Host))
            {
                throw new InvalidDataException("Host is empty");
            }

            // If they are the same, it must be an IP. Otherwise, it must be a name.
            if (this.Host.ToUpper() == this.Host.ToLower())
            {
                // A host whose upper- and lower-case forms match contains no letters, and it must
                // have exactly four dot-separated parts, so "10.0.0" is rejected before
                // IPAddress.Parse.
                var ss = this.Host.Split('.');
                if (4 != ss.Length)
                {
                    throw new InvalidDataException($"{this.Host} is not a valid ip");
                }

                return IPAddress.Parse(this.Host);
            }

            var task = Dns.GetHostAddressesAsync(this.Host);
            task.Wait(timeoutInMs);
            // The first address in the DNS result is used.
            return task.Result[0];
        }

        public IPEndPoint GetIpEndPoint(Int32 timeoutInMs = 3500)
        {
            return new IPEndPoint(this.GetIpAddress(timeoutInMs), this.Port);
        }
    }
}
