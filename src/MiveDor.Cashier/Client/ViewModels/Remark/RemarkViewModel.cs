/*
 * Backs a remark editor opened inside the "MaskHost" region. Navigation supplies the current
 * remark and a callback. OK hands the edited text to that callback and then closes the view, while
 * Close and Cancel close it without calling back. Each arrival also sets a flag that asks the view
 * to put the cursor at the end of the text.
 */
using Prism.Commands;
using Prism.Regions;
using System;
using System.Windows.Input;

namespace MiveDor.Cashier.Client.ViewModels.Remark
{
    public class RemarkViewModel : MiveDorViewModelBase, INavigationAware
    {
        /// <summary>
        /// This is replaced on every navigation from the "callback" parameter. When it is null, OK
        /// only closes the editor.
        /// </summary>
        private Action<string> _remarkUpdatedCallback;

        #region Constructor

        public Product.Core.Interfaces.INavRegionManager _navRegionManager;

        public RemarkViewModel(IRegionManager regionManager, Product.Core.Interfaces.INavRegionManager navRegionManager) : base(regionManager)
        {
            _navRegionManager = navRegionManager;
            // Close and Cancel share one handler, so both discard edits in the same way.
            this.CloseCmd = new DelegateCommand<object>(OnClose);
            this.CancelCmd = new DelegateCommand<object>(OnClose);
            this.OkCmd = new DelegateCommand<object>(OnOk);
        }

        private void OnOk(object parameter)
        {
            // The callback receives the text before the region is closed.
            _remarkUpdatedCallback?.Invoke(this.Remark);
            this.OnClose(parameter);
        }

        private void OnClose(object parameter)
        {
            _navRegionManager.CloseNavMaskHostRegion("MaskHost", "RemarkView", true);
        }
        #endregion

        #region 变量、属性
        /// <summary>
        /// This gives read-only access to the regionManager held by the base class, which the
        /// constructor passes on.
        /// </summary>
        public IRegionManager TRegionManager => regionManager;

        private string remark;
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            get { return remark; }
            set
            {
                if (string.Equals(remark, value, StringComparison.Ordinal)) return;
                this.SetProperty(ref this.remark, value);
            }
        }

        private bool isMoveCursorToEnd;
        /// <summary>
        /// Nothing here sets this back to false. After the first visit, setting it to true again
        /// raises no notification because of the equality check.
        /// </summary>
        public bool IsMoveCursorToEnd
        {
            get { return isMoveCursorToEnd; }
            set
            {
                if (isMoveCursorToEnd == value) return;
                isMoveCursorToEnd = value;
                OnPropertyChanged(nameof(this.IsMoveCursorToEnd));
            }
        }

        private ICommand closeCmd;
        /// <summary>
        /// The command properties raise change notifications, but they are only assigned in the
        /// constructor.
        /// </summary>
        public ICommand CloseCmd
        {
            get { return closeCmd; }
            set
            {
                if (object.Equals(closeCmd, value)) return;
                closeCmd = value;
                OnPropertyChanged(nameof(this.CloseCmd));
            }
        }

        private ICommand cancelCmd;
        public ICommand CancelCmd
        {
            get { return cancelCmd; }
            set
            {
                if (object.Equals(cancelCmd, value)) return;
                cancelCmd = value;
                OnPropertyChanged(nameof(this.CancelCmd));
            }
        }

        private ICommand okCmd;
        public ICommand OkCmd
        {
            get { return okCmd; }
            set
            {
                if (object.Equals(okCmd, value)) return;
                okCmd = value;
                OnPropertyChanged(nameof(this.OkCmd));
            }
        }

        #endregion

        #region IRegionNavigationAware 成员

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            //这一步可以获取Prism的传参Parameters
            var para = navigationContext.Parameters;
            // Remark and callback are overwritten on each visit, so the reused instance does not
            // keep the previous caller's text or callback.
            this.Remark = para.GetValue<string>("remark");
            _remarkUpdatedCallback = para.GetValue<Action<string>>("callback");
            this.IsMoveCursorToEnd = true;
        }


        /// <summary>
        /// Returning true makes Prism reuse this instance. That is why state is reloaded in
        /// OnNavigatedTo.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        /// <summary>
        /// Leaving the view keeps the callback. It stays in place until the next navigation
        /// replaces it.
        /// </summary>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }
        #endregion
    }
}
