/*
 * Named constant aliases of the TLS 1.1 and 1.2 values of SecurityProtocolType.
 */
using System.Net;

namespace MiveDor.Cashier.Infrastructure.Http;

public static class HttpConstants
{
    public const SecurityProtocolType Tlsv11 = SecurityProtocolType.Tls11;

    public const SecurityProtocolType Tlsv12 = SecurityProtocolType.Tls12;
}
