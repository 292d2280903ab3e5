// Stand-in for GuerrillaNtp (not served): the NTP client that DateTimeUtil.CheckLoaclTime asks for
// the network time. A plain SNTP query over UDP (RFC 4330): one 48-byte request, the server's
// receive timestamp read from the answer.
using System;
using System.Net;
using System.Net.Sockets;

namespace GuerrillaNtp
{
    public class NtpClient
    {
        private static readonly DateTime Epoch = new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        private readonly string _host;
        private readonly int _port;

        public NtpClient(string host, int port)
        {
            _host = host;
            _port = port;
        }

        public NtpClock Query()
        {
            var request = new byte[48];
            request[0] = 0x1B; // no leap warning, version 3, client mode
            using (var udp = new UdpClient())
            {
                udp.Client.ReceiveTimeout = 3000;
                udp.Connect(_host, _port);
                udp.Send(request, request.Length);
                var remote = new IPEndPoint(IPAddress.Any, 0);
                var answer = udp.Receive(ref remote);
                if (answer.Length < 48)
                    return null;
                return new NtpClock { ReceiveTimestamp = ReadTimestamp(answer, 32) };
            }
        }

        private static DateTime? ReadTimestamp(byte[] data, int offset)
        {
            ulong seconds = (ulong)data[offset] << 24 | (ulong)data[offset + 1] << 16 | (ulong)data[offset + 2] << 8 | data[offset + 3];
            ulong fraction = (ulong)data[offset + 4] << 24 | (ulong)data[offset + 5] << 16 | (ulong)data[offset + 6] << 8 | data[offset + 7];
            if (seconds == 0 && fraction == 0)
                return null;
            var milliseconds = seconds * 1000 + fraction * 1000 / 0x100000000UL;
            return Epoch.AddMilliseconds(milliseconds);
        }
    }

    public class NtpClock
    {
        /// <summary>UTC time at which the server received the request.</summary>
        public DateTime? ReceiveTimestamp { get; set; }
    }
}
