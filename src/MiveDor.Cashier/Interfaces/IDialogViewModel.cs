/*
 * Defines the cancel, confirm and close commands shared by dialog view models.
 */
using System.Windows.Input;

namespace MiveDor.Cashier.Interfaces
{
    /// <summary>
    /// 弹窗视图模型的取消、确认、关闭命令
    /// </summary>
    public interface IDialogViewModel
    {
        ICommand CancelCmd { get; }

        ICommand ConfirmCmd { get; }

        ICommand CloseCmd { get; }
    }
}
