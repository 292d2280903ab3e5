/*
 * Response model for a card payment call that adds a decimal TotalBalance to the members it
 * inherits from ApiResponse.
 */
using Newtonsoft.Json;
using MiveDor.Cashier.Common.Share;
using MiveDor.Cashier.Data;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Model.MemberModel;
using MiveDor.Cashier.Service.Http;
using MiveDor.Cashier.Service.ServerApi.Model;
using MiveDor.Cashier.Service.ServerApi.Model.Api;
using MiveDor.Cashier.Service.ServerService;

namespace MiveDor.Cashier.Service.ServerApi.Member
{
    /// <summary>
    /// 卡支付Api
    /// </summary>
    public class CardPayResponse : ApiResponse
    {
        /// <summary>
        /// Decimal, so balance arithmetic on it avoids binary floating-point rounding.
        /// </summary>
        public decimal TotalBalance { get; set; }
    }
}
