/*
 * Asks the cashier whether to go on while some orders are still unsynchronized. Returning normally
 * lets the calling operation proceed; cancelling throws instead.
 */
using System.Windows;
using Prism.Regions;
using MiveDor.Cashier.Data.DAL;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Service.Interface;
using MiveDor.Cashier.Service.Sys;
using MiveDor.Cashier.UI.Controls;
using MiveDor.Cashier.Infrastructure.Model;
using MiveDor.Cashier.Interfaces;
using System.Windows.Threading;
using DapperExtensions;
using Newtonsoft.Json;
using NavigationParameters = Prism.Regions.NavigationParameters;
using MiveDor.Cashier.Client.ViewModels.NavigationBar;

namespace MiveDor.Cashier.Client.Business.Check
{
    public class AddOfflineOrderCheck : IOfflineOrder
    {
        public void AddOfflineOrder()
        {
            var isContinue = XMessageBox.ShowMiveDorYesCancel(StringLiterals.HAVE_NOT_SYNCHRONIZED_ORDERS, StringLiterals.WARNING_TIP, StringLiterals.CONTINUE, StringLiterals.RETURN);
            // Only an explicit true continues. False or null, such as the return button or a
            // closed dialog, falls through to the throw so the caller's operation is aborted.
            if (isContinue == true)
            {
                return;
            }
            throw new OperationCancelledException(MiveDorErrorCode.USER_CANCEL);
        }


    }
}
