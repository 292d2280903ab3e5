/*
 * Inherits every pos_product_InBalance field and adds a cover image address.
 */
namespace MiveDor.Cashier.Model.DbEntity
{
    public class pos_product_inscale : pos_product_InBalance
    {
        /// <summary>
        /// The image address is a plain string that stays null unless set.
        /// </summary>
        public string coverImageAddress  { get; set; }
    }
}
