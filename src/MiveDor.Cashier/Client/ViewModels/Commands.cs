/*
 * Holds shared static commands; CopyText copies its command parameter's text to the clipboard.
 */
using Prism.Commands;
using MiveDor.Cashier.Infrastructure.Http.Request;
using MiveDor.Cashier.Common.Toast;
using System.Windows;

namespace MiveDor.Cashier.Client.ViewModels
{
    /// <summary>
    /// Command
    /// </summary>
    public class Commands
    {
        #region 复制
        public static System.Windows.Input.ICommand CopyText = new DelegateCommand<object>(DoCopy);
     
        static void DoCopy(object obj)
        {
            // A null parameter shows a toast instead. Any other object is copied using its
            // ToString text.
            if (obj == null)
            {
                Toast.Show("待复制内容为空");
                return;
            }
            MiveDor.Cashier.Common.Util.ClipboardHelper.Copy(obj.ToString());
        }

        #endregion 复制
    }
}
