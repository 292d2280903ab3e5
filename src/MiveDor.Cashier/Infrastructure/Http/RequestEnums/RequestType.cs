/*
 * Maps request kinds to API paths through the RequestName attribute.
 */
using MiveDor.Cashier.Common.Extens;

namespace MiveDor.Cashier.Infrastructure.Http.RequestEnums;

public enum RequestType
{
    [RequestName("openpos/100/getcurrentsystime")]
    GetCurrentTime = 0
}
