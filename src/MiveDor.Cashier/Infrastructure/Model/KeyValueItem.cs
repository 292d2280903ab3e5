namespace MiveDor.Cashier.Infrastructure.Model
{
    /// <summary>
    /// 仅在UI dataBinding中使用
    /// </summary>
    public class KeyValueItem
    {
        /// <summary>
        /// Stores both strings as given; null values are allowed.
        /// </summary>
        public KeyValueItem(string key, string value)
        {
            Key = key;
            Value = value;
        }

        /// <summary>
        /// Key
        /// </summary>
        public string Key { get; set; }
        /// <summary>
        /// Value
        /// </summary>
        public string Value { get; set; }
    }
}
