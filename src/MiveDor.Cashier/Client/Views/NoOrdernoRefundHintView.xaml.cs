/*
 * Confirmation prompt for a refund without an original receipt. It shows the amount as a negative
 * sum and puts keyboard focus on focusTxt. It reports the choice through Closehandler: true for
 * Enter or the confirm button, false for Escape or cancel. When no handler is set, each of these
 * does nothing.
 */
using MiveDor.Cashier.Client.ViewModels;
using MiveDor.Cashier.Infrastructure.Helper;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Service;
using MiveDor.Cashier.UI.Controls;
using System;
using System.Windows.Threading;

namespace MiveDor.Cashier.Client.Views
{
  /// <summary>
  /// 无原始小票的退款
  /// </summary>
  public partial class NoOrdernoRefundHintView : System.Windows.Controls.UserControl
  {
    /// <summary>
    /// 是否退款
    /// </summary>
    public Action<bool> Closehandler;

    /// <summary>
    /// 初始化无原始小票的退款
    /// </summary>
    /// <param name="amount">退款金额</param>
    public NoOrdernoRefundHintView(decimal amount)
    {
      this.InitializeComponent();
      // The sign is dropped so the text carries exactly one minus; -12.50m and 12.50m both display
      // as "-￥12.50".
      amount = Math.Abs(amount);
      this.amountTxt.Text = string.Format("-￥{0}", amount);
      this.Loaded += new System.Windows.RoutedEventHandler(this.NoOrdernoRefundHintView_Loaded);
    }

    private void NoOrdernoRefundHintView_Loaded(object sender, System.Windows.RoutedEventArgs e)
    {
      // Focus is queued at Render priority instead of set directly in Loaded, so Enter and Escape
      // reach focusTxt's KeyDown handler.
      this.Dispatcher.BeginInvoke(DispatcherPriority.Render, new Action(() => this.focusTxt.Focus()));
    }

    private void focusTxt_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
    {
      if (e.Key == System.Windows.Input.Key.Return)
      {
        Action<bool> closehandler = this.Closehandler;
        if (closehandler == null)
          return;
        closehandler(true);
      }
      else
      {
        // Keys other than Enter and Escape are ignored.
        if (e.Key != System.Windows.Input.Key.Escape)
          return;
        Action<bool> closehandler = this.Closehandler;
        if (closehandler == null)
          return;
        closehandler(false);
      }
    }

    private void PosTextButton_Click(object sender, System.Windows.RoutedEventArgs e)
    {
      Action<bool> closehandler = this.Closehandler;
      if (closehandler == null)
        return;
      closehandler(true);
    }

    private void cancle_Click(object sender, System.Windows.RoutedEventArgs e)
    {
      Action<bool> closehandler = this.Closehandler;
      if (closehandler == null)
        return;
      closehandler(false);
    }
  }
}
