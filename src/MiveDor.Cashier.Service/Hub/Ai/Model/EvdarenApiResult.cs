/*
 * Extends FlatApiResult with the raw SDK reply code, kept alongside the mapped ErrorCode.
 */
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Model.Common;
using EvdaRen.TorriVia.Model;

namespace MiveDor.Cashier.Service.Hub.Ai.Model
{
    public class EvdarenApiResult: FlatApiResult
    {
        public ReplyCodeType EvdarenCode { get; set; }
    }
}
