/*
 * PriceTagManager counts this result as a success only when success is true and code equals 200.
 */
namespace MiveDor.Cashier.Service.ElectronicPriceTag
{
    public class PriceTagResult
    {
        //BatchUpdateData的返回结果
        public string code { get; set; }
        public string result { get; set; }
        public bool success { get; set; }
    }

}
