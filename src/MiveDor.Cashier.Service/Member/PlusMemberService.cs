/*
 * Handles PLUS membership purchases at the cashier. Local pos_plus_order rows are paged,
 * summarized, inserted and updated through DbHelper and an EntityBaseDAL. Scheme lists, scheme
 * details, opening a membership and the member's free products for the day come from the server
 * over authorized HTTP calls that carry ShareData.Token. The three remote query methods catch
 * exceptions, log them and return an empty list or a new object, so a failed call looks like an
 * empty answer to the caller. An order row is inserted first, and the channel trade number and
 * success status are then written by later updates keyed on the row id.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Dapper;
using Newtonsoft.Json;
using NLog;
using MiveDor.Cashier.Common.Share;
using MiveDor.Cashier.Data;
using MiveDor.Cashier.Data.DAL;
using MiveDor.Cashier.Data.Provider;
using MiveDor.Cashier.Data.Sql;
using MiveDor.Cashier.Infrastructure.DesignPatterns;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Validation;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.Member;
using MiveDor.Cashier.Model.Member.PLUSMember;
using MiveDor.Cashier.Model.Peripheral.Printing;
using MiveDor.Cashier.Service.Http;
using MiveDor.Cashier.Service.ServerService;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Common.Extens;

namespace MiveDor.Cashier.Service.Member
{
    public class PlusMemberService
    {
        /// <summary>
        /// 分页查询Plus订单
        /// </summary>
        public SummarizedList<PlusPurchaseOrder> SearchPointExchangeListItemsPage(int pageSize, int pageIndex, PlusPurchaseListParam param,
           out int totalCount)
        {
            Assert.NotNull(param, "查询参数不能为空");

            const string sqlQueryFields =
            @"
 SELECT id,orderNo,
       odr.plusSchemeId,
       odr.memberName,
       odr.memberMobile,
       odr.memberCardNo,
       odr.plusSchemeName,
       odr.amount,
       odr.validDay,
       odr.beginDate,
       odr.payMethodName,
       odr.createUserName,
       odr.saleTime,
       odr.payMethodSign,memberType,validDay,beginDate,endDate
";
            // COUNT(*) is aliased to id and the amount sum to amount, so the single summary row
            // maps onto a PlusPurchaseOrder. Its Id then carries the row count and its amount
            // field carries the total.
            const string sqlQuerySummarized = @"
SELECT COUNT(*) AS id,
       IFNULL(SUM(odr.amount), 0) AS amount
";

            // This FROM/WHERE tail is appended to both the count query and the page query, so both
            // apply the same filters. Only rows with tradeStatus=1 for the store are kept, with
            // saleTime inside the inclusive BETWEEN range.
            StringBuilder sqlQueryWhere = new StringBuilder(@"

FROM pos_plus_order odr 
WHERE odr.storeId=@storeId  and tradeStatus=1
    AND odr.saleTime BETWEEN @startTime AND @endTime
");

            var queryParam = new DynamicParameters();
            queryParam.Add("storeId", param.storeId);
            queryParam.Add("startTime", param.StartTime);
            queryParam.Add("endTime", param.EndTime);

            // An id of zero or less means no filter on the cashier or the pay method.
            if (param.CreateUserId > 0)
            {
                sqlQueryWhere.AppendLine("  AND odr.createUserId = @createUserId");
                queryParam.Add("createUserId", param.CreateUserId);
            }
            if (param.PayMethodId > 0)
            {
                sqlQueryWhere.AppendLine("  AND odr.payMethodId = @payMethodId");
                queryParam.Add("payMethodId", param.PayMethodId);
            }

            if (param.MemberKeyword.IsNotNullAndEmpty())
            {
                //按会员卡号/手机号码/会员姓名搜索
                sqlQueryWhere.AppendLine("  AND (odr.memberCardNo LIKE @memberKeyword OR odr.memberName LIKE @memberKeyword OR odr.memberMobile LIKE @memberKeyword OR odr.memberNo LIKE @memberKeyword)");
                // The keyword is wrapped in % so it matches anywhere in the card number, name,
                // mobile or member number. It is passed as a parameter.
                queryParam.Add("memberKeyword", string.Format("%{0}%", param.MemberKeyword));
            }

            var sqlSummarized = new StringBuilder(sqlQuerySummarized);
            sqlSummarized.Append(sqlQueryWhere);

            var summary = DbHelper.SelectOne<PlusPurchaseOrder>(sqlSummarized.ToString(), queryParam);
            // A zero count skips the page query. The caller gets totalCount 0 and a list with no
            // summary.
            if (summary == null || summary.Id == 0)
            {
                totalCount = 0;
                return new SummarizedList<PlusPurchaseOrder>();
            }
            totalCount = summary.Id.ToInt();

            var sqlQuery = new StringBuilder(sqlQueryFields);
            sqlQuery.Append(sqlQueryWhere);
            sqlQuery.AppendLine("ORDER BY odr.id DESC");
            // SqlHelper.BuildLimit adds the paging clause after the newest-first ordering.
            sqlQuery.AppendLine(SqlHelper.BuildLimit(pageSize, pageIndex));

            var plusOrders = DbHelper.SelectList<PlusPurchaseOrder>(sqlQuery.ToString(), queryParam);
            // A blank pay method name is displayed as a dash.
            plusOrders.ForEach(o =>
            {
                if (o.PayMethodName.IsNullOrEmpty())
                {
                    o.PayMethodName = "-";
                }
            });

            return new SummarizedList<PlusPurchaseOrder>() { DataList = plusOrders, Summary = summary };
        }

        /// <summary>
        /// Data access for pos_plus_order, shared by the id lookup, the insert and the raw SQL
        /// updates below.
        /// </summary>
        private readonly EntityBaseDAL<PlusPurchaseOrder> _plusDal = new EntityBaseDAL<PlusPurchaseOrder>();
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        public PlusPurchaseOrder GetPlusPurchaseOrder(long plusOrderId)
        {
            var plusOrder = _plusDal.GetById(plusOrderId);
            if (plusOrder == null)
            {
                return null;
            }
            return plusOrder;
        }

        public List<PlusSchemeModel> GetPlusSchemeList(string param = "")
        {
            List<PlusSchemeModel> plusSchemeModels = new List<PlusSchemeModel>();
            try
            {

                var plusSchemeRst = new PlusPurchaseRstParameter();
                plusSchemeRst.pageNum = 1;
                plusSchemeRst.pageSize = 2000;
                plusSchemeRst.enabled = 1;
                // An empty filter leaves param at its default value.
                if (!string.IsNullOrEmpty(param))
                {
                    plusSchemeRst.param = param;
                }
                var jsonStr = HttpHelper.HttpWebApiPost(new PostRequestParameter
                {
                    IsAuthorization = true,
                    ReqAddress = "plusScheme/download/list   ",
                    ServiceAddress = Consts.ServerAddress,
                    AuthorizationPar = ShareData.Token,
                    ReqEntity = JsonConvert.SerializeObject(plusSchemeRst)
                });
                var served = JsonConvert.DeserializeObject<HttpReturnData<List<PlusSchemeModel>>>(jsonStr);
                // A non-200 code or an exception in the try leaves the empty list in place.
                if (served != null && served.code == 200)
                {
                    plusSchemeModels = served.data.Where(o => o.enabled == "1").ToList();
                }
            }
            catch (Exception ex)
            {
                _logger.Error($"查询PLUS会员权益方案列表异常：{ex}");
            }
            return plusSchemeModels;
        }

        public PlusSchemeDetail QueryPlusSchemeDetail(long id)
        {
            PlusSchemeDetail plusSchemeDetail = new PlusSchemeDetail();
            try
            {

                // The id travels as a query-string suffix on the GET request.
                var jsonStr = HttpHelper.HttpGetRequest(new GetRequestParameter
                {
                    IsAuthorization = true,
                    Url = "plusScheme/query",
                    ServiceAddress = Consts.ServerAddress,
                    AuthorizationPar = ShareData.Token,
                    ParameterValue = $"?id={id}"
                });
                var served = JsonConvert.DeserializeObject<HttpReturnData<PlusSchemeDetail>>(jsonStr);
                // On a non-200 code, the new empty PlusSchemeDetail created above is returned
                // rather than null.
                if (served != null && served.code == 200)
                {
                    plusSchemeDetail = served.data;
                }
            }
            catch (Exception ex)
            {
                _logger.Error($"查询PLUS会员权益方案详情异常：{ex}");
            }
            return plusSchemeDetail;
        }

        /// <summary>
        /// Returns (true, "") on code 200. Otherwise it returns false with the server's msg, or
        /// with the exception message from the catch.
        /// </summary>
        public Tuple<bool, string> OpenPlusPurchase(OpenPlusPurchaseParameter plusReq)
        {
            try
            {

                var jsonStr = HttpHelper.HttpWebApiPost(new PostRequestParameter
                {
                    IsAuthorization = true,
                    ReqAddress = "plusOrder/open",
                    ServiceAddress = Consts.ServerAddress,
                    AuthorizationPar = ShareData.Token,
                    ReqEntity = JsonConvert.SerializeObject(plusReq)
                });
                var served = JsonConvert.DeserializeObject<HttpReturnData<OpenPlusPurchaseResult>>(jsonStr);
                if (served != null && served.code == 200)
                {
                    return Tuple.Create(true, "");
                }
                else
                {
                    return Tuple.Create(false, served.msg);
                }
            }
            catch (Exception ex)
            {
                _logger.Error($"开通plus会员异常：{ex}");
                return Tuple.Create(false, ex.Message);
            }

        }

        /// <summary>
        /// Runs the insert inside DbHelper.ExecuteTransaction and returns the same instance that
        /// was passed in.
        /// </summary>
        public PlusPurchaseOrder CreatePlusPurchaseOrder(PlusPurchaseOrder order)
        {
            DbHelper.ExecuteTransaction(() =>
            {
                _plusDal.Insert(order);
            });
            return order;
        }

        /// <summary>
        /// Stores the pay channel's trade number in channelPayNo on the order row.
        /// </summary>
        public void SavePlusOrderChannelTradeNo(long orderId, string channelTradeNo)
        {
            var sql = "UPDATE pos_plus_order SET channelPayNo=@channelPayNo WHERE id=@id;";
            _plusDal.ExecuteNonQuery(sql, new { id = orderId, channelPayNo = channelTradeNo });
        }

        /// <summary>
        /// Marks the order with TradeStatus.Success, writes tradeTime as the string from
        /// ToDateTimeString and sets valid to 1.
        /// </summary>
        public void SetPlusOrderPaySuccess(long orderId, DateTime tradeTime)
        {
            var sql = @"UPDATE pos_plus_order SET tradeStatus=@tradeStatus, tradeTime=@tradeTime, valid=1  WHERE id=@id;";
            _plusDal.ExecuteNonQuery(sql, new { id = orderId, tradeTime = tradeTime.ToDateTimeString(), tradeStatus = TradeStatus.Success });
        }

        public List<PrintOrderItem> GetBuyPlusMemberShiftItemsByShiftId(long shiftId)
        {
            // Groups a shift's orders with tradeStatus 1 and a positive amount by pay method sign.
            // Each group gives a count and an amount summed and rounded to 2 decimals, and the
            // column aliases name the PrintOrderItem fields they fill.
            var sql = @"
SELECT payMethodSign AS PmSign,
       payMethodName AS PName,
       COUNT(*) AS Quantity,
       ROUND(SUM(amount), 2) AS Amount
FROM pos_plus_order
WHERE shiftId = @shiftId
  AND tradeStatus = 1
  AND amount>0
GROUP BY payMethodSign;";

            return DbHelper.SelectList<PrintOrderItem>(sql, new { shiftId = shiftId });
        }

        /// <summary>
        /// 查询PLUS会员当天赠送商品数据
        /// </summary>
        /// <param name="memberId"></param>
        public PLUSMemberSendProduct QueryPLUSMemberSendProductList(long memberId)
        {
            // Starts as a new empty object, so a non-200 code or a caught exception still returns
            // it.
            PLUSMemberSendProduct plusMemberSendProduct = new PLUSMemberSendProduct();
            try
            {

                var jsonStr = HttpHelper.HttpGetRequest(new GetRequestParameter
                {
                    IsAuthorization = true,
                    Url = "order/querySendProductList",
                    ServiceAddress = Consts.ServerAddress,
                    AuthorizationPar = ShareData.Token,
                    ParameterValue = $"?memberId={memberId}"
                });
                var served = JsonConvert.DeserializeObject<HttpReturnData<PLUSMemberSendProduct>>(jsonStr);
                if (served != null && served.code == 200)
                {
                    plusMemberSendProduct = served.data;
                }
            }
            catch (Exception ex)
            {
                _logger.Error($"查询PLUS会员当天赠送商品数据异常：{ex}");
            }
            return plusMemberSendProduct;
        }
    }
}
