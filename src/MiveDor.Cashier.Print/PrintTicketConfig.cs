using System;
using System.Windows.Input;
using MiveDor.Cashier.Common.Enums;
using Newtonsoft.Json;
using Prism.Commands;

namespace MiveDor.Cashier.Print
{
    /// <summary>
    /// 小票类型打印配置(保存在配置tickets中)
    /// </summary>
    public class PrintTicketConfig
    {
        /// <summary>
        /// 勾选变化的处理，由小票设置界面指定
        /// </summary>
        public static Action<PrintTicketConfig> CheckedAction { get; set; }

        /// <summary>
        /// 小票类型
        /// </summary>
        public PrintTicketEnum PrintTicketEnum { get; set; }

        /// <summary>
        /// 是否打印
        /// </summary>
        public bool IsChecked { get; set; }

        /// <summary>
        /// 打印份数(仅销售小票使用)
        /// </summary>
        public int PrintCount { get; set; } = 1;

        /// <summary>
        /// 勾选框点击后执行，把变化交给CheckedAction
        /// <para>Loading and saving set IsChecked directly, so only a user's click reaches the
        /// handler.</para>
        /// </summary>
        [JsonIgnore]
        public ICommand CheckedCommand => new DelegateCommand(() => CheckedAction?.Invoke(this));
    }
}
