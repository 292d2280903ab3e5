/*
 * Lists limited cards on sale, submits card purchases and consumption to the server, lists a
 * member's purchased cards that are still usable, and reads completed local card orders for a
 * shift. Server replies are filtered before display, and the items of each kept entry get 1-based
 * Index values. No method catches exceptions, so request, JSON or date-parsing failures reach the
 * caller.
 */
using Newtonsoft.Json;
using NLog;
using MiveDor.Cashier.Common.Share;
using MiveDor.Cashier.Data.DAL;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Member.OnceCard;
using MiveDor.Cashier.Model.Member.OnceCard.ResponseParameter;
using MiveDor.Cashier.Service.Common.Db;
using MiveDor.Cashier.Service.Http;
using MiveDor.Cashier.Service.ServerService;
using System;
using System.Collections.Generic;
using System.Linq;
using MiveDor.Cashier.Infrastructure.Extensions;

namespace MiveDor.Cashier.Service.Member
{
    public class LimitedCardService
    {
        /// <summary>
        /// 获取次卡列表
        /// </summary>
        /// <returns></returns>
        public List<OnceCardBuyListModel> GetLimitedCardList()
        {
            // Returned empty when the code is not 200 or data is null.
            var limitedCardList = new List<OnceCardBuyListModel>();
            // One request for up to 2000 cards with storesAreAvailable set; cards beyond that
            // count are not loaded.
            LimitedCardBuyListReq req = new LimitedCardBuyListReq()
            {
                pageNum = 1,
                pageSize = 2000,
                storesAreAvailable = true
            };
            string result = HttpHelper.HttpWebApiPost(new PostRequestParameter()
            {
                IsAuthorization = true,
                ReqAddress = "/limitedCard/list",
                ServiceAddress = Consts.ServerAddress,
                AuthorizationPar = ShareData.Token,
                ReqEntity = JsonConvert.SerializeObject(req)
            }, true, false);
            // data.records holds the card list inside the paged reply.
            var response = JsonConvert.DeserializeObject<ServerService.HttpReturnData<PurchaseOnceCardList>>(result);
            if (response != null && response.code == 200 && response.data != null)
            {
                foreach (OnceCardBuyListModel item in response.data.records)
                {
                    // enabled is compared as the string "1"; any other value, including null,
                    // drops the card.
                    if (item.enabled == "1")
                    {
                        // Items are numbered from 1 in server order; for example, three items get
                        // Index 1, 2, 3, and the counter restarts for each card.
                        int index = 0;
                        foreach (OnceCardProjectList p in item.itemList)
                        {
                            index += 1;
                            p.Index = index;
                        }
                        limitedCardList.Add(item);
                    }
                }
            }
            return limitedCardList;
        }
        /// <summary>
        /// 次卡购买请求
        /// </summary>
        /// <param name="onceCardReq"></param>
        /// <returns></returns>
        public List<BuyOnceCardResponseModel> MemberLimitedCardPurchase(List<PurchaseOnceCardReq> onceCardReq)
        {
            var resp = new List<BuyOnceCardResponseModel>();
            string result = HttpHelper.HttpWebApiPost(new PostRequestParameter()
            {
                IsAuthorization = true,
                ReqAddress = "/memberLimitedCard/purchase",
                ServiceAddress = Consts.ServerAddress,
                AuthorizationPar = ShareData.Token,
                ReqEntity = JsonConvert.SerializeObject(onceCardReq)
            }, true, false);

            var response =
                JsonConvert.DeserializeObject<
                    ServerService.HttpReturnData<List<BuyOnceCardResponseModel>>>(result);
            // On any other code an empty list is returned and the server message is not passed on.
            if (response != null && response.code == 200)
            {
                resp = response.data;
            }
            return resp;
        }
        /// <summary>
        /// 获取会员已购次卡列表
        /// </summary>
        /// <param name="memberId">会员Id</param>
        /// <returns></returns>
        public List<MemberPurchaseModel> OnceCardOrderList(string memberId)
        {
            var list = new List<MemberPurchaseModel>();
            var dic = new Dictionary<string, string>
            {
                { "memberId", memberId},
            };
            // The dictionary is turned into key=value text, and the ? prefix is added only when
            // that text is non-empty.
            string stringPar = dic.ToHttpKeyValueString(true);
            if (stringPar.IsNotNullAndEmpty())
            {
                stringPar = "?" + stringPar;
            }
            var rr = HttpHelper.HttpGetRequest(new GetRequestParameter()
            {
                AuthorizationPar = ShareData.Token,
                ServiceAddress = Consts.ServerAddress,
                Url = "/memberLimitedCard/memberPurchaseList",
                ParameterValue = stringPar ?? ""
            });

            var response =
                JsonConvert.DeserializeObject<
                    ServerService.HttpReturnData<List<MemberPurchaseModel>>>(rr);
            if (response != null && response.code == 200)
            {
                var memberPurchaseModels = response.data;
                // Newest purchases come first by createDate.
                var sortedPurchases = memberPurchaseModels.OrderByDescending(o => o.createDate).ToList();
                foreach (var item in sortedPurchases)
                {
                    // A purchase is shown when beginDate is empty or already reached; for example,
                    // a beginDate of tomorrow hides it. A beginDate that Convert.ToDateTime cannot
                    // parse throws out of the method.
                    if ((!string.IsNullOrEmpty(item.beginDate) && Convert.ToDateTime(item.beginDate) <= DateTime.Now) ||
                        string.IsNullOrEmpty(item.beginDate))
                    {

                        int index = 0;
                        // Items of every purchase that passes the date check are renumbered from 1
                        // and have tmpNumber reset to 0, even if the usable check below then drops
                        // the purchase.
                        for (int p = 0; p < item.itemVos.Count; p++)
                        {
                            index += 1;
                            item.itemVos[p].Index = index;
                            item.itemVos[p].tmpNumber = 0;//购买次数
                        }
                        // Kept only if some item has buyNumber 0, or buyNumber above useNumber.
                        // For example, buyNumber 5 with useNumber 5 leaves 0 and does not count,
                        // while 5 with 3 leaves 2 and keeps the purchase.
                        if (
                            item.itemVos.Where(o => (o.buyNumber != 0 && o.buyNumber - o.useNumber > 0) || o.buyNumber == 0)
                                .ToList().Count() > 0)
                        {
                            list.Add(item);
                        }
                    }
                }

            }
            return list;
        }
        public bool OnceCardConsume(List<OnceConsumeReq> req)
        {
            // Returns true only for code 200; a null reply or any other code gives false.
            bool rs = false;
            string result = HttpHelper.HttpWebApiPost(new PostRequestParameter()
            {
                IsAuthorization = true,
                ReqAddress = "/limitedCardOrder/consume",
                ServiceAddress = Consts.ServerAddress,
                AuthorizationPar = ShareData.Token,
                ReqEntity = JsonConvert.SerializeObject(req)
            }, true, false);

            var response = JsonConvert.DeserializeObject<ServerService.HttpReturnData<string>>(result);
            if (response != null && response.code == 200)
            {
                return true;
            }

            return rs;
        }
        public List<PosMemberOncecardOrder> GetOnceCardDal_FlowsByShiftId(long shiftId)
        {
            // Same shift filter as the coupon package query: rows of this shift with valid=1 and
            // tradeStatus=1.
            var sqlStr = SqlConditions.GetStoreStringBuilder()
                .AppendLine(string.Format("and shiftId='{0}' and valid=1 and tradeStatus=1", shiftId)).ToString();

            return _onceCardDal.GetListByWhere(sqlStr);
        }
        /// <summary>
        /// Used only by GetOnceCardDal_FlowsByShiftId.
        /// </summary>
        private readonly EntityBaseDAL<PosMemberOncecardOrder> _onceCardDal = new EntityBaseDAL<PosMemberOncecardOrder>();
    }
}
