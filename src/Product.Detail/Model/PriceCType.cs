/*
 * Plain data holders pairing an Id and display Name with an IsCheck flag.
 */
namespace Product.Detail.Model
{
    public class PriceChangeType
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public bool IsCheck { get; set; }
    }
    /// <summary>
    /// Same three properties as PriceChangeType, but not derived from it.
    /// </summary>
    public class ComboBoxInfo
    {
       
        public string Id { get; set; }
        public string Name { get; set; }
        public bool IsCheck { get; set; }
    }
  


}
