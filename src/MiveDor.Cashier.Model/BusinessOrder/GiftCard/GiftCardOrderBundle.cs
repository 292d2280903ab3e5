/*
 * Fixes the generic order bundle to gift-card data: one type carrying the order, its payments, and
 * gift-card items in OwnData.
 */
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.MemberModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.CompilerServices;

namespace MiveDor.Cashier.Model.BusinessOrder.GiftCard
{
    public class GiftCardOrderBundle : GenericOrderBundle<GiftCardOwnData>
    {
    }
}
