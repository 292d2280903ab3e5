namespace MiveDor.Cashier.Device.OSD.Model
{
    /// <summary>
    /// 添加文字参数
    /// </summary>
    public class AppendTextParam : ConnectParam
    {
        /// <summary>
        /// 显示文字
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// 设置显示文字的起始横坐标
        /// </summary>
        public int X { get; set; }

        /// <summary>
        /// 设置显示文字的起始纵坐标
        /// </summary>
        public int Y { get; set; }

        /// <summary>
        /// 字体颜色（透明）
        /// </summary>
        public ushort Color { get; set; }
    }
}
