/*
 * Declares MemberCardPayHelper, a class with no members.
 */
using MiveDor.Cashier.Data.Sql;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Validation;
using MiveDor.Cashier.Model.Member.Pay;

namespace MiveDor.Cashier.Service.Member.Balance
{
    public class MemberCardPayHelper
    {
    }
}
