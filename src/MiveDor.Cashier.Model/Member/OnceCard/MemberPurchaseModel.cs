/*
 * Holds one member's card purchase record and its item list, and derives two display labels:
 * setting endDate fills strendDate, and setting surplusNumber fills StrsurplusNumber. The labels
 * are computed only inside those setters. They go stale if strendDate or StrsurplusNumber are
 * later written directly, or if buyNumber changes after surplusNumber has been set. Every write to
 * paidAmount is rounded to two decimal places.
 */
using System.Collections.Generic;

namespace MiveDor.Cashier.Model.Member.OnceCard
{
    public class MemberPurchaseModel
    {
        public string beginDate { get; set; }
        public string buyDate { get; set; }
        public int buyNumber { get; set; }
        public string createDate { get; set; }
        public string createUser { get; set; }
        public int createUserId { get; set; }
        private string _endDate;

        public string endDate
        {
            get => _endDate;
            // Stores the raw value first, then rebuilds strendDate. Null or empty gives an empty
            // label; any other value gets the prefix, so "2020-01-31" becomes "有效日期: 2020-01-31".
            set
            {
                _endDate = value;
                if (string.IsNullOrEmpty(_endDate))
                {
                    strendDate = "";
                    return;
                }

                strendDate = "有效日期: " + _endDate;
            }
        }

        /// <summary>
        /// Settable label; the endDate setter overwrites it on every assignment.
        /// </summary>
        public string strendDate { get; set; }
        public string id { get; set; }
        public List<OnceCardProjectList> itemVos { get; set; }
        public string limitedCardId { get; set; }
        public string limitedCardName { get; set; }
        public string limitedCardType { get; set; }
        public string memberCardNo { get; set; }
        public string memberId { get; set; }
        public string memberLevel { get; set; }
        public string memberName { get; set; }
        public string memberNo { get; set; }
        public string memberPhone { get; set; }
        public string memo { get; set; }
        public string orderNo { get; set; }

        private decimal _paidAmount;

        public decimal paidAmount
        {
            get => _paidAmount;
            // Math.Round on a decimal with two digits uses banker's rounding by default, so 2.345
            // is stored as 2.34 and 2.355 as 2.36.
            set => _paidAmount = System.Math.Round(value, 2);
        }

        public string paymentMethodType { get; set; }
        public string posNo { get; set; }
        public string shoppingGuide { get; set; }
        public int shoppingGuideId { get; set; }
        public int storeId { get; set; }
        public string storeName { get; set; }
        public string storeNo { get; set; }
        /// <summary>
        /// Public field rather than a property; only the surplusNumber setter writes it here.
        /// </summary>
        public string StrsurplusNumber;

        private int _surplusNumber;

        public int surplusNumber
        {
            get => _surplusNumber;
            set
            {
                _surplusNumber = value;
                // Reads buyNumber at the moment of assignment, so buyNumber must already hold its
                // final value. When both are zero the label reads "不限次数". Otherwise 3 gives
                // "剩余3次", and 0 with a buyNumber of 5 gives "剩余0次".
                if (_surplusNumber == 0 && buyNumber == 0)
                {
                    StrsurplusNumber = "不限次数";
                    return;
                }

                StrsurplusNumber = $"剩余{_surplusNumber}次";
            }
        }

        public int useNumber { get; set; }
        public int validityDays { get; set; }

    }
}
