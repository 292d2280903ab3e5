/*
 * Data shapes for a coupon reward result: a canReward flag plus a list of member coupons for each
 * activity id.
 */
using System.Collections.Generic;

namespace MiveDor.Cashier.Model.Promotion.Activities
{
	public class PresendActivityItem
	{
		public long activityId { get; set; }

		public List<MemberModel.MemberCouponItem> coupons { get; set; }
	}

	public class PresendCouponResult
	{
		public bool canReward { get; set; }
		
		public List<PresendActivityItem> activityRewards { get; set; }
	}
}
