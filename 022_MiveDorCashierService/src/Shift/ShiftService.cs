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
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Service.Common;
using MiveDor.Cashier.Service.Common.Context;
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

        private static readonly Logger s_logger = LogManager.GetCurrentClassLogger();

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

        public PosShiftLog GetOrAddShift(LoginResultModel loginInfo,
            PosWorker worker,
            LocalInfo localInfo,
            out bool isNewShift)
        {
            var shiftLog = GetCurrentShiftLogByUser(loginInfo.storeId.ToLong(), loginInfo.userId.ToLong());
            if (shiftLog == null)
            {
                isNewShift = true;
                var now = DateTime.Now.ToDateTimeString();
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
            return _shiftProductItemDal.GetListByWhere($"shiftId={shiftId} and storeId={ShareData.StoreId}");
        }
    }
}
