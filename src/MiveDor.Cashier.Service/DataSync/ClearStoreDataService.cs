/*
 * Wipes the data kept for the previous store when the cashier logs in with a different store
 * account. ClearStoreDataAll first runs the server-side wipe in rethrow mode, so a failure there
 * skips the local deletes and is reported once by ClearStoreDataAll's own handler. It then removes
 * locally created dictionary entries, every OutwardProductSync dictionary key and the hotkeys of
 * that type. ClearAllServerSideData can also be called alone, in which case its errors are handled
 * inside it and not rethrown. Each step builds one multi-statement SQL batch and runs it with a
 * single ExecuteNonQuery call.
 */
using NLog;
using MiveDor.Cashier.Data.Provider;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Model.Enums;
using System;
using System.Linq;
using Newtonsoft.Json;

namespace MiveDor.Cashier.Service.DataSync
{
    public class ClearStoreDataService
    {
        /// <summary>
        /// Dictionary keys for settings that came from the server; they are removed together with
        /// the downloaded tables.
        /// </summary>
        private readonly string[] ServerSideStoreKeys = new string[] { "payModel", "sale_product_sort_type" };

        /// <summary>
        /// Dictionary keys for data created on this terminal; only ClearStoreDataAll removes them.
        /// </summary>
        private readonly string[] LocalStoreKeys = new string[] { "hotProduct" };

        private static readonly Logger s_logger = LogManager.GetCurrentClassLogger();

        public void ClearStoreDataAll()
        {
            try
            {
                // Passing true sends a server-side failure to the catch below, so the local
                // deletes are skipped and the error is reported once, with the store-switch
                // message.
                this.ClearAllServerSideData(true);

                //清除其它数据
                var localKeyStr = this.LocalStoreKeys.ToCommaSeparatedString("'");
                // The joined keys are placed into the SQL text itself, not passed as parameters.
                // The LIKE pattern matches every key that begins with OutwardProductSync, and the
                // hotkey delete compares against the enum's integer value.
                var sql = $@"
delete from dictionary_table where [Key] in ({localKeyStr});
delete from dictionary_table where [Key] like '{ "OutwardProductSync" }%';
delete from pos_hotkey where hotkeyType={ (int)HotkeyType.OutwardProductSync };";

                // No parameters are passed because every value is already in the SQL text.
                DbHelper.ExecuteNonQuery(sql, null);
                s_logger.Info($"由于切换了新门店账号登录，已清除上个门店的所有数据");
            }
            catch (Exception ex)
            {
                ExceptionHandler.Handle(ex, "切换门店清除上个门店数据出错");
            }
        }




        /// <summary>
        /// 门店切换时，清除数据库中所有的服务端数据
        /// </summary>
        public void ClearAllServerSideData()
        {
            this.ClearAllServerSideData(false);
        }

        private void ClearAllServerSideData(bool rethrow)
        {
            try
            {
                var keyStr = this.ServerSideStoreKeys.ToCommaSeparatedString("'");
                // Empties the server-synced tables, including pos_data_sync_point, in one batch,
                // along with the server-side dictionary keys.
                var sql = $@"
                delete from dictionary_table where Key in ({ keyStr });
                delete from pos_activity;
                delete from pos_activity_item;
                delete from pos_activity_store;
                delete from pos_barcode_scale_item_ip; 
                delete from pos_data_sync_point;
                delete from pos_member_level;
                delete from pos_member_point_rule;
                delete from pos_member_point_rule_detail;
                delete from pos_p_plan;
                delete from pos_p_plan_detail;
                delete from pos_p_plan_member;
                delete from pos_p_plan_shop_info;
                delete from pos_pay_mode;
                delete from pos_product_brand;
                delete from pos_product_category;
                delete from pos_product_code;
                delete from pos_product_contact;
                delete from pos_product_InBalance;
                delete from pos_product_info;
                delete from pos_product_unit;
                delete from pos_raw_product;
                delete from pos_store_info;
                delete from pos_supplier;
                delete from pos_system_setting;
                delete from pos_vice_screen_ad;
                delete from pos_warehouse_list;
                delete from pos_worker;
                delete from pos_worker_role;";

                DbHelper.ExecuteNonQuery(sql, null);

                s_logger.Info($"清除服务端下载的全部数据成功");
            }
            catch (Exception ex)
            {
                // A bare throw keeps the original stack trace for the caller's handler. Otherwise
                // the error is handled here and the method returns normally.
                if (rethrow) throw;
                ExceptionHandler.Handle(ex, "清除服务端下载的数据出错");
            }
        }
    }
}
