/*
 * Include is 0, which is also the default, and Exclude is 1.
 */
namespace MiveDor.Cashier.Model.Enums
{
    /// <summary>
    /// 包含与排除
    /// </summary>
    public enum InclusionType
    {
        Include = 0,
        Exclude = 1
    }
}
