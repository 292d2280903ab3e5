/*
 * Fetches sellable coupon packages and their details from the server, sends a package purchase
 * order, and records one local order row per package bought. A sale goes through two steps.
 * EnvelopedRequestData builds the server request from the selected packages, the payment method
 * and the member. EnvelopedAndSaveData builds and inserts matching local rows, tied together by a
 * shared totalOrderNo. Server calls send ShareData.Token to Consts.ServerAddress, and the shift
 * query reads back only local rows marked valid and completed.
 */
using Newtonsoft.Json;
using MiveDor.Cashier.Common.Share;
using System;
using System.Collections.Generic;
using System.Linq;
using Dapper;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Service.Http;
using MiveDor.Cashier.Service.Common.Db;
using MiveDor.Cashier.Model.Vo;
using MiveDor.Cashier.Service.Common;
using NLog;
using System.Data.SQLite;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Data.DAL;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Model.Enums;

namespace MiveDor.Cashier.Service.Member
{
    public class CouponPackageService
    {
        private static readonly NLog.Logger _logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// 获取优惠券包列表--查询所有
        /// </summary>
        /// <returns></returns>
        public List<CouponPackageModel> GetCouponPackageList(string param = "")
        {
            // Returned as is when the request fails or the server code is not 200, so callers get
            // an empty list rather than null.
            List<CouponPackageModel> couponPackageList = new List<CouponPackageModel>();
            try
            {
                // A single page of up to 2000 packages is requested; packages past that count are
                // not fetched.
                CouponPackageRstParameter parm = new CouponPackageRstParameter()
                {
                    pageNum = 1,
                    pageSize = 2000
                };
                // The filter is sent only when non-empty, so the default call asks for every
                // package.
                if (!string.IsNullOrEmpty(param))
                {
                    parm.param = param;
                }
                var rr = HttpHelper.HttpWebApiPost(new PostRequestParameter()
                {
                    IsAuthorization = true,
                    ReqAddress = "couponPackage/getList",
                    ServiceAddress = Consts.ServerAddress,
                    AuthorizationPar = ShareData.Token,
                    ReqEntity = JsonConvert.SerializeObject(parm),
                }, true, false);
                var response = JsonConvert.DeserializeObject<ServerService.HttpReturnData<List<CouponPackageModel>>>(rr);
                if (response != null && response.code == 200)
                {
                    // Keeps only packages where enabled, couponOffline and sale are all true; for
                    // example, a package with sale false is dropped even when it is enabled.
                    couponPackageList = response.data.Where(o => o.enabled && o.couponOffline && o.sale)
                        .ToList();
                }
            }
            catch (Exception e)
            {
                // Any exception here is logged and the empty list is still returned; this includes
                // the HTTP call, deserialization, and Where on a null data list.
                _logger.Error($"查询优惠券包列表异常：{e}");
            }

            return couponPackageList;
        }

        /// <summary>
        /// 请求服务器购买优惠券包
        /// </summary>
        /// <param name="buyCouponPackageReq"></param>
        /// <returns></returns>
        public Tuple<bool, string> BuyCouponPackage(BuyCouponPackageReq buyCouponPackageReq)
        {
            try
            {
                var rr = HttpHelper.HttpWebApiPost(new PostRequestParameter()
                {
                    IsAuthorization = true,
                    ReqAddress = "coupon/package/order/v2/pay",
                    ServiceAddress = Consts.ServerAddress,
                    AuthorizationPar = ShareData.Token,
                    ReqEntity = JsonConvert.SerializeObject(buyCouponPackageReq),
                }, true, false);

                // The reply is read with a string payload; only code and msg are used.
                var response = JsonConvert.DeserializeObject<ServerService.HttpReturnData<string>>(rr);

                // Success and failure both pass the server msg back in Item2 so the caller can
                // show it; Item1 tells them apart.
                if (response != null && response.code == 200)
                {
                    return new Tuple<bool, string>(true, response.msg);
                }
                else
                {
                    return new Tuple<bool, string>(false, response.msg);
                }
            }
            catch (Exception e)
            {
                // Exceptions are turned into a user-facing message by ExceptionHandler instead of
                // being thrown to the caller.
                return new Tuple<bool, string>(false, ExceptionHandler.GetFriendlyMessage(e));
            }
        }

        /// <summary>
        /// 获取优惠券包详情
        /// </summary>
        /// <returns></returns>
        public CouponPackageDetail GetCouponPackageDetailList(long id)
        {
            // An empty detail object is the fallback, returned when the request throws or the code
            // is not 200.
            var couponPackageDetail = new CouponPackageDetail();
            try
            {
                // The package id goes in the query string; for example, id 42 appends ?id=42 to
                // couponPackage/query.
                var rr = HttpHelper.HttpGetRequest(new GetRequestParameter()
                {
                    IsAuthorization = true,
                    Url = "couponPackage/query",
                    ServiceAddress = Consts.ServerAddress,
                    AuthorizationPar = ShareData.Token,
                    ParameterValue = $"?id={id}",

                });
                var response = JsonConvert.DeserializeObject<
                    ServerService.HttpReturnData<CouponPackageDetail>>(rr);

                if (response != null && response.code == 200)
                {
                    couponPackageDetail = response.data;
                }
            }
            catch (Exception e)
            {
                _logger.Error($"查询优惠券包详情异常：{e}");
            }
            return couponPackageDetail;
        }

        public List<PosCouponPackageOrder> GetCouponPackageDal_FlowsByShiftId(long shiftId)
        {
            // Appends to the builder from SqlConditions.GetStoreStringBuilder a filter for this
            // shift that keeps only rows with valid=1 and tradeStatus=1. Orders that
            // BuildCouponPackageOrders left with both at 0 are therefore not returned.
            var sqlStr = SqlConditions.GetStoreStringBuilder()
                .AppendLine(string.Format("and shiftId='{0}' and valid=1 and tradeStatus=1", shiftId)).ToString();

            return _couponPackageDal.GetListByWhere(sqlStr);
        }

        #region 
        /// <summary>
        /// Builds the server purchase request: every selected package becomes one line with
        /// quantity fixed at 1, and the payment fields, member id, POS number and worker id are
        /// copied in. Duplicates in selectCouponPackages produce duplicate lines.
        /// </summary>
        public static BuyCouponPackageReq EnvelopedRequestData(PosPayMode payMethod, List<CouponPackageModel> selectCouponPackages, QueryMemberModel _memberInfo, string totalOrderNo)
        {
            var couponPackageOrderRequests = new List<CouponPackageOrderRequestsItem>();
            foreach (var couponPackage in selectCouponPackages)
            {
                couponPackageOrderRequests.Add(new CouponPackageOrderRequestsItem()
                {
                    couponPackageId = couponPackage.id,
                    quantity = 1
                });
            }
            //封装参数请求服务器
            return new BuyCouponPackageReq()
            {
                memberId = _memberInfo.id,
                orderNo = totalOrderNo,
                pmId = payMethod.ID,
                pmName = payMethod.Pmname,
                pmSign = payMethod.Pmsign,
                posNo = ShareData.posNo,
                workerId = ShareData.UserId,
                couponPackageOrderRequests = couponPackageOrderRequests
            };
        }
        /// <summary>
        /// 封装本地数据进行存储
        /// </summary>
        public static List<PosCouponPackageOrder> EnvelopedAndSaveData(List<CouponPackageModel> couponPackages, PosPayMode payMethod, QueryMemberModel _memberInfo, long shiftId, string totalOrderNo)
        {
            // Rows are built first and then inserted in list order, and the same list is returned
            // so the caller holds the saved ids and order numbers.
            var couponPackageOrders = BuildCouponPackageOrders(couponPackages, payMethod, _memberInfo, shiftId, totalOrderNo);


            SaveCouponPackageOrder(couponPackageOrders);

            return couponPackageOrders;

        }
        /// <summary>
        /// Creates one row per package, each with a fresh id and its own generated order number,
        /// while all rows of one sale share totalOrderNo. For example, two packages give two order
        /// numbers but one totalOrderNo. Unlike the server request, quantity comes from the
        /// package's own quantity.
        /// </summary>
        private static List<PosCouponPackageOrder> BuildCouponPackageOrders(List<CouponPackageModel> couponPackages, PosPayMode payMethod, QueryMemberModel _memberInfo, long shiftId, string totalOrderNo)
        {
            var rr = new List<PosCouponPackageOrder>();
            foreach (CouponPackageModel couponPackage in couponPackages)
            {
                // Rows start with tradeStatus and valid at 0, and memberName falls back to an
                // empty string when mname is null; only the branch below sets both flags to 1.
                PosCouponPackageOrder posCouponPackageOrder = new PosCouponPackageOrder()
                {
                    id = IdWorker.Instance.nextId(),
                    tenantId = ShareData.TenantId,
                    storeId = ShareData.StoreId,
                    orderNo = OrderNoService.GenerateOrderNo(TradeOrderType.COUPON_PACKAGE_ORDER),
                    workerId = ShareData.UserId,
                    workerName = ShareData.UserName,

                    memberId = _memberInfo.id,
                    memberCardNo = _memberInfo.cardNo,
                    shiftId = shiftId,
                    memberName = _memberInfo.mname ?? "",
                    memberMobile = _memberInfo.mobile,
                    memberNo = _memberInfo.memberNo,

                    posNo = ShareData.posNo,
                    pmId = payMethod.ID.ToLong(),
                    pmSign = payMethod.Pmsign,
                    pmName = payMethod.Pmname,
                    tradeStatus = 0,
                    valid = 0,
                    createUser = ShareData.UserId.ToStringEx(),
                    createDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),

                    amount = couponPackage.salePrice,
                    couponPackageId = couponPackage.id,
                    couponpackageName = couponPackage.couponsPackageName,
                    quantity = couponPackage.quantity,
                    totalOrderNo = totalOrderNo,
                    orderTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")
                };
                if (payMethod.Pmsign == "02")//如果是储值卡，则支付成功，不需要在本地调用确认消费接口，保存状态为1
                {
                    posCouponPackageOrder.valid = 1;
                    posCouponPackageOrder.tradeStatus = 1;
                }


                rr.Add(posCouponPackageOrder);
            }
            return rr;
        }
        /// <summary>
        /// Used only by the instance query GetCouponPackageDal_FlowsByShiftId; the static save path
        /// cannot reach an instance field, so it creates its own DAL.
        /// </summary>
        private readonly EntityBaseDAL<PosCouponPackageOrder> _couponPackageDal = new EntityBaseDAL<PosCouponPackageOrder>();
      

        private static void SaveCouponPackageOrder(List<PosCouponPackageOrder> orders)
        {
            // Each order is written with a separate Insert call on a new DAL; an empty list
            // inserts nothing.
            orders.ForEach(order =>
            {
                EntityBaseDAL<PosCouponPackageOrder> tom = new EntityBaseDAL<PosCouponPackageOrder>();
                tom.Insert(order);
            });
        }


        #endregion
    }
}
