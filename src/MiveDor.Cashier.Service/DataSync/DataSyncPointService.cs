/*
 * Stores one sync point per data code, holding the last sync time and a hash of the synced
 * content, through a generic entity DAL. CreateOrUpdate looks up the code first and then inserts
 * or updates, so callers never need to know whether the code was seen before. ResetSinglePoint and
 * ResetAll delete rows, so later lookups for those codes find nothing and the next CreateOrUpdate
 * inserts afresh.
 */
using MiveDor.Cashier.Common.Extens;
using MiveDor.Cashier.Data.DAL;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Model.DbEntity;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace MiveDor.Cashier.Service.DataSync
{
    public class DataSyncPointService
    {
        private readonly EntityBaseDAL<DataSyncPointPo> _syncPointDal = new EntityBaseDAL<DataSyncPointPo>();

        private static readonly NLog.Logger _logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// 清除同步点
        /// </summary>
        public void ResetAll()
        {
            _syncPointDal.DeleteAll();
        }

        public void ResetSinglePoint(string dataCode)
        {
            // Single quotes are doubled so that a code containing one stays inside the SQL string
            // literal. A null code yields the literal ''.
            _syncPointDal.DeleteByWhere(" dataCode='" + dataCode?.Replace("'", "''") + "' ");
        }

        public void CreateOrUpdate(string dataCode, DateTime lastSync, string lastHash)
        {
            var syncPo = GetByDataCode(dataCode);

            var bNew = syncPo == null;
            if (syncPo == null)
            {
                syncPo = new DataSyncPointPo
                {
                    DataCode = dataCode,
                    CreateTime = DateTime.Now,
                };
            }

            //由于每次同步之后的下一次同步，总会强制多一秒,所以这里要加上
            if (!bNew && syncPo.LastHash == lastHash)
            {
                lastSync = lastSync.AddSeconds(1);
                if (_logger.IsDebugEnabled)
                {
                    // The debug message logs the previously stored time, not the shifted value.
                    _logger.Debug("由于连续两次同步的内容相同，为避免无限同步问题，同步点增加1秒为:" + syncPo.LastSync.ToDateTimeString());
                }
            }

            syncPo.LastSync = lastSync;
            syncPo.LastHash = lastHash;
            syncPo.ModifyTime = DateTime.Now;


            // bNew was captured before syncPo could be replaced, so it still distinguishes an
            // insert from an update.
            if (bNew)
            {
                _syncPointDal.Insert(syncPo);
            }
            else
            {
                _syncPointDal.UpdateById(syncPo);
            }

        }

        public DataSyncPointPo GetByDataCode(string dataCode)
        {
            // The anonymous object's property becomes an equality condition on dataCode.
            // CreateOrUpdate treats a null result as "no point yet".
            return _syncPointDal.GetByCondition(new { dataCode = dataCode });
        }

        public List<DataSyncPointPo> GetAllSyncPoints()
        {
            return _syncPointDal.GetAll();
        }

    }
}
