namespace MiveDor.Cashier.Model
{
    /// <summary>
    /// 数据字典的一个选项（如赠送原因、退货原因、物流公司）
    /// </summary>
    public class UploadSubjectInfoMode
    {
        public long Id { get; set; }

        /// <summary>
        /// 选项的键
        /// </summary>
        public string Key { get; set; }

        /// <summary>
        /// 选项名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 选项的值
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// 显示序号
        /// </summary>
        public int ShowNumber { get; set; }
    }
}
