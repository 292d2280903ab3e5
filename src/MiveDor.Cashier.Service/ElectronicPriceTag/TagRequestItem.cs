using System.Collections;

namespace MiveDor.Cashier.Service.ElectronicPriceTag
{
    /// <summary>
    /// 上传商品属性的结构（大部分属性为空）
    /// </summary>
    public class TagRequestItem
    {
        /// <summary>
        /// 按顺序标识属性名！！！
        /// 是因为批量上传是一个二维数组，无法明确知道那一位是什么属性
        /// </summary>
        public string[] structure { get; set; }
        /// <summary>
        /// 每一项的各位与structure中的属性名按下标一一对应
        /// </summary>
        public ArrayList batch_list { get; set; }
    }
}
