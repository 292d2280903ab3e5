/*
 * Uploads locally saved sales orders, shift logs and recharge records from the till to the server
 * on one background worker thread. Start launches the thread once and starts an hourly timer.
 * WakeUp, the timer and Start all set one AutoResetEvent, and each signal lets the worker run one
 * pass: sale orders, then shifts, then items from a RechargeUploadHandler. Each order is loaded
 * with its items, payments, item preferentials and item payments, rebuilt into an
 * UploadOrderModel, posted as JSON and marked uploadStatus=1 on success, so later passes skip it.
 * Two timestamps shared between the worker and callers let WakeUpAndWaitOneDone block until a pass
 * begun after its request has finished, or until 6 seconds pass.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using NLog;
using MiveDor.Cashier.Common.Extens;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Common.Share;
using MiveDor.Cashier.Data.DAL;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Helper;
using MiveDor.Cashier.Infrastructure.Invocation;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Product;
using MiveDor.Cashier.Model.SaleOrder.Sync;
using MiveDor.Cashier.Service.Http;
using MiveDor.Cashier.Service.PayService;
using MiveDor.Cashier.Service.SaleOrder.Upload;
using MiveDor.Cashier.Service.ServerApi;
using MiveDor.Cashier.Service.ServerService;
using MiveDor.Cashier.Service.Shift;
using ShareData = MiveDor.Cashier.Infrastructure.Global.ShareData;

namespace MiveDor.Cashier.Service.SaleOrder
{
    /// <summary>
    /// 零售订单上传具柄
    /// </summary>
    public class SaleOrderUploader : Infrastructure.DesignPatterns.Singleton<SaleOrderUploader>
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
        private static readonly EntityBaseDAL<OrderPreferential> _preferentialDal = new EntityBaseDAL<OrderPreferential>();
        /// <summary>
        /// Reads and updates pos_order rows with raw SQL: the pending list in GetOrdersForUpload
        /// and the uploaded flag in SetOrderUploaded.
        /// </summary>
        private readonly EntityBaseDAL<PosOrder> _orderDal = new EntityBaseDAL<PosOrder>();
        private readonly EntityBaseDAL<OrderItemPreferential> _itemPreferentialDal = new EntityBaseDAL<OrderItemPreferential>();
        /// <summary>
        /// Source and bookkeeping for shift logs: which logs to upload, their items, the uploaded
        /// flag and their try counts.
        /// </summary>
        private readonly ShiftService _shiftService = new ShiftService();
        private readonly OrderApi _orderApi = new OrderApi();
        private readonly SaleOrderService _saleOrderService = new SaleOrderService();

        /// <summary>
        /// 内部定时器，每1个小时自动启动一次
        /// </summary>
        private System.Timers.Timer? _timer;

        /// <summary>
        /// 工作线程
        /// </summary>
        private readonly Thread _uploadThread;

        /// <summary>
        /// “工作一次”允许使用的最大超时时长（毫秒）
        /// </summary>
        private const int MaxWaitOneDoneMs = 6000;

        /// <summary>
        /// 最大尝试次数
        /// </summary>
        private const int MaxTryCount = 999;

        /// <summary>
        ///  工作内容触发信号
        /// </summary>
        private readonly AutoResetEvent _workSignal = new AutoResetEvent(true);

        /// <summary>
        /// 最近数据上传时间
        /// </summary>
        private DateTime _lastUploadedTime;

        /// <summary>
        /// 最近一次上传开始的时间
        /// </summary>
        private DateTime _lastUploadStartedTime;

        /// <summary>
        /// 构造函数
        /// </summary>
        public SaleOrderUploader()
        {
            // The thread is only created here, not started; Start starts it the first time the app
            // is online. IsBackground lets the process exit while the thread is blocked in
            // WaitOne.
            _uploadThread = new Thread(Upload)
            {
                IsBackground = true
            };

            // The timer is built but not started, so no hourly pass happens until Start.
            InitializeTimer();
        }

        /// <summary>
        /// 实例化定时器
        /// </summary>
        private void InitializeTimer()
        {
            _timer = new System.Timers.Timer();
            // 1000 * 60 * 60 = 3,600,000 ms, one hour. System.Timers.Timer repeats by default, so
            // Elapsed fires every hour until Stop disposes it.
            _timer.Interval = 1000 * 60 * 60;
            _timer.Elapsed += timer_Elapsed;
        }

        /// <summary>
        /// 定时器事件（每1个小时自动执行一次上传，用于清除未上传的自动数据）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {

            _logger.Info("定时上传任务触发，开始执行订单上传");
            try
            {
                // Elapsed runs on a thread-pool thread but only sets the signal, so the upload
                // itself still runs on the worker thread and never overlaps another pass; WakeUp
                // ignores the tick while offline.
                WakeUp();
            }
            catch (Exception ex)
            {
                ExceptionHandler.Handle(ex, "定时上传任务出错");
            }
        }

        /// <summary>
        /// 启动上传任务
        /// </summary>
        public void Start()
        {
            try
            {
                // In offline mode neither the thread nor the timer is started, so orders stay
                // pending until Start is called again while online.
                if (!GlobalData.Instance.IsOnline)
                {
                    if (_logger.IsDebugEnabled)
                    {
                        _logger.Debug("当前为离线登录模式，无法上传订单，不需启动订单上传任务");
                    }
                    return;
                }
                // A Thread can be started only once, so later Start calls (a new login, the network
                // back) skip this, restart the timer and wake the thread for the orders kept meanwhile.
                if ((_uploadThread.ThreadState & ThreadState.Unstarted) == ThreadState.Unstarted)
                {
                    _uploadThread.Start();
                    _logger.Info("订单上传任务已启动");
                }
                // Stop disposes the timer and sets the field to null, so a Start after Stop builds
                // a fresh one here.
                if (_timer == null)
                {
                    InitializeTimer();
                }
                _timer!.Start();
                // Wakes the worker at once instead of waiting for the first hourly tick.
                WakeUp();
            }
            catch (Exception ex)
            {
                ExceptionHandler.Handle(ex, "启动订单上传任务出错");
            }
        }

        /// <summary>
        /// 退出上传任务
        /// </summary>
        public void Stop()
        {
            try
            {
                // Reset only clears a signal not yet consumed. A pass already running still
                // finishes, and the worker thread is not ended: it blocks in WaitOne again, so a
                // later Start or WakeUp resumes it.
                _workSignal?.Reset();
                _logger.Info("订单上传任务已停止");
            }
            catch (Exception ex)
            {
                ExceptionHandler.Handle(ex, "退出订单上传任务出错");
            }
            if (_timer is not null)
            {
                _timer.Stop();
                _timer.Dispose();
            }
            _timer = null;
        }

        /// <summary>
        /// 立刻通知订单上传任务执行
        /// </summary>
        public void WakeUp()
        {
            if (!GlobalData.Instance.IsOnline)
            {
                if (_logger.IsDebugEnabled)
                {
                    _logger.Debug("当前为离线登录模式，无法上传订单，忽略上传请求");
                }
                return;
            }
            // An AutoResetEvent holds at most one pending signal, so several calls during one pass
            // collapse into a single extra pass, and each signal releases only the one worker
            // thread.
            _workSignal.Set();
        }

        /// <summary>
        /// 等待数据上传完毕（重要数据保存后，可以调用此方法等等数据上传完成后退出）
        /// </summary>
        public void WakeUpAndWaitOneDone()
        {
            // Offline no pass will run, so there is nothing to wait for and it returns at once.
            if (!GlobalData.Instance.IsOnline)
            {
                return;
            }
            // Taken before WakeUp, so only a pass that starts after this request (and has ended)
            // can end the wait; a pass already under way may have missed what was just saved.
            var requestTime = DateTime.Now;
            WakeUp();

            // The wait runs in 50 ms steps and always sleeps at least once. MaxWaitOneDoneMs of
            // 6000 caps it at 120 steps, after which it returns whether or not the upload
            // finished, with no result to tell the caller which.
            int waitedMs = 0;
            // 判断数据上传完毕
            do
            {
                // 睡眠50ms
                Thread.Sleep(50);
                // It keeps waiting while no pass has started since requestTime, or while the
                // latest pass has not yet set _lastUploadedTime. Example: request at 10:00:00.000,
                // worker starts at 10:00:00.020 and finishes at 10:00:01.300; from then both tests
                // are false and the loop ends within 50 ms.
                waitedMs += 50;

                if (_logger.IsDebugEnabled)
                {
                    _logger.Debug("正在等待数据上传完成");
                }
            } while (waitedMs < MaxWaitOneDoneMs && (_lastUploadStartedTime < requestTime || _lastUploadedTime < _lastUploadStartedTime));//等待数据一次完成

            if (_logger.IsDebugEnabled)
            {
                _logger.Debug("数据已上传，等待完毕");
            }
        }

        /// <summary>
        /// 上传订单（线程的执行方法）
        /// </summary>
        private void Upload()
        {
            // The loop never exits; as a background thread it lives until the process ends.
            while (true)
            {
                try
                {
                    _logger.Debug("等待上传指令");
                    // _workSignal is created signalled, so the first WaitOne after the thread
                    // starts returns at once and runs one pass even without WakeUp; after that
                    // each wait consumes one signal.
                    _workSignal.WaitOne();//等待指令
                    // Set before the work so WakeUpAndWaitOneDone can tell whether this pass began
                    // after its request.
                    _lastUploadStartedTime = DateTime.Now;
                    _logger.Debug("收到上传指令，开始执行上传");

                    // Each step suppresses its own exceptions, so a failure in sale orders still
                    // lets shifts and recharge records upload in the same pass.
                    InvocationHelper.ExecuteSuppressing(UploadSaleOrders, "上传零售订单出错");
                    InvocationHelper.ExecuteSuppressing(UploadShifts, "上传交班出错");
                    UploadLoopWrapper(new RechargeUploadHandler());
                }
                catch (Exception ex)
                {
                    ExceptionHandler.Handle(ex, "数据上传失败");
                }
                finally
                {
                    // Set in finally so that even a failed pass counts as finished and releases
                    // WakeUpAndWaitOneDone; it is never earlier than this pass's
                    // _lastUploadStartedTime.
                    _lastUploadedTime = DateTime.Now;
                }
            }
        }

        /// <summary>
        /// 上传交班企录
        /// </summary>
        private void UploadShifts()
        {
            // Each shift log the service returns is tried once per pass. A false result or an
            // exception both call IncreaseTryCount instead of marking it uploaded, so one bad log
            // does not stop the rest.
            foreach (var shiftLog in _shiftService.GetShiftLogsForUpload())
            {
                try
                {
                    // The shift's items are fetched by this numeric id and sent together with the
                    // log.
                    long shiftId = shiftLog.ID!.ToLong(0);
                    var shiftItems = _shiftService.GetShiftItemsByShiftId(shiftId);
                    if (_orderApi.UploadShiftLog(shiftLog, shiftItems))
                    {
                        _shiftService.SetShiftUploaded(shiftLog);
                        _logger.Info($"交班记录{shiftLog.No}上传成功");
                    }
                    else
                    {
                        _shiftService.IncreaseTryCount(shiftLog);
                        _logger.Info($"交班记录{shiftLog.No}上传失败");
                    }
                }
                catch (Exception ex)
                {
                    _logger.Error(ex, $"交班记录{shiftLog.No}上传失败");
                    _shiftService.IncreaseTryCount(shiftLog);
                }
            }
        }

        #region UploadSaleOrders
        /// <summary>
        /// 上传零售订单
        /// </summary>
        private void UploadSaleOrders()
        {
            // Pending orders are read fresh each pass, so an order that failed stays at
            // uploadStatus 0 and is tried again on the next pass, with no limit on passes.
            var orders = GetOrdersForUpload();
            if (orders.IsNullOrEmpty())
                return;

            for (int i = 0; i < orders.Count; i++)
            {
                var order = orders[i];

                try
                {
                    long orderId = order.Id;
                    //明细记录
                    var orderItems = _saleOrderService.GetPosOrderItemsByOrderId(orderId);
                    // 一般不会此跳过，正常情况不会存在订单有订单但无明细的情况（就算一单退完了明细也是存在，只是数是0）
                    if (orderItems.Count == 0)
                    {
                        _logger.Warn($"订单上传任务，订单{order.Orderno}数据异常，缺少商品信息");
                        // The order is skipped without being marked, so it is read and logged
                        // again on every pass.
                        continue;
                    }

                    // Payments, item preferentials and item payments are loaded once per order and
                    // reused for both attempts below.
                    var orderPays = _saleOrderService.GetOrderPaysByOrderId(orderId);

                    // 订单行商品级优惠
                    var orderItemPreferentials = _itemPreferentialDal.GetListByCondition(new
                    {
                        OrderId = orderId
                    });

                    // 订单行支付 (会员卡抵扣等)
                    var orderItemPays = _saleOrderService.GetOrderItemPaysByOrderId(orderId);

                    // 至多进行2次上传
                    bool isUploadSuccess = false;
                    int tryCount = 0;
                    // tryCount values 0 and 1 give two attempts in this pass. Example: the first
                    // call returns false, tryCount becomes 1 and the second call runs; if that
                    // also fails tryCount becomes 2, the loop ends and the order stays pending. An
                    // exception from BuildAndUpload leaves the loop at once for the catch below,
                    // with no second attempt.
                    while (!isUploadSuccess && tryCount <= 1)
                    {
                        // The model is rebuilt on each attempt, so the N7 rewrites UploadOrder
                        // makes on it start from the loaded rows each time.
                        isUploadSuccess = BuildAndUpload(order, orderItems, orderPays, orderItemPreferentials, orderItemPays);
                        if (isUploadSuccess)
                        {
                            // If this update throws after the server accepted the order, the catch
                            // logs it and the row keeps uploadStatus 0, so the order is picked
                            // again on the next pass.
                            SetOrderUploaded(order);
                            if (tryCount > 0)
                            {
                                _logger.Info($"订单上传任务，订单{order.Orderno}，重试成功");
                            }
                        }
                        else
                        {
                            tryCount++;
                            _logger.Warn($"订单上传任务，订单{order.Orderno}上传失败，正在进行第 {tryCount} 次重试");
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    // Catching per order lets the remaining orders in the list still upload.
                    _logger.Error(ex, $"订单{order.Orderno}上传失败");
                }
            }
        }

        /// <summary>
        /// 设置为上传成功
        /// </summary>
        /// <param name="posOrder"></param>
        private void SetOrderUploaded(PosOrder posOrder)
        {
            // Setting uploadStatus to 1 takes the order out of GetOrdersForUpload's uploadStatus=0
            // filter.
            var sql = $"UPDATE pos_order SET uploadStatus=1 WHERE id='{posOrder.Id}';";
            _orderDal.ExecuteNonQuery(sql);
        }

        /// <summary>
        /// 获取待上传的订单
        /// </summary>
        /// <returns></returns>
        private List<PosOrder> GetOrdersForUpload()
        {
            // Only orders of the current store, ShareData.StoreId, are chosen; the other
            // conditions are explained inline.
            var sql = $"select * from pos_order " +
                $"where uploadStatus=0 " +
                $"and verificationStatus in(0,2) " + // 0 正常订单 2 未核销订单 1 已核销订单
                $"and paymentStatus=1 " + // 已付款 (0 未付款 1 已付款 -1 下单中)
                $"and storeId='{ShareData.StoreId}' " +
                $"and businessType<>1 ";  //不等于ToaAiPay 充值订单
            return _orderDal.GetList(sql);
        }

        /// <summary>
        /// 组装上传条件
        /// </summary>
        /// <param name="posOrder"></param>
        /// <returns></returns>
        private bool BuildAndUpload(PosOrder posOrder, List<PosOrderItem> orderItems, List<PosOrderPay> orderPays, List<OrderItemPreferential> orderItemPreferentials, List<OrderItemPay> orderItemPays)
        {
            // BuildUploadOrder only maps data; all network work and the success check happen in
            // UploadOrder, whose bool is the result.
            var uploadOrderModel = BuildUploadOrder(posOrder, orderItems, orderPays, orderItemPreferentials, orderItemPays);
            return UploadOrder(uploadOrderModel);
        }

        /// <summary>
        /// 上传单个订单
        /// </summary>
        /// <param name="uploadOrderModel"></param>
        /// <returns></returns>
        private static bool UploadOrder(UploadOrderModel uploadOrderModel)
        {
            #region 替换数字货币付款方式代号
            // The model is edited in place before serialization: flows with pmSign N7 are sent as
            // 01 with a fixed name and no payTypeConvert, and item payments with payMethodSign N7
            // are sent as 01. The local database rows are not touched.
            foreach (var orderFlows in uploadOrderModel.orderFlows)
            {
                if (orderFlows.pmSign == "N7")
                {
                    orderFlows.pmSign = "01";
                    orderFlows.pmName = "扫码支付";
                    orderFlows.payTypeConvert = null;
                }
            }

            foreach (var itemPay in uploadOrderModel.orderDetailPays)
            {
                if (itemPay.payMethodSign == "N7")
                {
                    itemPay.payMethodSign = "01";
                }
            }
            #endregion

            // The request carries the login token, and its JSON body is the whole model.
            var param = new PostRequestParameter
            {
                AuthorizationPar = ShareData.Token,
                IsAuthorization = true,
                ServiceAddress = Consts.ServerAddress,
                ReqAddress = "order/upload",
                ReqEntity = Newtonsoft.Json.JsonConvert.SerializeObject(uploadOrderModel)
            };

            // An exception from the post, or from deserializing a response that is not valid JSON,
            // leaves this method and is caught per order in UploadSaleOrders.
            var response = HttpHelper.HttpWebApiPost(param, true, false);
            var returnData = Newtonsoft.Json.JsonConvert.DeserializeObject<HttpReturnData<string>>(response);

            if (_logger.IsDebugEnabled)
            {
                _logger.Debug($"上传订单详情：{param.ReqEntity}");
            }

            // Success needs a parsed body whose code is 200. A null body or any other code returns
            // false, which makes UploadSaleOrders try once more.
            if (returnData != null && returnData.code == 200)
            {
                _logger.Info($"订单{uploadOrderModel.orderNo}上传成功");
                return true;
            }
            else
            {
                // The server's msg field is read from the raw response only for the log.
                var errorMessage = CommonMethods.GetJsonDataValue<string>(response, "msg");
                _logger.Error($"订单{uploadOrderModel.orderNo}上传失败：{errorMessage}");
                return false;
            }
        }

        /// <summary>
        /// 将本地零售订单转换为上传所需的格式
        /// </summary>
        /// <param name="order"></param>
        /// <param name="orderItems"></param>
        /// <param name="orderPays"></param>
        /// <returns></returns>
        private static UploadOrderModel BuildUploadOrder(PosOrder order, List<PosOrderItem> orderItems, List<PosOrderPay> orderPays, List<OrderItemPreferential> orderItemPreferentials, List<OrderItemPay> orderItemPays)
        {
            // Only items with ParentID 0 become details, so child rows are left out of
            // orderDetails; item payments below are still mapped for every row.
            var orderDetails = new List<OrderDetails>();
            foreach (var item in orderItems)
            {
                // Preferentials are matched to the item by OrderItemId; an item with none gets an
                // empty list.
                var curItemPreferentials = orderItemPreferentials.FindAll(o => o.OrderItemId == item.Id);

                if (item.ParentID == 0)//虚拟主商品的明细
                {
                    var orderDetail = ConvertToUploadOrderDetail(item, curItemPreferentials);
                    orderDetails.Add(orderDetail);
                }
            }

            List<OrderFlows> orderFlows = new();
            // Each payment row becomes its own flow, so two rows with the same No give two flows.
            foreach (var item in orderPays)
            {
                var orderFlow = orderFlows.FirstOrDefault(o => o.pmSign == item.No);
                orderFlow = ConvertToUploadOrderPay(order, item);
                orderFlows.Add(orderFlow);
            }

            // One upload row per item payment. If its item or payment row is not in the loaded
            // lists, supplier and method ids fall back to 0, and sign and name fall back to empty
            // strings.
            var uploadOrderItemPays = orderItemPays.Select(itemPay =>
            {
                var orderItem = orderItems.Find(o => o.Id == itemPay.OrderItemId);
                var orderPay = orderPays.Find(o => o.Id == itemPay.OrderPayId);

                return new UploadOrderItemPay()
                {
                    id = itemPay.Id,
                    orderId = itemPay.OrderId,
                    orderDetailId = itemPay.OrderItemId,
                    orderFlowId = itemPay.OrderPayId,
                    productId = itemPay.ProductId,
                    specId = itemPay.SpecId,
                    sharedAmount = itemPay.SharedAmount,
                    sharedPoint = itemPay.SharedPoint,
                    sharedPercent = itemPay.SharedPercent,
                    supplierId = orderItem?.SupplierID ?? 0,
                    payMethodId = orderPay?.PaymentMethodId ?? 0,
                    payMethodSign = orderPay?.PayNo ?? "",
                    payMethodName = orderPay?.Name ?? ""
                };
            }).ToList();

            return ConvertToUploadOrderModel(order, orderDetails, orderFlows, uploadOrderItemPays);
        }

        /// <summary>
        /// 将本地支付（收款）流水转换为上传所需的格式
        /// </summary>
        /// <param name="posOrder"></param>
        /// <param name="item"></param>
        /// <returns></returns>
        private static OrderFlows ConvertToUploadOrderPay(PosOrder posOrder, PosOrderPay item)
        {
            // pmId is the numeric form of the payment code No: N7 maps to 1, and any other code is
            // parsed, so "03" gives 3. A code long.Parse cannot read throws, which fails the whole
            // order for this pass.
            long pmId = 0;
            if (item.No == "N7")
            {
                pmId = 1;
            }
            else
            {
                pmId = long.Parse(item.No);
            }

            var orderFlows = new OrderFlows
            {
                amount = item.Amount,
                createDate = item.Createdate,
                createUser = item.Createuser,
                id = item.Id,
                masterId = item.OrderID,
                memo = item.Memo,
                modifyDate = item.Modifydate,
                modifyUser = item.Modifyuser,
                pmId = pmId,
                pmName = item.Name,
                pmSign = item.No,
                tenantId = item.TenantId.ToString(),
                pointPaid = (int)item.CardChangePoint,
                showNumber = 0,
                storeId = posOrder.StoreID,
                storeName = posOrder.Storename,
                orderPayNo = item.OutTradeNo,
                channelPayNo = item.ChannelPayNo,
                channelOrderNo = item.ChannelOrderNo,
                terminalTime = item.TerminalTime,
                terminalTrace = item.TerminalTrace,
                changeAmount = item.ChangeAmount,
                walletAmount = item.WalletAmount,
                faceAmount = item.FaceAmount,
                memberId = item.MemberId,
                cardNo = item.CardNo,
                masterCouponId = item.MasterCouponId,
                couponNo = item.CouponNo,
                giftCardId = item.GiftCardId,
                giftCardNo = item.GiftCardNo,
                payStatus = "1"
            };

            // Only for mobile payments, as PayHelper judges them by PaymentMethod, does the flow
            // also get the payment type code and a payDate, taken from the order's sale date
            // rather than from this payment.
            if (PayHelper.IsMobilePay(item.PaymentMethod))
            {
                orderFlows.payTypeConvert = item.PaymentTypeCode;
                orderFlows.payDate = posOrder.Saledate.ToDateTime().ToDateTimeString();
            }
            return orderFlows;
        }

        /// <summary>
        /// 将本地订单明细转换为上传所需的格式
        /// </summary>
        /// <returns></returns>
        private static OrderDetails ConvertToUploadOrderDetail(PosOrderItem item, List<OrderItemPreferential> itemPreferentials)
        {
            // Both ids stay 0 unless the item has a promotion mode. Then promotionOrderId comes
            // from the first preferential with any mode, and promotionDetailId from the first such
            // one scoped to a single product.
            long promotionOrderId = 0, promotionDetailId = 0;
            if (item.PromotionMode != Model.Enums.PromotionMode.None)
            {
                promotionOrderId = itemPreferentials.FirstOrDefault(o => o.PromotionMode != Model.Enums.PromotionMode.None)?.PromotionId ?? 0;
                promotionDetailId = itemPreferentials.FirstOrDefault(o => o.PromotionMode != Model.Enums.PromotionMode.None && o.Scope == Model.Enums.ProductScope.Single)?.PromotionItemId ?? 0;
            }

            // paidAmount and amount both take item.Amount, and plus items report TotalQuantity as
            // giftQuantity. With a manual price or a whole-order manual discount or price,
            // manualDiscountAmount is Discountamount and manualDiscountRate comes from PriceHelper
            // using Totalamount and Receivableamount; otherwise they are 0 and 100.
            var orderDetail = new OrderDetails
            {
                paidAmount = item.Amount,
                originalPrice = item.Saleprice,
                originalAmount = item.Totalamount,
                price = item.Price,
                amount = item.Amount,
                promotionInfo = item.Promotioninfo,
                bargainReason = "",
                receivableAmount = item.Receivableamount,
                barCode = item.Barcode,
                quantity = item.Quantity,
                brandId = item.BrandID,
                brandName = item.Brandname,
                categoryId = item.CategoryID,
                categoryName = item.Categoryname,
                createDate = item.Createdate,
                createUser = item.Createuser,
                discountAmount = item.Discountamount,
                giftAmount = item.Giftamount,
                giftQuantity = item.isPlus ? item.TotalQuantity : item.Giftquantity,
                giftReason = "",
                id = item.Id,
                masterId = item.OrderID,
                memo = item.Remark,
                modifyDate = item.Modifydate,
                modifyUser = item.Modifyuser,
                orgItemId = item.OrgitemID,
                parentId = item.ParentID,
                pointValue = item.Addpoint,
                productId = item.ProductID,
                productName = item.Productname,
                productType = item.Producttype,
                shortName = "",
                specId = item.SpecID,
                specName = item.Specname,
                subNo = item.Subno,
                supplierId = item.SupplierID,
                supplierName = item.Suppliername,
                tenantId = item.TenantID,
                unitId = item.UID,
                unitName = item.UnitName,
                managerType = item.Managertype.ToIntEx(),
                weightWay = item.Weightway,
                mallOrderItemId = item.MallOrderItemId,
                priceVolatile = item.PriceVolatile.ToInt(0),
                showNumber = 0,
                promotionMode = (int)item.PromotionMode,
                promotionOrderId = promotionOrderId,
                promotionDetailId = promotionDetailId,
                isPlus = item.isPlus.ToBoolInt(),
                plusSchemeId = item.plusSchemeId,
                firstPreferentialType = (int)item.FirstPreferentialType,
                promotion = item.IsPromotion,
                memberVipPrice = item.IsMemberPrice || item.IsPlusPrice,
                activity = item.IsActivity,
                activityId = item.ActivityId,
                activityProductId = item.ActivityProductId,
                activityType = item.ActivityType.ToIntEx(),
                manualDiscountAmount = item.IsManualPrice || item.ManualWholePreferentialType == Model.DbEntity.PreferentialType.ManualWholeDiscount || item.ManualWholePreferentialType == Model.DbEntity.PreferentialType.ManualWholePrice ? item.Discountamount : 0,
                manualDiscountRate = item.IsManualPrice || item.ManualWholePreferentialType == Model.DbEntity.PreferentialType.ManualWholeDiscount || item.ManualWholePreferentialType == Model.DbEntity.PreferentialType.ManualWholePrice ? PriceHelper.ComputeDiscountValuePercentage(item.Totalamount, item.Receivableamount) : new decimal(100),
                kitchenPrinting = item.kitchenPrinting ? 1 : 0

            };


            if (promotionDetailId != 0)
            {
                orderDetail.promotionDetailId = promotionDetailId;
            }

            return orderDetail;
        }

        /// <summary>
        /// 将本地订单转换为上传所需的格式
        /// </summary>
        /// <param name="posOrder"></param>
        /// <param name="orderDetails"></param>
        /// <param name="orderFlows"></param>
        /// <returns></returns>
        private static UploadOrderModel ConvertToUploadOrderModel(PosOrder posOrder, List<OrderDetails> orderDetails, List<OrderFlows> orderFlows, List<UploadOrderItemPay> uploadOrderItemPays)
        {
            long plusId = 0;
            // plusSchemeId is taken from the first top-level detail whose plusSchemeId is
            // positive: details with 0, 5 and 7 give 5, and none give 0.
            plusId = orderDetails.FirstOrDefault(o => o.plusSchemeId > 0) == null ? 0 : orderDetails.FirstOrDefault(o => o.plusSchemeId > 0)!.plusSchemeId;

            // storeId comes from ShareData.StoreId, while each flow uses posOrder.StoreID.
            // receiveType is Postway's number as text, so a value of 2 is sent as "2".
            var uploadOrderModel = new UploadOrderModel
            {
                id = posOrder.Id,
                isPlus = posOrder.Isplus.ToBoolInt(),
                orderDateStr = posOrder.Finishdate,
                orderDetails = orderDetails,
                orderFlows = orderFlows,
                orderNo = posOrder.Orderno,
                paymentStatus = (int)posOrder.Paymentstatus,
                posNo = posOrder.Posno,
                saleOrderType = (int)posOrder.OrderType,
                storeId = ShareData.StoreId,
                storeName = posOrder.Storename,
                warehouseId = posOrder.WarehouseID,
                workerName = posOrder.Salesname,
                workerNo = posOrder.Workerno,
                tenantId = posOrder.TenantID,
                receivedAmount = posOrder.Receivedamount,
                receivableAmount = posOrder.Receivableamount,
                paidAmount = posOrder.Paidamount,
                ipAddress = posOrder.Ipaddress,
                macAddress = posOrder.Macaddress,
                invoicedAmount = posOrder.Invoicedamount,
                discountAmount = posOrder.Discountamount,
                maLingAmount = posOrder.Malingamount,
                amount = posOrder.Amount,
                memberMobileNo = posOrder.Membermobileno,
                memberName = posOrder.Membername,
                memberNo = posOrder.Memberno,
                memberId = posOrder.MemberID,
                cardFaceNo = posOrder.Cardfaceno,
                point = posOrder.Addpoint,
                afterCardAmount = posOrder.Aftamount,
                aftPoint = posOrder.Aftpoint,
                refundCause = posOrder.Refundcause,
                receiveType = $"{(int)posOrder.Postway}",
                memo = posOrder.Remark,
                orderSource = (int)posOrder.Ordersource,
                mallOrderId = posOrder.MallOrderId,
                mallOrderNo = posOrder.MallOrderNo,
                deviceId = posOrder.DeviceId,
                deviceName = posOrder.Devicename,
                changeAmount = posOrder.Changeamount,
                salesCode = posOrder.SalesmanNo ?? "",
                salesName = posOrder.SalesmanName ?? "",
                shiftId = posOrder.ShiftID,
                shiftName = posOrder.Shiftname,
                shiftNo = posOrder.Shiftno,
                freightAmount = posOrder.Freightamount,
                prePoint = posOrder.Prepoint,
                orgTradeId = posOrder.OrgtradeID,
                orgTradeNo = posOrder.Orgtradeno,
                queueNumber = posOrder.QueueNumber,
                orderDetailPays = uploadOrderItemPays,
                plusRate = posOrder.PlusDiscount,
                plusDiscountAmount = posOrder.PlusDiscountAmount,
                plusSchemeId = plusId,
                salesmanId = posOrder.SalesmanId,
                orderPayNo = posOrder.OrderPayNo,
                channelPayNo = posOrder.ChannelPayNo,
                orderRefundNo = posOrder.OrderRefundNo,
                channelRefundNo = posOrder.ChannelRefundNo
            };

            return uploadOrderModel;
        }

        #endregion

        #region 通用上传过程

        /// <summary>
        /// 构建一个线性的上传过程
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="uploadHandler"></param>
        private void UploadLoop<T>(IUploadHandler<T> uploadHandler)
        {
            // Pages through pending items. id starts at 0, and after each batch it becomes the id
            // of the batch's last item, which is passed to the next GetPendings call. The loop
            // ends when IsNotNullAndEmpty is false for a returned list.
            long id = 0;
            List<T> items;
            while ((items = uploadHandler.GetPendings(id)).IsNotNullAndEmpty())
            {
                // ProcessOneUploadSafely handles each item's own failures, so this catch only sees
                // errors thrown from its catch block or from GetId. In that case id stays
                // unchanged and the next GetPendings call uses the same id.
                try
                {
                    foreach (var item in items)
                    {
                        ProcessOneUploadSafely(uploadHandler, item);
                    }//for

                    id = uploadHandler.GetId(items.Last());
                }
                catch (Exception ex)
                {
                    ExceptionHandler.Handle(ex, $"数据类型[{uploadHandler.GetType().Name}]上传流程出错");
                }
            }//while
        }

        /// <summary>
        /// 安全的上传过程
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="uploadHandler"></param>
        /// <param name="item"></param>
        public static void ProcessOneUploadSafely<T>(IUploadHandler<T> uploadHandler, T item)
        {
            string readableId = null!;
            try
            {
                readableId = uploadHandler.GetReadableId(item);
                // Upload runs before SetSuccess; if either throws, the item counts as failed, even
                // when the upload itself went through.
                uploadHandler.Upload(item);
                uploadHandler.SetSuccess(item);
                _logger.Info($"{readableId}上传成功");
            }
            catch (Exception ex)
            {
                ExceptionHandler.Handle(ex, $"{readableId}上传出错");

                // tryCount is the stored count plus this failure. Example: a stored 998 gives 999,
                // which reaches MaxTryCount and marks the item failed for manual handling; a
                // stored 5 gives 6, and only the error message is saved.
                int tryCount = uploadHandler.GetTryCount(item) + 1;
                string errorMessage = ex.GetFriendlyMessage();

                // 已达到最大值的，将直接设置为失败状态
                if (tryCount >= MaxTryCount)
                {
                    _logger.Warn($"{readableId}已达到最大尝试次数{MaxTryCount}，将设置为上传失败状态，需要手工处理");
                    uploadHandler.SetFailed(item, errorMessage);
                }
                else
                {
                    // The MaxTryCount check above comes first, so a WebException still marks an
                    // item failed once the stored count plus one reaches 999.
                    bool increaseTryCount = ex is not WebException; // 网络问题不增加一次尝试次数
                    uploadHandler.SetErrorMessageOnly(item, errorMessage, increaseTryCount);
                }
            }
        }

        private void UploadLoopWrapper<T>(IUploadHandler<T> uploadHandler)
        {
            // Exceptions from the whole loop, such as GetPendings throwing, are suppressed here,
            // so the pass ends without reaching the catch in Upload.
            InvocationHelper.ExecuteSuppressing(() => UploadLoop(uploadHandler), $"[{uploadHandler.GetType().Name}]上传循环出错");
        }
        #endregion
    }
}
