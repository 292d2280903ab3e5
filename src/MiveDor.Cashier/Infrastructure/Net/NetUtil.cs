/*
 * String extension that pings an address with a timeout given in seconds and returns true only on
 * a successful reply; input failing GlobalUtils.IsIp returns false without any ping.
 */
using System.Net.NetworkInformation;
using MiveDor.Cashier.Infrastructure.Global;

namespace MiveDor.Cashier.Infrastructure.Net
{
  public static class NetUtil
  {
    public static bool Ping(this string ipOrHostName, int timeoutSeconds = 3)
    {
      if (!GlobalUtils.IsIp(ipOrHostName))
      {
        return false;
      }

      var ping = new Ping();
      var reply = ping.Send(ipOrHostName, timeoutSeconds * 1000);
      return reply?.Status == IPStatus.Success;
    }
  }
}
