/*
 * Carries one refund line: original order item, refunded quantity, spec id.
 */
namespace MiveDor.Cashier.Model.SaleOrder
{
	public class ImpactRefundItem
	{
		public long OriginalOrderItemId
		{
			get;
			set;
		}

		public decimal RefundQuantity
		{
			get;
			set;
		}

		public long SpecId
		{
			get;
			set;
		}
	}
}
