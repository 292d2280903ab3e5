/*
 * Lets the user pick a date, either as a Prism dialog or as a view navigated into the "MaskHost"
 * region. Each entry point sets SelectDate from a "Date" parameter or falls back to the current
 * time, then builds the commands, so the commands are null until one of them has run. Confirm and
 * cancel choose their path by whether RequestClose has a subscriber. With one, the result goes
 * back as dialog parameters. Without one, confirm hands the date to the static CallBack, and both
 * commands close the masked view.
 */
using System;
using System.Windows.Input;

using Prism.Commands;
using Prism.Mvvm;
using Prism.Regions;
using Prism.Ioc;
using Prism.Events;
using Prism.Services.Dialogs;
using Product.Core.Interfaces;
using Product.Infrastructure.Extensions;

namespace Product.Stock.ViewModels.Common
{
    /// <summary>
    /// 选择日期
    /// </summary>
    public class DateSelectedViewModel : BindableBase, INavigationAware, IDialogAware
    {
        /// <summary>
        /// Static, so every instance shares it. Only the navigation path uses it, and the handler
        /// assigned last receives the date.
        /// </summary>
        public static Action<DateTime> CallBack { get; set; }

        private readonly INavRegionManager _navRegionManager;

        private DateTime _selectDate;

        public DateTime SelectDate
        {
            get => _selectDate;
            set
            {
                if (DateTime.Equals(_selectDate, value))
                {
                    return;
                }
                this.SetProperty(ref _selectDate, value);
            }
        }
        public event Action<IDialogResult> RequestClose;

        /// <summary>
        /// 取消命令
        /// </summary>
        private ICommand cancelCommand;
        public ICommand CancelCommand
        {
            get => cancelCommand;
            private set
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
        /// 确认命令
        /// </summary>
        private ICommand confirmCommand;
        public ICommand ConfirmCommand
        {
            get => confirmCommand;
            private set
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
        /// Fixed caption; it has no setter.
        /// </summary>
        public string Title {get=> "选择日期";  }

        public DateSelectedViewModel(INavRegionManager navRegionManager)
        {
            _navRegionManager = navRegionManager;
        }

        private void InitCommand()
        {
            ConfirmCommand = new DelegateCommand(ConfirmMethod);
            CancelCommand = new DelegateCommand(CloseMethod);
        }

        private void ConfirmMethod()
        {
            if (RequestClose != null)
            {
                // The parameters are parsed from a query string, so the caller gets
                // "SeleteExprieDate" as the date's default string form in the current culture.
                RequestClose?.Invoke(new DialogResult(ButtonResult.OK, new DialogParameters($"SeleteExprieDate={SelectDate}")));
            }
            else
            {
                CallBack?.Invoke(SelectDate);
                // In the navigation path the callback runs first and then the view is closed.
                CloseMethod();
            }
        }

        private void CloseMethod()
        {
            if (RequestClose != null)
            {
                Close();
            }
            else
            {
                // Navigation path: removes "DateSelectedView" from the "MaskHost" region.
                _navRegionManager.CloseNavMaskHostRegion("MaskHost", "DateSelectedView", true);
            }
        }


        /// <summary>
        /// Always true, so navigating here reuses an existing instance instead of creating another.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            SelectDate = DateTime.Now;
            var strDate = navigationContext.Parameters.GetValue<DateTime>("Date");
            // A "Date" equal to DateTime.MinValue counts as no date, so the current time set above
            // stays.
            if (strDate != DateTime.MinValue)
            {
                SelectDate = strDate;
            }
            // Commands are rebuilt on every navigation, replacing the earlier instances.
            InitCommand();
        }

        private void Close()
        {
            RequestClose?.Invoke(new DialogResult(ButtonResult.Cancel));
        }

        public bool CanCloseDialog()
        {
            return true;
        }

        public void OnDialogClosed()
        {

        }

        public void OnDialogOpened(IDialogParameters parameters)
        {
            // The dialog path takes the date as text and converts it with the ToDateTime
            // extension; a null or empty string falls back to now.
            var str = parameters.GetValue<string>("Date");
            if (!string.IsNullOrEmpty(str))
            {
                SelectDate = str.ToDateTime();
            }
            else
            {
                SelectDate = DateTime.Now;
            }
            InitCommand();
        }
    }
}
