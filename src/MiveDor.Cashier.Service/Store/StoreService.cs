/*
 * Reads store and warehouse rows from the local database through two public DAL fields: one store
 * by id, the warehouse of the logged-in user's store, and all warehouses not marked deleted.
 */
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Common.Model;
using MiveDor.Cashier.Data.DAL;
using MiveDor.Cashier.Infrastructure.Model;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Service.Common.Db;
using System.Collections.Generic;

namespace MiveDor.Cashier.Service.Store
{
    public class StoreService
    {
        public readonly EntityBaseDAL<PosStoreInfo> StoreDal = new EntityBaseDAL<PosStoreInfo>();
        public readonly EntityBaseDAL<PosWarehouseList> WarehouseDal = new EntityBaseDAL<PosWarehouseList>();

        /// <summary>
        /// 获取门店
        /// </summary>
        public PosStoreInfo GetStoreById(long storeId)
        {
            return StoreDal.GetById(storeId);
        }
        /// <summary>
        ///  获取当前门店仓库
        /// </summary>
        public PosWarehouseList GetCurrentWarehouse()
        {
            // Global.UserInfo.user_info must be set, since the store id is read from it.
            var where = $"storeId = '{Global.UserInfo.user_info.storeId}'";
            return WarehouseDal.GetByWhere(where);
        }
        /// <summary>
        /// 获取所有门店仓库列表
        /// </summary>
        public List<PosWarehouseList> GetAllWarehouses()
        {
            // The ORDER BY Wcode text rides in the where string after the not-deleted condition,
            // so rows come back sorted by warehouse code.
            return WarehouseDal.GetListByWhere($"{SqlConditions.GetNotDeleted()} Order By Wcode");
        }
    }
}
