/*
 * Card carrier kinds. IC, Magnetic and Barcode implicitly take 1, 2 and 3.
 */
namespace MiveDor.Cashier.Model.Enums
{
    /// <summary>
    /// 卡载体类型（实体卡关联外部物理卡的类型）
    /// </summary>
    public enum PhysicalCardMedia
    {
        Electronic = 0,
        IC,
        Magnetic,
        Barcode
    }
}
