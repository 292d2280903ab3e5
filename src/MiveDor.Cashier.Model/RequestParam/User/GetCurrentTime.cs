/*
 * Request whose only field is a trace number; each new instance gets a fresh 32-character GUID
 * without hyphens.
 */
using System;
using MiveDor.Cashier.Common.Extens;
using MiveDor.Cashier.Infrastructure.Http.Request;

namespace MiveDor.Cashier.Model.RequestParam.User
{
    [RequestName("openpos/100/getcurrentsystime")]
    public class GetCurrentTime : RequestBase
    {
        public string trace_no { get; set; } = Guid.NewGuid().ToString("N");
    }
}
