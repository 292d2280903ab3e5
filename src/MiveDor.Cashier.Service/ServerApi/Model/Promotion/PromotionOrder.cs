/*
 * Data model of a promotion order as exchanged with the server. It holds the order's identity and
 * number and the promotion name. Mode, product scope, confirmation and effective status are stored
 * as enums, while the start and end dates and times stay plain strings that this class never
 * parses. It also carries store and member-level coverage flags and audit fields for creation,
 * modification, confirmation and stopping.
 */
using System;
using System.Collections.Generic;
using System.Reflection.Emit;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Service.ServerApi.Model.Promotion;

namespace MiveDor.Cashier.Service.ServerApi.Model.Promotion
{
    public class PromotionOrder
    {
        public bool allOfflineStore { get; set; }

        public bool allOnlineStore { get; set; }

        public string confirmDate { get; set; }

        public string confirmUser { get; set; }

        public string coupon { get; set; }

        public string createDate { get; set; }

        public string createUser { get; set; }

        public List<string> detailIds { get; set; }

        public string displayStoreName { get; set; }

        public EffectiveStatus effectiveStatus { get; set; }

        /// <summary>
        /// Read-only, and recomputed from effectiveStatus through GetDescription on every read, so
        /// it always matches the current status.
        /// </summary>
        public string effectiveStatusDescription
        {
            get { return this.effectiveStatus.GetDescription(); }
        }

        public string endDate { get; set; }

        public string endDateStr { get; set; }

        public string endTime { get; set; }

        public string gainPoint { get; set; }

        public long id { get; set; }

        public bool memberLevelALL { get; set; }

        public string memberLevelName { get; set; }

        public string memberLevelText { get; set; }

        public string memo { get; set; }

        public string modifyDate { get; set; }

        public string modifyUser { get; set; }

        public bool multiple { get; set; }

        public bool onlyMemberFlag { get; set; }

        public string orderNo { get; set; }

        public int poDiscount { get; set; }

        public PromotionMode poMode { get; set; }

        public string poName { get; set; }

        public EnumConfirmStatus poStatus { get; set; }

        public ProductScope poType { get; set; }

        public string point { get; set; }

        public string promotionDay { get; set; }

        public bool specialOffer { get; set; }

        public string startDate { get; set; }

        public string startDateStr { get; set; }

        public string startTime { get; set; }

        public string stopDate { get; set; }

        public bool stopFlag { get; set; }

        public string stopUser { get; set; }

        public bool storeALL { get; set; }

        public long storeId { get; set; }

        public long tenantId { get; set; }
    }
}
