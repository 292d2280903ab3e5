/*
 * Manages cashier shifts in the local database: opening or reusing a shift per store and user,
 * closing it with payment and product summaries, and tracking its upload state. A shift is open
 * while Status is 0, and ChangeShift sets it to 1. GetShiftLogsForUpload then picks up closed
 * shifts whose Uploadstatus is still 0, until SetShiftUploaded marks them 1. ChangeShift reads the
 * shift's orders once and feeds them to both builders before SaveShift writes the log and the
 * summary rows together. The update helpers change the passed object itself before writing it.
 */
using NLog;
using MiveDor.Cashier.Common.Extens;
using MiveDor.Cashier.Common.Share;
using MiveDor.Cashier.Data.DAL;
using MiveDor.Cashier.Data.Provider;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Infrastructure.Interop.SysHosting;
using MiveDor.Cashier.Infrastructure.Model;
using MiveDor.Cashier.Infrastructure.Model.Sync;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Service.Common;
using MiveDor.Cashier.Service.Common.Context;
using MiveDor.Cashier.Service.SaleOrder;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MiveDor.Cashier.Service.Shift
{
    public class ShiftService
    {
        private readonly EntityBaseDAL<PosShiftLog> _shiftLogDAL = new EntityBaseDAL<PosShiftLog>();
        private readonly EntityBaseDAL<ShiftItem> _shiftItemDal = new EntityBaseDAL<ShiftItem>();
        private readonly EntityBaseDAL<ShiftProductItem> _shiftProductItemDal = new EntityBaseDAL<ShiftProductItem>();
        private readonly SaleOrderService _saleOrderService = new SaleOrderService();

        private static readonly Logger s_logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Updates the existing shift row rather than inserting it, so the shift must already be
        /// stored; the payment and product summary rows are then inserted, all inside
        /// DbHelper.ExecuteTransaction.
        /// </summary>
        public void SaveShift(PosShiftLog shiftLog,
            List<ShiftItem> shiftItems,
            List<ShiftProductItem> shiftProductItemList)
        {
            DbHelper.ExecuteTransaction(() =>
            {
                shiftLog.SetEntityCommonProperties();
                _shiftLogDAL.UpdateById(shiftLog);
                shiftItems.ForEach(item =>
                {
                    item.SetEntityCommonProperties();
                    // Each child row is linked to the shift by its ID; this method removes no
                    // earlier rows for the shift, so a second call adds another set.
                    item.ShiftId = shiftLog.ID.ToLong();
                    _shiftItemDal.Insert(item);
                });
                shiftProductItemList.ForEach(item =>
                {
                    item.SetEntityCommonProperties();
                    item.ShiftId = shiftLog.ID.ToLong();
                    _shiftProductItemDal.Insert(item);
                });
            });
        }

        /// <summary>
        /// 交班：汇总班次内已支付订单的收款与商品销售，记下首末笔时间和交班金额，关闭班次并保存
        /// </summary>
        /// <returns>班次内已支付的订单（含退货单）</returns>
        public List<PosOrder> ChangeShift(PosShiftLog shiftLog)
        {
            var orders = _saleOrderService.GetOrdersByShiftId(shiftLog.ID);
            var shiftItems = BuildShiftItems(orders);
            var now = DateTime.Now.ToDateTimeString();
            shiftLog.Status = 1;
            shiftLog.Shifttime = now;
            // Saledate values are compared as strings, so min and max follow text order; with no
            // orders DefaultIfEmpty yields an empty string where Min and Max would otherwise
            // return null.
            shiftLog.Firstdealtime = orders.Select(o => o.Saledate).DefaultIfEmpty("").Min();
            shiftLog.Enddealtime = orders.Select(o => o.Saledate).DefaultIfEmpty("").Max();
            // Net takings: receipts count positive and refunds negative, e.g. an Income cash row
            // of 100 and an Expense cash row of 30 give 70.
            shiftLog.ShiftAmount = shiftItems.Sum(o => o.PayDirection * o.Amount);
            SaveShift(shiftLog, shiftItems, BuildShiftProductItems(orders));
            s_logger.Info("班次[" + shiftLog.No + "]交班：交班金额=" + shiftLog.ShiftAmount);
            return orders;
        }

        /// <summary>
        /// 订单的收款按业务和支付方式汇总：销售收款为营业额(Income)，退货单的退款为退款单(Expense)；
        /// 笔数为订单数，金额为收/退的金额
        /// </summary>
        public List<ShiftItem> BuildShiftItems(List<PosOrder> orders)
        {
            // Payments of Return orders count as refunds; payments of every other order type count
            // as sales.
            var refundOrderIds = orders.Where(o => o.OrderType == SaleOrderType.Return).Select(o => o.Id).ToList();
            // Only Paid payments count. Grouping by the refund flag plus the payment method fields
            // gives one row per method and direction; Quantity counts distinct orders and Amount
            // is the absolute sum. Example: sale order A paying 50 cash and B paying 20 and 10
            // cash give one Income row with Quantity 2 and Amount 80; a return order paying -30
            // cash gives an Expense row with Quantity 1 and Amount 30.
            return _saleOrderService.GetOrderPaysByOrderIds(orders.Select(o => o.Id))
                .Where(o => o.Status == (int)PayStatus.Paid)
                .GroupBy(o => new { IsRefund = refundOrderIds.Contains(o.OrderID), o.No, o.Name, o.PaymentTypeCode, o.PaymentType })
                .Select(g => new ShiftItem
                {
                    BusinessType = g.Key.IsRefund ? "Expense" : "Income",
                    PayDirection = g.Key.IsRefund ? -1 : 1,
                    PaymentMethodNo = g.Key.No,
                    PaymentMethodName = g.Key.Name,
                    PaymentTypeCode = g.Key.PaymentTypeCode,
                    PaymentType = g.Key.PaymentType,
                    Quantity = g.Select(o => o.OrderID).Distinct().Count(),
                    Amount = Math.Abs(g.Sum(o => o.Amount))
                })
                .ToList();
        }

        /// <summary>
        /// 订单的商品按规格汇总销售数量和金额，退货单的数量和金额冲减
        /// </summary>
        public List<ShiftProductItem> BuildShiftProductItems(List<PosOrder> orders)
        {
            // Loads each order's items with a separate call and tags them -1 for return orders and
            // 1 otherwise; Math.Abs makes the result the same whether a return item is stored
            // negative or positive. Items group by SpecID and take name and price from the first
            // item met, e.g. 3 units sold and 1 returned of one spec give Quantity 2.
            return orders.SelectMany(o => _saleOrderService.GetPosOrderItemsByOrderId(o.Id)
                    .Select(item => new { Item = item, Sign = o.OrderType == SaleOrderType.Return ? -1 : 1 }))
                .GroupBy(o => o.Item.SpecID)
                .Select(g => new ShiftProductItem
                {
                    SpecId = g.Key,
                    ProductName = g.First().Item.Productname,
                    Price = g.First().Item.Price,
                    Quantity = g.Sum(o => o.Sign * Math.Abs(o.Item.Quantity)),
                    Amount = g.Sum(o => o.Sign * Math.Abs(o.Item.Receivableamount))
                })
                .ToList();
        }

        /// <summary>
        /// Returns the open shift of the login's store and user, or creates, inserts and returns a
        /// new one; isNewShift reports which happened.
        /// </summary>
        public PosShiftLog GetOrAddShift(LoginResultModel loginInfo,
            PosWorker worker,
            LocalInfo localInfo,
            out bool isNewShift)
        {
            // The lookup matches the workerId column against loginInfo.userId while a new shift
            // stores worker.ID, so a created shift is found again only when those two ids agree.
            var shiftLog = GetCurrentShiftLogByUser(loginInfo.storeId.ToLong(), loginInfo.userId.ToLong());
            if (shiftLog == null)
            {
                isNewShift = true;
                var now = DateTime.Now.ToDateTimeString();
                // A new shift starts open (Status 0), not uploaded and with no attempts; a null
                // localInfo leaves the device fields empty.
                shiftLog = new PosShiftLog
                {
                    ID = IdWorker.Instance.nextId(),
                    Name = "默认班次",
                    No = OrderNoService.GenerateShiftNo(),
                    createDate = now,
                    createuser = loginInfo.userName,
                    Workerno = worker.Uno,
                    WorkerID = worker.ID,
                    Workername = worker.Uname,
                    StoreID = loginInfo.storeId,
                    Storeno = loginInfo.storeCode,
                    Starttime = now,
                    Posno = loginInfo.posNo,
                    TenantID = loginInfo.tenantId,
                    Uploadstatus = 0,
                    Trycount = 0,
                    Status = 0,
                    DeviceId = localInfo?.DeviceId ?? "",
                    DeviceName = localInfo?.ComputerName ?? "",
                    Ip = localInfo?.Ip ?? ""
                };
                _shiftLogDAL.Insert(shiftLog);
                s_logger.Info("用户[" + loginInfo.userName + "]生成新的班次：班次号=" + shiftLog.No);
            }
            else
            {
                isNewShift = false;
                s_logger.Info("用户[" + loginInfo.userName + "]使用已存在的班次：班次号=" + shiftLog.No);
            }
            return shiftLog;
        }

        /// <summary>
        /// Sets the imprest on the passed shift object itself and writes the whole row back.
        /// </summary>
        public void UpdateImprest(PosShiftLog shift, decimal imprest)
        {
            var logForEdit = shift;
            logForEdit.Imprest = imprest;
            _shiftLogDAL.UpdateById(logForEdit);
        }

        public void SetShiftUploaded(PosShiftLog shift)
        {
            var logForEdit = shift;
            logForEdit.Uploadstatus = 1;
            logForEdit.Uploadtime = DateTime.Now.ToDateTimeString();
            // Each call adds one attempt, so the successful upload is counted too.
            logForEdit.Trycount = shift.Trycount + 1;
            _shiftLogDAL.UpdateById(logForEdit);
        }

        public void IncreaseTryCount(PosShiftLog shift)
        {
            var logForEdit = shift;
            logForEdit.Trycount = shift.Trycount + 1;
            _shiftLogDAL.UpdateById(logForEdit);
        }

        /// <summary>
        /// 不区分tenant
        /// </summary>
        public PosShiftLog GetCurrentShiftLogByUser(long storeId, long userId)
        {
            const string sql = "select * from pos_shift_Log where storeId='{0}' and workerId='{1}' and status=0";
            string sqlForExecute = string.Format(sql, storeId, userId);
            return _shiftLogDAL.GetBySql(sqlForExecute);
        }

        public List<PosShiftLog> GetShiftLogsForUpload()
        {
            return _shiftLogDAL.GetListByWhere(" status=1 and uploadStatus=0");
        }

        public List<ShiftItem> GetShiftItemsByShiftId(long shiftId)
        {
            return _shiftItemDal.GetListByWhere($"shiftId={shiftId}");
        }

        public List<ShiftProductItem> GetShiftProductItems(long shiftId)
        {
            // Unlike GetShiftItemsByShiftId, this also filters on the current store from
            // ShareData.StoreId.
            return _shiftProductItemDal.GetListByWhere($"shiftId={shiftId} and storeId={ShareData.StoreId}");
        }
    }
}
