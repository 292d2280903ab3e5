/*
 * Shows the update dialog when a version check reports an update. CheckUpdate ignores unsuccessful
 * responses and those without a url. Otherwise it opens UpdateView on the UI dispatcher as a
 * topmost masked dialog, with a view model filled from the response.
 */
using System;
using System.Linq;
using MiveDor.Cashier.Client.ViewModels;
using MiveDor.Cashier.Client.Views;
using MiveDor.Cashier.Common.Consts;
using MiveDor.Cashier.Infrastructure.Logging;
using MiveDor.Cashier.Interfaces;
using MiveDor.Cashier.Model.CheckUpdate;
using MiveDor.Cashier.UI.Manage;

namespace MiveDor.Cashier.Client.Business.ProgramUpdate
{
    public class PosUpdateCheck : LogBase, IPosUpdateCheck
    {
        private readonly IDispatcherService _dispatcherService;

        public PosUpdateCheck(IDispatcherService dispatcherService)
        {
            _dispatcherService = dispatcherService;
        }

        public void CheckUpdate(UpdateInfoModel res)
        {
            if (!res.Success)
            {
                return;
            }

            if (string.IsNullOrEmpty(res.url))
            {
                _logger.Info($"收款机检测更新,检测更新返回的本次要更新的版本路径为空");
                return;
            }

            // WPF windows must be created on the UI thread, so the dialog is opened through the
            // dispatcher service.
            _dispatcherService.Invoke((() =>
            {
                // update_note items are split on the full-width semicolon and shown one per line,
                // and a null note gives empty content. Example: "a；b" becomes "a", a newline, then
                // "b".
                var newArr = res.update_note?.Split('；') ?? new string[]{ };
                // ForceUpload is true only when must_update equals MajorVersion.Yes.
                WindowManager.ShowDialogTopmostMask<UpdateView>(new UpdateViewModel()
                {
                    ForceUpload = res.must_update == MajorVersion.Yes,
                    VersionNum = res.update_version,
                    UpdateInfoModel = res,
                    UpdateContent = string.Join(Environment.NewLine, newArr)
                });
            }));
        }
    }
}
