namespace Product.Infrastructure.Utils
{
    /// <summary>
    ///  导入验证类
    /// </summary>
    public class ValidationResult
    {
        /// <summary>
        /// Result tells whether the import check passed, and Msg carries the text to show for it;
        /// neither value is checked here.
        /// </summary>
        public ValidationResult(bool result, string message)
        {
            this.Result = result;
            this.Msg = message;
        }

        /// <summary>
        /// 验证结果
        /// </summary>
        public bool Result { get; set; }

        /// <summary>
        /// 消息
        /// </summary>
        public string Msg { get; set; }

    }
}
