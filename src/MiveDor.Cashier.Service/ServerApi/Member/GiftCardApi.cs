/*
 * Gift card server calls together with the request and item models they use. Searching and the
 * sold-card lookup both post an ApiGiftCardListQuery to the same list endpoint and differ only in
 * their filters. Each asks for page 1 with a page size of int.MaxValue, sorted by card number
 * ascending, so all matches come back in a single call, and a null response becomes an empty list.
 * Buying, consuming and refunding post their parameter objects and expect a DefaultApiResponse,
 * whose content these methods do not inspect.
 */
using System.Collections.Generic;
using System.Linq;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Validation;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Service.Http;
using MiveDor.Cashier.Service.ServerApi.Model;
using MiveDor.Cashier.Service.ServerApi.Model.Api;
using MiveDor.Cashier.Service.ServerService;

namespace MiveDor.Cashier.Service.ServerApi.Member
{
    public class GiftCardApi
    {
        /// <summary>
        ///     搜索指定范围内当前可销售的礼品卡
        /// </summary>
        /// <param name="searchKeyword"></param>
        /// <param name="rangeBeginNo"></param>
        /// <param name="rangeEndNo"></param>
        /// <returns></returns>
        public List<ApiGiftCardItem> SearchCurrentSaleableGiftCards(string searchKeyword, string rangeBeginNo,
            string rangeEndNo)
        {
            // enabled true together with saleStatus false is the filter combination this search
            // uses for saleable cards. The range bounds and keyword are passed through unchanged.
            var query = new ApiGiftCardListQuery
            {
                enabled = true,
                saleStatus = false,
                isStore = true,
                beginCardNo = rangeBeginNo,
                endCardNo = rangeEndNo,
                param = searchKeyword,
                pageNum = 1,
                pageSize = int.MaxValue,
                orderColumn = nameof(ApiGiftCardItem.giftCardNo),
                isAsc = true,
            };
            var response = ApiRequester.PostJson<HttpReturnData<List<ApiGiftCardItem>>>("giftCardDetail/getList", query);
            // A null response or null data yields an empty list, never null.
            return response?.data ?? new List<ApiGiftCardItem>();
        }

        /// <summary>
        /// 获取指定礼品卡已经销售的记录
        /// </summary>
        /// <param name="cardNo"></param>
        /// <returns></returns>
        public List<ApiGiftCardItem> GetSoldGiftCards(string cardNo)
        {
            // A null or empty card number is rejected before querying.
            Assert.NotNullAndEmpty(cardNo, "礼品卡号不能为空");

            // Unlike the search, this query leaves enabled null and sets no range. It asks for
            // saleStatus true and puts the card number in the keyword field param.
            var query = new ApiGiftCardListQuery
            {
                saleStatus = true,
                isStore = true,
                param = cardNo,
                pageNum = 1,
                pageSize = int.MaxValue,
                orderColumn = nameof(ApiGiftCardItem.giftCardNo),
                isAsc = true,
            };
            var response = ApiRequester.PostJson<HttpReturnData<List<ApiGiftCardItem>>>("giftCardDetail/getList", query);
            // OrderBy is stable, so cards whose card number or chip number equals cardNo move to
            // the front while the rest keep the server's order. For example, with cardNo 8801 and
            // a returned list 88010, 8801, 18801, the result is 8801, 88010, 18801.
            return ((response?.data ?? new List<ApiGiftCardItem>()))
                .OrderBy(o => (o.giftCardNo == cardNo || o.giftChipNo == cardNo) ? 0 : 1).ToList();
        }

        public void BuyGiftCard(List<ApiGiftCardBuyParam> cards)
        {
            // An empty purchase list is rejected before posting.
            Assert.NotNullAndEmpty(cards, "礼品卡参数不能为空");
            ApiRequester.PostJson<DefaultApiResponse>("/giftCardDetail/buy", cards);
        }

        /// <summary>
        /// The parameter is posted without any local check.
        /// </summary>
        public void Consume(GiftCard.GiftCardConsumeParam param)
        {
            ApiRequester.PostJson<DefaultApiResponse>("/giftCardOrder/consume", param);
        }


        public void Refund(GiftCard.GiftCardRefundParam param)
        {
            ApiRequester.PostJson<DefaultApiResponse>("/giftCardOrder/refund", param);
        }
    }

    /// <summary>
    /// One element per card in the list that BuyGiftCard posts; it records the amount paid, the
    /// payment method, and the till, sale order and guide it belongs to.
    /// </summary>
    public class ApiGiftCardBuyParam
    {
        public long giftCardId { get; set; }
        public decimal paidAmount { get; set; }
        public ClassicPayMethod paymentMethodType { get; set; }

        /// <summary>
        ///     收银机号
        /// </summary>
        public string posNo { get; set; }

        /// <summary>
        ///     销售单号
        /// </summary>
        public string saleOrderNo { get; set; }

        /// <summary>
        ///     导购员
        /// </summary>
        public string shoppingGuide { get; set; }

        /// <summary>
        ///     导购员ID
        /// </summary>
        public long shoppingGuideId { get; set; }
    }

    /// <summary>
    /// One row returned by the list endpoint. Dates stay as strings here, and amounts are decimals.
    /// </summary>
    public class ApiGiftCardItem
    {
        /// <summary>
        /// 批号生效日期
        /// </summary>
        public string beginDate { get; set; }

        /// <summary>
        /// 批次失效日期
        /// </summary>
        public string endDate { get; set; }

        /// <summary>
        /// 面值
        /// </summary>
        public decimal faceAmount { get; set; }

        /// <summary>
        /// 是否全部门店
        /// </summary>
        public bool isAllStore { get; set; }

        /// <summary>
        /// 会员ID
        /// </summary>
        public long memberId { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string memo { get; set; }

        /// <summary>
        ///     实售金额
        /// </summary>
        public decimal paidAmount { get; set; }

        /// <summary>
        ///     支付方式枚举
        /// </summary>
        public ClassicPayMethod paymentMethodType { get; set; }

        /// <summary>
        ///     收银机POS号
        /// </summary>
        public string posNo { get; set; }

        /// <summary>
        /// 密码，暂无
        /// </summary>
        public string pwd { get; set; }

        /// <summary>
        /// 销售单日期
        /// </summary>
        public string saleDate { get; set; }

        /// <summary>
        ///     销售单号，账单码
        /// </summary>
        public string saleOrderNo { get; set; }

        /// <summary>
        ///     销售价
        /// </summary>
        public decimal salePrice { get; set; }

        /// <summary>
        /// 下发客户端状态
        /// </summary>
        public bool saleStatus { get; set; }

        public string saleStoreCode { get; set; }
        public long saleStoreId { get; set; }
        public string saleStoreName { get; set; }

        /// <summary>
        /// 销售人员
        /// </summary>
        public string shoppingGuide { get; set; }

        public long shoppingGuideId { get; set; }

        /// <summary>
        ///     门店编码
        /// </summary>
        public string storeCode { get; set; }

        /// <summary>
        ///     门店ID
        /// </summary>
        public long storeId { get; set; }

        public string storeIds { get; set; }

        /// <summary>
        ///     门店名称
        /// </summary>
        public string storeName { get; set; }

        /// <summary>
        ///     剩余金额
        /// </summary>
        public decimal surplusAmount { get; set; }

        /// <summary>
        ///     消费次数
        /// </summary>
        public int useQuantity { get; set; }
        public long giftCardId { get; set; }
        public string giftCardName { get; set; }
        /// <summary>
        /// The card number and the chip number are the two values GetSoldGiftCards compares against
        /// the requested number, and giftCardNo is the sort column for both list queries.
        /// </summary>
        public string giftCardNo { get; set; }
        public string giftChipNo { get; set; }
        public long id { get; set; }
        public bool deleteFlag { get; set; }
        public bool enabled { get; set; }
    }

    /// <summary>
    /// The filters are nullable so a query can leave them unset, as GetSoldGiftCards does with
    /// enabled and storeId.
    /// </summary>
    public class ApiGiftCardListQuery : ApiPage
    {
        public long? storeId { get; set; }
        public bool? isStore { get; set; }
        public string beginCardNo { get; set; }
        public string endCardNo { get; set; }
        public string param { get; set; }
        public bool? saleStatus { get; set; }
        public bool? enabled { get; set; }
    }
}
