/*
 * Usage states numbered by position: Unused 0, Used 1, Expired 2, Discarded 3.
 */
namespace MiveDor.Cashier.Model.Enums
{
    public enum ArticleUseStatus
    {
        Unused,
        Used,
        Expired,
        Discarded
    }
}
