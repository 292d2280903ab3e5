/*
 * One counted product in an inventory check, with its post-check quantity held as text.
 */
namespace Product.Stock.Model
{
    public class InvCheckItem
    {
        public string CheckAfterQuantity { get; set; }
        public string ProductName { get; set; }
    }
}
