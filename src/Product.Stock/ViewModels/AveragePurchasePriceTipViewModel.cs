/*
 * Backs a Prism dialog that only shows information. It accepts any dialog parameters without
 * reading them and always allows closing. Its single command closes the dialog with an OK result
 * through RequestClose.
 */
using Prism.Commands;
using Prism.Mvvm;
using Prism.Services.Dialogs;
using System;
using System.Windows;
using System.Windows.Input;

namespace Product.Stock.ViewModels
{
    public class AveragePurchasePriceTipViewModel : BindableBase, IDialogAware
    {
        #region 变量
        private string title;
        /// <summary>
        /// 标题
        /// </summary>
        public string Title
        {
            get { return title; }
            set
            {
                // Equal values are skipped, so bindings get no change notification when nothing
                // changed.
                if (string.Equals(title, value))
                {
                    return;
                }
                title = value;
                RaisePropertyChanged(nameof(Title));
            }
        }
        #endregion

        #region 命令
        private DelegateCommand closeCmd;
        #endregion

        #region 弹框切换
        public event Action<IDialogResult> RequestClose;
        #endregion

        #region "构造函数"
        public AveragePurchasePriceTipViewModel()
        {
        }
        #endregion

        #region 关闭
        public bool CanCloseDialog()
        {
            return true;
        }

        public void OnDialogClosed()
        {

        }

        public void OnDialogOpened(IDialogParameters parameters)
        {

        }
        /// <summary>
        /// The command is created on first access and then reused, so every binding shares one
        /// instance.
        /// </summary>
        public ICommand CloseCmd => closeCmd ?? (closeCmd = new DelegateCommand(PerformCloseCmd));

        private void PerformCloseCmd()
        {
            RequestClose.Invoke(new DialogResult(ButtonResult.OK));
        }
        #endregion
    }
}
