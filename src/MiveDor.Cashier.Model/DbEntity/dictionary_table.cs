/*
 * Holds one local setting as a string Key and a string Value, with id as the row key.
 */
namespace MiveDor.Cashier.Model.DbEntity
{
    /// <summary>
    /// 本地配置字典（dictionary_table），每个Key一个Value
    /// </summary>
    public class dictionary_table
    {
        public long id { get; set; }

        public string Key { get; set; }

        public string Value { get; set; }
    }
}
