using System.Collections.ObjectModel;
using System.Linq;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Infrastructure.Model;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Service.Shift;

namespace MiveDor.Cashier.Client.ViewModels
{
    /// <summary>
    /// 交班：当前收银员的班次与班次内的收款汇总
    /// </summary>
    public class ShiftViewModel : MiveDorViewModelBase
    {
        private static readonly NLog.Logger _logger = NLog.LogManager.GetCurrentClassLogger();

        private static readonly ShiftService _shiftService = new ShiftService();

        /// <summary>
        /// 当前班次，登录后确定
        /// </summary>
        public static PosShiftLog PosShiftLog { get; private set; }

        private ObservableCollection<ShiftItem> _shiftItems = new ObservableCollection<ShiftItem>();

        /// <summary>
        /// 班次内的收款汇总
        /// </summary>
        public ObservableCollection<ShiftItem> ShiftItems
        {
            get { return _shiftItems; }
            set { SetProperty(ref _shiftItems, value); }
        }

        private decimal _totalAmount;

        /// <summary>
        /// 班次内收款合计
        /// </summary>
        public decimal TotalAmount
        {
            get { return _totalAmount; }
            set { SetProperty(ref _totalAmount, value); }
        }

        /// <summary>
        /// 当前班次
        /// </summary>
        public PosShiftLog CurrentShift => PosShiftLog;

        /// <summary>
        /// 登录后取当前收银员未交班的班次，没有则新建
        /// </summary>
        public static void EnsureShift(LoginResultModel loginInfo)
        {
            PosShiftLog = _shiftService.GetOrAddShift(loginInfo, Pos.Instance.EnsureCurrentWorker(), Pos.Instance.LocalInfo, out var isNewShift);
            ShareData.ShiftGetter = () => PosShiftLog;
            _logger.Info($"当前班次：{PosShiftLog.No}，新班次：{isNewShift}");
        }

        /// <summary>
        /// 加载当前班次及其收款汇总
        /// </summary>
        /// <param name="reloadShift">是否重新从本地读取当前班次</param>
        public void InitShift(bool reloadShift)
        {
            if (reloadShift || PosShiftLog == null)
            {
                EnsureShift(Pos.Instance.LoginResultInfo);
            }

            var items = _shiftService.GetShiftItemsByShiftId(PosShiftLog.ID);
            ShiftItems = new ObservableCollection<ShiftItem>(items);
            TotalAmount = items.Sum(o => o.PayDirection < 0 ? -o.Amount : o.Amount);
            RaisePropertyChanged(nameof(CurrentShift));
        }
    }
}
