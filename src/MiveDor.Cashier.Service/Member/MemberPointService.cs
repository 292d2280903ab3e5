/*
 * Records point-exchange orders and reads them back for shift receipts, a paged search screen and
 * single-order lookups. CreateExchangeOrder writes an order and its items together, and payment
 * progress is then written onto the order row by SaveExchangeChannelTradeNo and
 * SetExchangePaySuccess. The shift totals, the search and the bundle lookup all read the same two
 * tables, pos_point_exchange_order and pos_point_exchange_order_item, either through the two DAL
 * fields or through DbHelper.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Text;
using Dapper;
using MiveDor.Cashier.Common.Extens;
using MiveDor.Cashier.Data.DAL;
using MiveDor.Cashier.Data.Provider;
using MiveDor.Cashier.Data.Sql;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Validation;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.Peripheral.Printing;
using MiveDor.Cashier.Service.Common.Db;

namespace MiveDor.Cashier.Service.Member
{
    public class MemberPointService
    {
        private readonly EntityBaseDAL<PointExchangeOrder> _exchangeDal = new EntityBaseDAL<PointExchangeOrder>();
        private readonly EntityBaseDAL<PointExchangeOrderItem> _exchangeItemDal = new EntityBaseDAL<PointExchangeOrderItem>();

        /// <summary>
        /// Formats the exchange cost text. With 100 points and amount 5 it gives the point count
        /// followed by the amount; with an amount of 0 or less it gives only the point count.
        /// </summary>
        public string BuildExchangeRequirement(int point, decimal amount)
        {
            return amount > 0 ? $"{point}积分+{amount}元" : $"{point}积分";
        }

        public PointExchangeOrder CreateExchangeOrder(PointExchangeOrder order, List<PointExchangeOrderItem> exchangeOrderItems)
        {
            // Both inserts run inside DbHelper.ExecuteTransaction, and the order row is written
            // before its items.
            DbHelper.ExecuteTransaction(() =>
            {
                _exchangeDal.Insert(order);
                // Items are batch-inserted only when the list passes IsNotNullAndEmpty; otherwise
                // only the order row is written.
                if (exchangeOrderItems.IsNotNullAndEmpty())
                {
                    _exchangeItemDal.BatchInsert(exchangeOrderItems);
                }
            });

            // Returns the same instance the caller passed in, not a row read back from the table.
            return order;
        }

        public void SaveExchangeChannelTradeNo(long exchangeOrderId, string channelTradeNo)
        {
            // Changes only channelPayNo; tradeStatus and valid keep their current values.
            var sqlText = "UPDATE pos_point_exchange_order SET channelPayNo=@channelPayNo WHERE id=@id;";
            _exchangeDal.ExecuteNonQuery(sqlText, new
            {
                id = exchangeOrderId,
                channelPayNo = channelTradeNo
            });
        }

        public void SetExchangePaySuccess(long exchangeOrderId, DateTime tradeTime)
        {
            // Sets the status, the trade time and valid=1 in one statement. The trade time is
            // stored as the text produced by ToDateTimeString.
            var sqlText = "UPDATE pos_point_exchange_order SET tradeStatus=@tradeStatus, tradeTime=@tradeTime, valid=1  WHERE id=@id;";
            _exchangeDal.ExecuteNonQuery(sqlText, new
            {
                id = exchangeOrderId,
                tradeTime = tradeTime.ToDateTimeString(),
                tradeStatus = TradeStatus.Success
            });
        }

        public List<PrintOrderItem> GetExchangeShiftItemsByShiftId(long shiftId)
        {
            // Returns one row per payMethodSign with the order count and the receivable total
            // rounded to two decimals; the aliases match PrintOrderItem's PmSign, PName, Quantity
            // and Amount. Orders with receivableAmount of zero or less are left out, and so are
            // orders whose tradeStatus is not 1.
            string sql = @"
SELECT payMethodSign AS PmSign,
       payMethodName AS PName,
       COUNT(*) AS Quantity,
       ROUND(SUM(receivableAmount), 2) AS Amount
FROM pos_point_exchange_order
WHERE shiftId = @shiftId
  AND tradeStatus = 1
  AND receivableAmount>0
GROUP BY payMethodSign;";

            return DbHelper.SelectList<PrintOrderItem>(sql, new { shiftId });
        }

        public SummarizedList<Model.Member.Point.PointExchangeListItemVo> SearchPointExchangeListItemsPage(int pageSize,
            int pageIndex, Model.Member.Point.PointExchangeListParam param, out int totalCount)
        {
            // Rejects a null param before any SQL is built.
            Assert.NotNull(param, "查询参数不能为空");

            var selectColumnSql = @"
SELECT item.id,
       item.exchangeOrderId,
       odr.memberName,
       odr.memberMobile,
       odr.memberCardNo,
       item.productName,
       item.exchangeQuantity,
       item.pointSpent,
       item.amountSpent,
       odr.payMethodName,
       odr.createUserName,
       odr.saleTime,
       odr.payMethodSign
";
            // The summary reuses the item column names so it maps into the same
            // PointExchangeListItemVo. The row count lands in Id, and the point and amount sums
            // fall back to 0 through IFNULL when no rows match.
            var summarySelectColumnSql = @"
SELECT COUNT(*) AS id,
       IFNULL(SUM(item.pointSpent), 0) AS pointSpent,
       IFNULL(SUM(item.amountSpent), 0) AS amountSpent
";

            // Both the summary and the page query use this FROM/WHERE text, so their filters stay
            // the same. The inner join to pos_product_info drops any item whose specId has no
            // product row, and BETWEEN includes both startTime and endTime.
            var tableUseSql = new StringBuilder(@"

FROM pos_point_exchange_order odr
         INNER JOIN pos_point_exchange_order_item item ON item.exchangeOrderId = odr.id
         INNER JOIN pos_product_info p ON p.id = item.specId
WHERE odr.storeId=@storeId 
    AND odr.saleTime BETWEEN @startTime AND @endTime
");
            var parameters = new DynamicParameters();
            parameters.Add("storeId", param.storeId);
            parameters.Add("startTime", param.StartTime);
            parameters.Add("endTime", param.EndTime);

            // A user id or pay method id of zero or less adds no filter.
            if (param.CreateUserId > 0)
            {
                tableUseSql.AppendLine("  AND odr.createUserId = @createUserId");
                parameters.Add("createUserId", param.CreateUserId);
            }

            if (param.PayMethodId > 0)
            {
                tableUseSql.AppendLine("  AND odr.payMethodId = @payMethodId");
                parameters.Add("payMethodId", param.PayMethodId);
            }

            if (param.MemberKeyword.IsNotNullAndEmpty())
            {
                tableUseSql.AppendLine("  AND (odr.memberCardNo LIKE @memberKeyword OR odr.memberName LIKE @memberKeyword OR odr.memberMobile LIKE @memberKeyword OR odr.memberNo LIKE @memberKeyword)");
                // The keyword is wrapped in % for a contains match on any of the four member
                // columns: keyword 138 becomes %138%.
                parameters.Add("memberKeyword", $"%{param.MemberKeyword}%");
            }

            if (param.ProductKeyword.IsNotNullAndEmpty())
            {
                tableUseSql.AppendLine("  AND p.keyword LIKE @productKeyword");
                parameters.Add("productKeyword", $"%{param.ProductKeyword}%");
            }

            var sqlText = new StringBuilder(summarySelectColumnSql);
            sqlText.Append(tableUseSql);
            var summaryModel = DbHelper.SelectOne<Model.Member.Point.PointExchangeListItemVo>(sqlText.ToString(), parameters);
            // When the count is zero, the page query is skipped and an empty list with no Summary
            // is returned.
            if (summaryModel == null || summaryModel.Id == 0)
            {
                totalCount = 0;
                return new SummarizedList<Model.Member.Point.PointExchangeListItemVo>();
            }

            // COUNT(*) counts joined item rows, not orders, so an order with three items adds 3 to
            // totalCount.
            totalCount = summaryModel.Id.ToInt();

            sqlText = new StringBuilder(selectColumnSql);
            sqlText.Append(tableUseSql);
            sqlText.AppendLine("ORDER BY odr.id DESC");
            // Newest orders come first. The LIMIT clause comes from SqlHelper.BuildLimit with the
            // caller's pageSize and pageIndex, and the parameters are reused from the summary
            // query.
            sqlText.AppendLine(SqlHelper.BuildLimit(pageSize, pageIndex));
            var events = DbHelper.SelectList<Model.Member.Point.PointExchangeListItemVo>(sqlText.ToString(), parameters);
            // A null or empty pay method name is shown as a dash.
            events.ForEach(o =>
            {
                if (o.PayMethodName.IsNullOrEmpty())
                {
                    o.PayMethodName = "-";
                }
            });

            return new SummarizedList<Model.Member.Point.PointExchangeListItemVo>
            {
                DataList = events,
                Summary = summaryModel
            };
        }

        public Model.Member.Point.Exchange.PointExchangeOrderBundle GetPointExchangeOrderBundle(long exchangeOrderId)
        {
            // Returns null when no order has that id, and then no item query is run.
            var order = _exchangeDal.GetById(exchangeOrderId);
            if (order == null)
            {
                return null;
            }

            var cond = new
            {
                exchangeOrderId
            };

            // Items are matched on exchangeOrderId and passed through as returned.
            var items = _exchangeItemDal.GetListByCondition(cond);
            return new Model.Member.Point.Exchange.PointExchangeOrderBundle
            {
                Order = order,
                OrderItems = items
            };
        }
    }
}
