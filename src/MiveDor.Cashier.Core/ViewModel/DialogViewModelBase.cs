/*
 * Abstract base for dialog view models: Title and Content raise change notifications through
 * BindableBase.SetProperty, and the three command properties route to abstract OnCancel, OnConfirm
 * and OnClose handlers that each subclass implements.
 */
using System.Windows.Input;

using Prism.Commands;
using Prism.Mvvm;
using Prism.Regions;

namespace MiveDor.Cashier.Core.ViewModel
{
    using Prism.Commands;
    using Prism.Mvvm;
    using Prism.Regions;
    using System.Windows.Input;

    /// <summary>
    /// 定义对话框的公共逻辑
    /// </summary>
    public abstract class DialogViewModelBase : BindableBase
    {
        //字段
        private string _title;
        private string _content;
        DelegateCommand cancelCmd;
        DelegateCommand confirmCmd;
        DelegateCommand closeCmd;

        #region 属性
        /// <summary>
        /// SetProperty raises PropertyChanged only when the new value differs from the stored one.
        /// </summary>
        public string Title
        {
            get { return _title; }
            set { SetProperty(ref _title, value); }
        }

        public string Content
        {
            get { return _content; }
            set { SetProperty(ref _content, value); }
        }

        /// <summary>
        /// Each get builds a new DelegateCommand and overwrites the field, so reading the property
        /// twice returns two different command objects.
        /// </summary>
        public ICommand CancelCmd
        {
            get
            {
                cancelCmd = new DelegateCommand(OnCancel);
                return cancelCmd;
            }
        }

        public ICommand ConfirmCmd
        {
            get
            {
                confirmCmd = new DelegateCommand(OnConfirm);
                return confirmCmd;
            }
        }

        public ICommand CloseCmd
        {
            get
            {
                closeCmd = new DelegateCommand(OnClose);
                return closeCmd;
            }
        }

        #endregion


        protected abstract void OnCancel();

        protected abstract void OnConfirm();

        protected abstract void OnClose();
    }

}
