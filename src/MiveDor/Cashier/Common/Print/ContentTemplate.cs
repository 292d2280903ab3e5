using System;

namespace MiveDor.Cashier.Common.Print
{
    /// <summary>
    /// 交易小票模板设置
    /// </summary>
    public class ContentTemplate
    {
        public Common.Enums.TicketKeyType TicketKeyType { get; set; }

        public string Prefix { get; set; }

        public bool IsChecked { get; set; }

        /// <summary>
        /// 要求显示的key字符串
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// // 要求显示的类容
        /// </summary>
        public string ShowText { get; set; }

        /// <summary>
        /// 字体布局
        /// </summary>
        public Common.Enums.AlignStyle AlignStyle { get; set; }

        /// <summary>
        /// 线条样式
        /// </summary>
        public Common.Enums.LineStyle LineStyle { get; set; }

        /// <summary>
        /// 字体样式
        /// </summary>
        public Common.Enums.FontStyle FontStyle { get; set; }


        /// <summary>
        /// 排版格式
        /// </summary>
        public Common.Enums.RowFormat RowFormat { get; set; }

        /// <summary>
        /// 布局百分比
        /// </summary>
        public int Percent { get; set; } = 1;

        /// <summary>
        /// 表格数据类型
        /// </summary>
        public Common.Enums.DataType DataType { get; set; }
        /// <summary>
        /// 当前下标
        /// </summary>
        public int Index { get; set; }
        /// <summary>
        /// 数据源
        /// </summary>
        public Common.Enums.DataSource DataSource { get; set; }
    }
}
