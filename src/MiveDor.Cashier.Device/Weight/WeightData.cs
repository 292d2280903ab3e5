/*
 * Holds one scale reading, made of a status, the goods weight and a total weight, with value
 * equality over all three so readings can be compared or hashed. The static constructor builds the
 * shared Error and NoWeight readings once. FromWeightAutoStableFirst derives a status from the
 * sign of a weight alone.
 */
using System;
using MiveDor.Cashier.Common.Global;

namespace MiveDor.Cashier.Device.Weight
{
    /// <summary>
    /// 秤的重量数据
    /// </summary>
    public class WeightData : IEquatable<WeightData>
    {
        /// <summary>
        /// 秤读取出错
        /// </summary>
        public static WeightData Error;
        /// <summary>
        /// 秤没有重量
        /// </summary>
        public static WeightData NoWeight;
        /// <summary>
        /// 重量状态
        /// </summary>
        public WeightStatus Status { get; set; }
        /// <summary>
        /// 商品重量
        /// </summary>
        public decimal Weight { get; set; }
        /// <summary>
        /// 总重量
        /// </summary>
        public decimal TWeight { get; set; }

        static WeightData()
        {
            // Both shared readings have zero weights and differ only in Status, so Equals tells
            // them apart.
            Error = new WeightData { Status = WeightStatus.Error, Weight = 0, TWeight = 0 };
            NoWeight = new WeightData { Status = WeightStatus.Normal, Weight = 0, TWeight = 0 };

        }

        public WeightData()
        { }

        /// <summary>
        /// TWeight keeps its default of 0 here.
        /// </summary>
        public WeightData(WeightStatus status, decimal weight)
        {
            this.Status = status;
            this.Weight = weight;
        }

        public WeightData(WeightStatus status, decimal weight, decimal tweight)
        {
            this.Status = status;
            this.Weight = weight;
            this.TWeight = tweight;
        }
        /// <summary>
        /// 根据重量创建重量数据。
        /// <para>当重量大于零，则认为稳定。</para>
        /// </summary>
        public static WeightData FromWeightAutoStableFirst(decimal weight)
        {
            WeightData d = new WeightData();
            d.Weight = weight;
            // For example, 1.25 gives Stable, 0 gives Normal and -0.5 gives Unstable; TWeight
            // stays 0 in every case.
            if (weight > 0)
            {
                d.Status = WeightStatus.Stable;
            }
            else if (weight == 0)
            {
                d.Status = WeightStatus.Normal;
            }
            else
            {
                d.Status = WeightStatus.Unstable;
            }
            return d;
        }

        public bool Equals(WeightData other)
        {
            if (other == null)
                return false;

            // Same instance is equal without comparing fields.
            if (object.ReferenceEquals(this, other))
                return true;

            return (this.Status == other.Status
                && this.Weight == other.Weight
                && this.TWeight == other.TWeight);
        }


        public override bool Equals(object obj)
        {
            // An obj that is not a WeightData becomes null through the cast, so the result is
            // false.
            return this.Equals(obj as WeightData);
        }

        public override int GetHashCode()
        {
            // Hashes the same three fields that Equals compares, so equal readings get equal
            // hashes.
            return (Status, this.Weight, this.TWeight).GetHashCode();
        }
    }
}
