/*
 * Keeps held orders in the local pos_product_OrderList table, sorted by business type.
 * Registration stores a value under a type, GetAllOrder lists one type newest first, PickUpOrder
 * removes one row by id, and ClearUpOrder removes every row of a type. The SQL is logged only when
 * ApplicationConfig.Debug.IsPrintSql is set, and only after the statement has run.
 */
using Product.Core.Interfaces;
using Product.Data.Helper;
using MiveDor.Cashier.Common.Config;
using MiveDor.Cashier.Dtos.Enums;
using MiveDor.Cashier.Dtos.Product;
using NLog;
using System.Collections.Generic;

namespace Product.Service
{
    public class ProductOrderService : IProductOrderService
    {
        private readonly ILogger _logger;
        private readonly DBHelper _db;
        public ProductOrderService(ILogger logger, DBHelper db)
        {
            _logger = logger;
            _db = db;
        }

        public void Registration(OrderEnum orderEnum, string Value)
        {
            // The enum goes into the SQL as its integer value, while Value is passed as a
            // parameter.
            string sql = string.Format(@"INSERT INTO pos_product_OrderList (businessType, Value)VALUES ({0},@Value)", (int)orderEnum);
            _db.ExecuteNonQuery(sql, new { Value = Value });
            if (ApplicationConfig.Debug.IsPrintSql)
            {
                _logger.Info("挂单:" + sql);
            }
        }

        public void PickUpOrder(long id)
        {
            // The row is deleted by id when the order is picked up, so it drops out of
            // GetAllOrder.
            string sql = string.Format(@"DELETE FROM pos_product_OrderList WHERE id = {0}", id);
            _db.ExecuteNonQuery(sql);
            if (ApplicationConfig.Debug.IsPrintSql)
            {
                _logger.Info("取单:" + sql);
            }
        }
        public List<ProductOrderDto> GetAllOrder(OrderEnum orderEnum)
        {
            // createDate DESC lists the most recently held orders first.
            string sql = string.Format(@"select * from pos_product_OrderList where businessType={0} ORDER BY createDate DESC", (int)orderEnum);
            var data = _db.SelectList<ProductOrderDto>(sql);
            if (ApplicationConfig.Debug.IsPrintSql)
            {
                _logger.Info("获取挂单列表:" + sql);
            }
            return data;
        }

        public void ClearUpOrder(OrderEnum orderEnum)
        {
            // Removes every held order of this type, leaving other types untouched.
            string sql = string.Format(@"DELETE FROM pos_product_OrderList where businessType = {0}", (int)orderEnum);
            _db.ExecuteNonQuery(sql);
            if (ApplicationConfig.Debug.IsPrintSql)
            {
                _logger.Info("取单:" + sql);
            }
        }
    }
}
