using MiveDor.Cashier.Model.Peripheral.Port;
using System;

namespace MiveDor.Cashier.Model.Peripheral.Scale
{
    /// <summary>
    /// 称重电子秤实体类
    /// </summary>
    public class WeightBalance
    {

        /// <summary>
        ///电子秤的类型
        /// </summary>
        public int BalanceType { get; set; }

        /// <summary>
        ///电子秤的名称 
        /// </summary>
        public string BalanceName { get; set; }

        /// <summary>
        ///电子秤的标识 
        /// </summary>
        public string BalanceKey { get; set; }
        /// <summary>
        /// 新加的用于查询电子秤详细设置信息的主键Id,与后台那边的 id 是同一个字段，兼容暂时先用BalanceKey 存取，匹配WeightBalanceId;
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// 称重频率
        /// </summary>
        public int WeightFrequency { get; set; }

        /// <summary>
        /// 电子磅和PC连接的COM信息
        /// </summary>
        public ComInfo WeightComInfo { get; set; }

        /// <summary>
        /// 秤重电子秤握手协议  默认设置为：None
        /// </summary>
        public string Handshake { get; set; } = "None";


        /// <summary>
        ///称重电子秤自带的语音播报是在播音完毕后是否打开钱箱 
        /// </summary>
        public bool OpenCashBox { get; set; }


        /// <summary>
        /// 兼容第一版本中，当选择启用了电子秤时，保存电子秤配置到本地的用法，即选择使用配置的哪个电子秤
        /// </summary>
        [Obsolete("仅兼容旧保存方式使用")]
        public bool IsCurrentUse { get; set; }

        /// <summary>
        /// 电子秤对象(反序列化时再去new对象)
        /// </summary>
        public object PrinterObject { get; set; }

        /// <summary>
        /// 连续称重
        /// </summary>
        public bool IsEnableContinuousWeighing { get; set; }
    }
}
