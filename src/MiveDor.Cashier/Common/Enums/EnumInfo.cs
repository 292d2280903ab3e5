/*
 * Plain data holder pairing an enum entry's code, numeric value, display name and sort order.
 */
namespace MiveDor.Cashier.Common.Enums
{
    public class EnumInfo
    {

        public string Code { get; set; }


        public int Value { get; set; }


        public string Name { get; set; }


        public int Order { get; set; }
    }
}
