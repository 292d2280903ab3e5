/*
 * Backs a dialog that collects a new supplier's name, contact, phone and address and saves it
 * through the stock service. The property setters hold the form state. The name and detail-address
 * setters also refresh their character counters, and the phone setter drops input that is not all
 * digits. The area command opens the "AreaView" dialog, whose OK result fills CityAreaModel and
 * the Area text. Confirm runs Verify, sends the fields and the region codes from CityAreaModel to
 * CreateSupplier behind a loading window, and only then closes this dialog with OK, while cancel
 * closes it with Cancel.
 */
using Prism.Commands;
using Prism.Mvvm;
using Prism.Regions;
using Prism.Services.Dialogs;
using MiveDor.Cashier.Common.CommandBase;
using MiveDor.Cashier.Common.PagingBase;
using MiveDor.Cashier.Common.Toast;
using System;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using Product.Model;
using Product.Core.Interfaces.Stock;
using Product.Model.Stock;

namespace Product.Stock.ViewModels.Common
{
    /// <summary>
    /// 添加供应商
    /// </summary>
    public class AddSupplierViewModel : PaginationBase, IDialogAware
    {
        /// <summary>
        /// Only exposed through TRegionManager; no method here navigates with it.
        /// </summary>
        private IRegionManager _regionManager;
        private readonly IDialogService _dialogService;
        /// <summary>
        /// Service that stores the new supplier in ConfirmMethod.
        /// </summary>
        private readonly IProductStockList _productStockList;

        /// <summary>
        /// 取消
        /// </summary>
        private DelegateCommand cancelCommand;
        public DelegateCommand CancelCommand
        {
            get => cancelCommand;
            set
            {
                if (Equals(cancelCommand, value))
                {
                    return;
                }
                cancelCommand = value;
                OnPropertyChanged(nameof(CancelCommand));
            }
        }

        /// <summary>
        /// 确定
        /// </summary>
        private DelegateCommandAsync confirmCommand;
        public DelegateCommandAsync ConfirmCommand
        {
            get => confirmCommand;
            set
            {
                if (Equals(confirmCommand, value))
                {
                    return;
                }
                confirmCommand = value;
                OnPropertyChanged(nameof(ConfirmCommand));
            }
        }

        /// <summary>
        /// 城市区域点击命令
        /// </summary>
        private DelegateCommand areaClickCmd;
        public DelegateCommand AreaClickCmd
        {
            get => areaClickCmd;
            set
            {
                if (Equals(areaClickCmd, value))
                {
                    return;
                }
                areaClickCmd = value;
                OnPropertyChanged(nameof(AreaClickCmd));
            }
        }

        /// <summary>
        /// 窗口标题
        /// </summary>
        private string title;
        public string Title
        {
            get => title;
            set
            {
                if (string.Equals(title, value, StringComparison.Ordinal))
                {
                    return;
                }
                title = value;
                OnPropertyChanged(nameof(Title));
            }
        }

        //省市区的model
        private CityAreaModel cityAreaModel;
        /// <summary>
        /// Private, so the view cannot bind it. It is set only by OnCallback and read in
        /// ConfirmMethod for the province, city and county codes, and it stays null until an area
        /// is picked.
        /// </summary>
        private CityAreaModel CityAreaModel
        {
            get => cityAreaModel;
            set
            {
                if (Equals(cityAreaModel, value))
                {
                    return;
                }
                cityAreaModel = value;
                OnPropertyChanged(nameof(CityAreaModel));
            }
        }
        /// <summary>
        /// 供应商名称
        /// </summary>
        private string name;
        public string Name
        {
            get => name;
            set
            {
                if (string.Equals(name, value, StringComparison.Ordinal))
                {
                    return;
                }
                name = value;
                OnPropertyChanged(nameof(Name));
                // The counter is refreshed only for non-empty text; for example "Fresh" sets
                // NameLenght to "5/20". The setter itself does not cap the length.
                if (!string.IsNullOrEmpty(value))
                {
                    NameLenght = name.Length.ToString() + "/20";
                }
            }
        }

        /// <summary>
        /// 名字输入字数显示
        /// </summary>
        private string nameLenght = "0/20";
        /// <summary>
        /// Counter text shown with the name box, in the form "typed/20".
        /// </summary>
        public string NameLenght
        {
            get => nameLenght;
            set
            {
                if (string.Equals(nameLenght, value, StringComparison.Ordinal))
                {
                    return;
                }
                nameLenght = value;
                OnPropertyChanged(nameof(NameLenght));
            }
        }

        /// <summary>
        /// 联系人
        /// </summary>
        private string supplierUserName;
        public string SupplierUserName
        {
            get => supplierUserName;
            set
            {
                if (string.Equals(supplierUserName, value, StringComparison.Ordinal))
                {
                    return;
                }
                supplierUserName = value;
                OnPropertyChanged(nameof(SupplierUserName));               
            }
        }

        /// <summary>
        /// 手机号
        /// </summary>
        private string phone;
        public string Phone
        {
            get => phone;
            set
            {
                if (string.Equals(phone, value, StringComparison.Ordinal))
                {
                    return;
                }
                // Empty input is accepted so the box can be cleared. Any other value is stored
                // only if every character is a digit, so typing "138a" keeps the previous number
                // and raises no change.
                if (string.IsNullOrEmpty(value) || IsNumeric(value))
                {
                    phone = value;
                    OnPropertyChanged(nameof(Phone));
                }
            }
        }
       
        /// <summary>
        /// 地区
        /// </summary>
        private string area;
        public string Area
        {
            get => area;
            set
            {
                if (string.Equals(area, value, StringComparison.Ordinal))
                {
                    return;
                }
                area = value;
                OnPropertyChanged(nameof(Area));
            }
        }

        /// <summary>
        /// 详细地址
        /// </summary>
        private string detailArea;
        public string DetailArea
        {
            get => detailArea;
            set
            {
                if (string.Equals(detailArea, value, StringComparison.Ordinal))
                {
                    return;
                }
                detailArea = value;
                OnPropertyChanged(nameof(DetailArea));
                if (!string.IsNullOrEmpty(value))
                {
                    // Same counter rule as Name, against 50; a 12-character address gives "12/50".
                    DetailAreaLenght = detailArea.Length.ToString() + "/50";
                }
            }
        }

        /// <summary>
        /// 详细地址输入字数显示
        /// </summary>
        private string detailAreaLenght="0/50";
        public string DetailAreaLenght
        {
            get => detailAreaLenght;
            set
            {
                if (string.Equals(detailAreaLenght, value, StringComparison.Ordinal))
                {
                    return;
                }
                detailAreaLenght = value;
                OnPropertyChanged(nameof(DetailAreaLenght));
            }
        }

        /// <summary>
        /// Read-only access to the region manager passed to the constructor.
        /// </summary>
        public IRegionManager TRegionManager { get => _regionManager; }

        public AddSupplierViewModel(IRegionManager regionManager, IProductStockList productStockList,IDialogService dialogService)
        {
            _regionManager = regionManager;

            // Commands are built before the services are stored, which works because the delegates
            // read the fields only when they run.
            InitCommand();
            _productStockList = productStockList;
            this._dialogService = dialogService;
        }

        private void InitCommand()
        {
            CancelCommand = new DelegateCommand(CancelMethod);  //取消
            ConfirmCommand = new DelegateCommandAsync(ConfirmMethod);  //确认
            AreaClickCmd = new DelegateCommand(AreaClickMethod);  //地址
        }

        /// <summary>
        /// 取消命令逻辑
        /// </summary>
        private void CancelMethod()
        {
            // Closing works by raising RequestClose, which the Prism dialog service handles; no
            // result parameters are sent.
            RequestClose?.Invoke(new DialogResult(ButtonResult.Cancel));
        }

        /// <summary>
        /// 确认命令逻辑
        /// </summary>
        private async Task ConfirmMethod()
        {
            var param = new DialogParameters();

            // Verify shows its own toast for the first failing field, so returning here leaves the
            // dialog open for correction.
            if (!Verify())
            {
                return;
            }
            // Verify runs a second time; with the fields unchanged it passes again, so the caller
            // receives true under "result".
            param.Add("result", Verify());
            // The loading window is closed in finally, so it goes away even when CreateSupplier
            // throws.
            LoadingWindowHelper.ShowLoading();
            try
            {
                // Area is not checked by Verify, so the three region codes are null when no area
                // was chosen.
                await _productStockList.CreateSupplier(new SupplierDetailInfo()
                {
                    contacts = this.SupplierUserName,
                    address = this.DetailArea,
                    supplierName = this.Name,
                    phone = this.Phone,
                    provinceCode = this.CityAreaModel?.provinceCode,
                    cityCode = this.CityAreaModel?.cityCode,
                    countyCode = this.CityAreaModel?.countyCode
                });
            }
            finally
            {
                LoadingWindowHelper.CloseLoading();
            }
            // Reached only after CreateSupplier completes; an exception from it skips this line
            // and the dialog stays open.
            RequestClose?.Invoke(new DialogResult(ButtonResult.OK, param));
        }

        /// <summary>
        /// 区域点击命令逻辑
        /// </summary>
        private void AreaClickMethod()
        {
            // Opens the area picker with no parameters; OnCallback receives its result when it
            // closes.
            _dialogService.ShowDialog("AreaView", null, OnCallback);
        }
        /// <summary>
        ///  回传接收
        /// </summary>
        /// <param name="result"></param>
        private void OnCallback(IDialogResult result)
        {
            // A picker that closes without OK leaves any earlier area selection as it was.
            if (result.Result != ButtonResult.OK)
            {
                return;
            }
            CityAreaModel = result.Parameters.GetValue<CityAreaModel>("result");
            // Joins the three names with slashes, e.g. names "P", "C" and "D" give "P/C/D".
            Area = CityAreaModel.provinceName + "/" + CityAreaModel.cityName + "/" + CityAreaModel.countyName;
        }
        public event Action<IDialogResult> RequestClose;

        /// <summary>
        /// The dialog can always be closed, with no check for unsaved input.
        /// </summary>
        public bool CanCloseDialog()
        {
            return true;
        }

        public void OnDialogClosed()
        {

        }

        /// <summary>
        /// No parameters are read, so every field keeps its initial value.
        /// </summary>
        public void OnDialogOpened(IDialogParameters parameters)
        {
            
        }

        /// <summary>
        /// 验证
        /// </summary>
        /// <returns></returns>
        private bool Verify()
        {
            // Checks run in the order name, contact, phone presence and phone format, and stop at
            // the first failure, so only one toast shows at a time.
            if (string.IsNullOrEmpty(Name))
            {
                Toast.Show("请输入供应商名称");
                return false;
            }
            if (string.IsNullOrEmpty(SupplierUserName))
            {
                Toast.Show("请输入联系人");
                return false;
            }
            if (string.IsNullOrEmpty(Phone))
            {
                Toast.Show("请输入联系方式");
                return false;
            }

            // The Phone setter already limits input to digits; this adds the length and prefix
            // rule of IsMobile.
            if (!IsMobile(Phone))
            {
                Toast.Show("请输入正确的手机号");
                return false;
            }

            return true;
        }
        //电话号码验证
        public static bool IsMobile(string source)
        {
            if (string.IsNullOrWhiteSpace(source)) return false;
            // Needs exactly 11 digits: a 1, then 3 to 9, then nine more. "13812345678" passes,
            // while "12812345678" and "1381234567" fail. IgnoreCase has no effect on digits.
            return Regex.IsMatch(source, @"^[1]([3-9])[0-9]{9}$", RegexOptions.IgnoreCase);
        }
        /// <summary>
        /// 验证正整数
        /// </summary>
        public bool IsNumeric(string str)
        {
            // True only for one or more digits with nothing else; an empty string gives false,
            // which is why the Phone setter tests for empty first.
            return Regex.IsMatch(str, @"^\d+$");
        }
    }
}
