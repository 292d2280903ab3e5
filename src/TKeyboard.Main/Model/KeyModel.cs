using PropertyChanged;
using TKeyboard.Main.Enum;

namespace TKeyboard.Main.Model
{
    /// <summary>
    /// 键盘上的一个按键
    /// </summary>
    [AddINotifyPropertyChangedInterface]
    public class KeyModel
    {
        /// <summary>
        /// 按键内容(发送的文本或键名)
        /// </summary>
        public string Content { get; set; }

        /// <summary>
        /// 按键类型
        /// </summary>
        public KeyType KeyType { get; set; }

        /// <summary>
        /// 切换键的选中状态(中英文切换键选中为中文)
        /// </summary>
        public bool IsChecked { get; set; }
    }
}
