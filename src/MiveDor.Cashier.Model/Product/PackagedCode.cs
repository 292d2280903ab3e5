/*
 * Plain data holder pairing a packing code and a bar code with their BarCodeType and with decimal
 * amount, quantity and price.
 */
using MiveDor.Cashier.Model.Enums;

namespace MiveDor.Cashier.Model.Product
{
    public class PackagedCode
    {
        public BarCodeType CodeType { get; set; }
        public string PackingCode { get; set; }
        public string Barcode { get; set; }
        public decimal Amount { get; set; }
        public decimal Quantity { get; set; }
        public decimal Price { get; set; }
    }
}
