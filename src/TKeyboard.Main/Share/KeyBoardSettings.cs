namespace TKeyboard.Share
{
    /// <summary>
    /// 键盘运行期设置(进程内共享一份)
    /// </summary>
    public class KeyBoardSettings
    {
        public static KeyBoardSettings Instance { get; } = new KeyBoardSettings();

        private KeyBoardSettings()
        {
        }

        /// <summary>
        /// 是否已提示过安装中文输入法
        /// </summary>
        public bool IsShowMessage { get; set; }
    }
}
