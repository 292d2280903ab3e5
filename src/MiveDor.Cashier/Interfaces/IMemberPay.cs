/*
 * Pays an amount of an order from member balance, returning a flag together with a text.
 */
using System;
using System.Threading.Tasks;
using MiveDor.Cashier.Model;

namespace MiveDor.Cashier.Interfaces
{
    /// <summary>
    /// 会员余额支付
    /// </summary>
    public interface IMemberPay
    {
        Task<Tuple<bool, string>> MemberPayAsync(EntireOrder entireOrder, decimal amount);
    }
}
