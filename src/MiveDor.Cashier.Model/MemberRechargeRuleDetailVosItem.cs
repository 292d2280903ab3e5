/*
 * Holds one detail entry of a member recharge rule: a coupon with its audit fields. The faceAmount
 * and perPersonQty setters also fill strFaceAmount and strPerPersonQtyoperty with display text.
 */
namespace MiveDor.Cashier.Model
{
    public class MemberRechargeRuleDetailVosItem
    {
        public int couponId { get; set; }
        public string couponName { get; set; }
        public string createDate { get; set; }
        public string createUser { get; set; }
        public int id { get; set; }
        public int masterId { get; set; }
        public string memo { get; set; }
        public string modifyDate { get; set; }
        public string modifyUser { get; set; }
        public int tenantId { get; set; }
        public int couponMode { get; set; }
        private decimal _faceAmount;
        public decimal faceAmount
        {
            get { return _faceAmount; }
            set
            {
                _faceAmount = value;
                decimal temp = value;
                // couponMode is read at the moment faceAmount is set, so assign couponMode first;
                // otherwise the text is built from the earlier mode.
                if(couponMode == 0)
                {
                    // Mode 0 is formatted with N (two decimals) and shown as a currency amount, so
                    // 12.5 gives ￥12.50.
                    temp = decimal.Parse($"{temp:N}");
                    strFaceAmount = $"￥{temp}";
                }
                else
                {
                    // Any other mode is divided by 10 and shown with at most two decimals, so 85
                    // gives 8.5折.
                    temp = decimal.Parse((value / 10).ToString("0.##"));
                    strFaceAmount = $"{temp}折";
                }
            }
        }
        public string strFaceAmount { get; set; }
        private int _perPersonQty;
        public int perPersonQty
        {
            get { return _perPersonQty; }
            set
            {
                _perPersonQty = value;
                // A value of 3, for example, gives 3张.
                strPerPersonQtyoperty = $"{value}张";
            }
        }
        public string strPerPersonQtyoperty { get; set; }
    }
}
