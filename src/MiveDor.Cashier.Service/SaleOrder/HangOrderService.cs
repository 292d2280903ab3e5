/*
 * Loads and saves the current user's held orders, stored as one JSON list in dictionary config
 * under a key built from store and user. Reading first looks in the pos_hangOrder_info table for
 * this store and user. When a row is found there, it deletes those rows. It then deserializes
 * whatever list the config key holds. Saving serializes the whole list under the same key,
 * replacing what was there. Both directions depend on ShareData.StoreId and ShareData.UserId being
 * set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using MiveDor.Cashier.Data.DAL;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Service.Sys;

namespace MiveDor.Cashier.Service.SaleOrder
{
    /// <summary>
    /// 挂单服务
    /// </summary>
    public class HangOrderService
    {
        /// <summary>
        /// Table access for the table-based held-order store, read and cleared by
        /// GetCurrentUserHangOrders.
        /// </summary>
        private EntityBaseDAL<pos_hangOrder_info> _hangOrderDal = new EntityBaseDAL<pos_hangOrder_info>();
        /// <summary>
        /// Config store that holds the held-order JSON.
        /// </summary>
        private readonly DictionaryService _dictionaryService = new DictionaryService();
        public List<EntireOrder> GetCurrentUserHangOrders()
        {
            var orders = new List<EntireOrder>();
            var predicates = DapperExtensions.Predicates.Group(DapperExtensions.GroupOperator.And,
                DapperExtensions.Predicates.Field<pos_hangOrder_info>(o => o.storeId, DapperExtensions.Operator.Eq,
                    ShareData.StoreId.ToString()),
                DapperExtensions.Predicates.Field<pos_hangOrder_info>(o => o.userId, DapperExtensions.Operator.Eq,
                    ShareData.UserId.ToString()));
            var hangOrderDal = new EntityBaseDAL<pos_hangOrder_info>();
            // The query is parameterized. GetBySql's result is read as a single row through
            // HangOrderInfo.
            var sql = "select * from pos_hangOrder_info where userId=@userId and storeId=@storeId";
            var hangOrders = hangOrderDal.GetBySql(sql,
                new { userId = ShareData.UserId.ToString(), storeId = ShareData.StoreId.ToString() });
            if (hangOrders != null)
            {
                var hangOrderLegacy =
                    JsonConvert
                        .DeserializeObject<
                            List<OrderModelLegary<PosOrderItemLegacy, PosOrderPayLegacy, PosOrderLegacy>>>(hangOrders
                            .HangOrderInfo);
                // Once a table row is found, all rows for this user and store are deleted.
                hangOrderDal.DeleteByWhere("userId='" + EscapeSql(ShareData.UserId.ToString()) +
                                           "' and storeId='" + EscapeSql(ShareData.StoreId.ToString()) + "'");
            }
              

            var hangOrderInfoConfig = _dictionaryService.GetConfigValue(BuildCurrentUserHangKey());
            // A missing or empty config value gives an empty list.
            if (hangOrderInfoConfig.IsNullOrEmpty())
            {
                return orders;
            }

            orders.AddRange(JsonConvert
                .DeserializeObject<List<EntireOrder>>(
                    hangOrderInfoConfig));
            return orders;
        }

        public void SaveHangOrders(List<EntireOrder> orders)
        {
            // Null is rejected, but an empty list is saved and so clears the stored orders.
            if (orders == null) throw new ArgumentNullException(nameof(orders));
            _dictionaryService.SaveConfigJson(BuildCurrentUserHangKey(), orders);
        }

        private string BuildCurrentUserHangKey()
        {
            // For example, store 12 and user 7 give the key "12_7_HangOrder".
            return $"{ShareData.StoreId}_{ShareData.UserId}_{"HangOrder"}";
        }

        private static string EscapeSql(string value)
        {
            // Doubles single quotes so the IDs stay inside their quoted literals in the delete
            // filter.
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
