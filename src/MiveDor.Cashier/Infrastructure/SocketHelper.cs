/*
 * Tests whether a TCP connection to ipString:port completes within about two seconds. It returns
 * the client's Connected state and passes exceptions to ExceptionHandler, returning false for
 * them.
 */
using System;
using System.Net;
using System.Net.Sockets;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;

namespace MiveDor.Cashier.Infrastructure
{
    public class SocketHelper
    {
        public static bool CheckSocketConnect(string ipString, int port)
        {
            bool isConnect = false;
            // 输入服务器ip
            TcpClient client = new TcpClient();
            client.SendTimeout = 1000;
            // An unparsable ipString throws from IPAddress.Parse here, before the try, so the
            // exception reaches the caller.
            var ipAddress = IPAddress.Parse(ipString);
            try
            {
                // The boolean from WaitOne is not used; client.Connected alone decides the result.
                client.BeginConnect(ipAddress, port, null, null)
                      .AsyncWaitHandle
                      .WaitOne(2000);
                isConnect = client.Connected;
            }
            catch (Exception exp)
            {
                ExceptionHandler.Handle(exp, $"ip-{ipString} port-{port}连接服务器失败");
                return false;
            }
            client.Close();
            return isConnect;
        }
    }
}
