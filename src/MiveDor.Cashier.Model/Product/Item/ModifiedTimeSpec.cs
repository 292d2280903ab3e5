using System;

namespace MiveDor.Cashier.Model.Product.Item
{
    /// <summary>
    /// 规格修改时间
    /// </summary>
    public class ModifiedTimeSpec
    {
        /// <summary>
        /// 规格Id
        /// </summary>
        public long SpecId { get; set; }

        /// <summary>
        /// 修改时间
        /// </summary>
        public DateTime ModifiedTime { get; set; }
    }

}
