/*
 * Shows and closes one shared loading window, always on the UI dispatcher thread; with no running
 * Application both calls do nothing. A second ShowLoading while the window is open only changes
 * its tip, and closing the window by any means clears the field so the next ShowLoading builds a
 * new one.
 */
using System;
using System.Windows;
using MiveDor.Cashier.UI.Controls;

namespace MiveDor.Cashier.Common.Toast
{
    /// <summary>
    /// 加载中遮罩窗口：同一时间只显示一个，再次显示时只更新提示文字
    /// </summary>
    public static class LoadingWindowHelper
    {
        private static LoadingWindow _loadingWindow;

        /// <summary>
        /// 显示加载中窗口
        /// </summary>
        /// <param name="tip">提示文字，为空时使用窗口默认提示</param>
        public static void ShowLoading(string tip = "")
        {
            if (Application.Current == null)
            {
                return;
            }

            // Invoke blocks the caller until the UI thread has run this, so the window exists when
            // ShowLoading returns.
            Application.Current.Dispatcher.Invoke(() =>
            {
                if (_loadingWindow == null)
                {
                    _loadingWindow = new LoadingWindow();
                    var owner = Application.Current.MainWindow;
                    if (owner != null && owner.IsVisible)
                    {
                        // Owned by and centred on the main window only while it is visible;
                        // otherwise centred on the screen.
                        _loadingWindow.Owner = owner;
                        _loadingWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                    }
                    else
                    {
                        _loadingWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                    }
                    _loadingWindow.Closed += (s, e) => _loadingWindow = null;
                    SetTip(tip);
                    _loadingWindow.Show();
                }
                else
                {
                    SetTip(tip);
                }
            });
        }

        /// <summary>
        /// 关闭加载中窗口
        /// </summary>
        public static void CloseLoading()
        {
            if (Application.Current == null)
            {
                return;
            }

            Application.Current.Dispatcher.Invoke(() =>
            {
                _loadingWindow?.Close();
                _loadingWindow = null;
            });
        }

        private static void SetTip(string tip)
        {
            // A blank tip leaves the current text, so a reshow without a tip keeps the previous
            // one.
            if (!string.IsNullOrWhiteSpace(tip))
            {
                _loadingWindow.Tip = tip;
            }
        }
    }
}
