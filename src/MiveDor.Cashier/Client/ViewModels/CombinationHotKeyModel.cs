/*
 * Holds one combination hotkey as WPF key values: a primary key, its modifier keys and an integer
 * business type, all set together through the constructor.
 */
using System.Windows.Input;

namespace MiveDor.Cashier.Client.ViewModels
{
    public class CombinationHotKeyModel
    {
        /// <summary>
        /// 主键
        /// </summary>
        public Key primaryKey { get; set; }

        /// <summary>
        /// 组合键
        /// </summary>
        public ModifierKeys combinKey { get; set; }

        /// <summary>
        /// 业务类型
        /// </summary>
        public int bsType { get; set; }

        /// <summary>
        /// The modifier flags may be combined, and ModifierKeys.None leaves the primary key alone.
        /// </summary>
        public CombinationHotKeyModel(int bsType, Key key, ModifierKeys modifierKeys)
        {
            this.bsType = bsType;
            this.primaryKey = key;
            this.combinKey = modifierKeys;
        }
    }
}
