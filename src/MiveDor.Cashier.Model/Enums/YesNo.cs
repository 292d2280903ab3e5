/*
 * Yes is 1 and No is 0, so default(YesNo) is No.
 */
namespace MiveDor.Cashier.Model.Enums
{
    public enum YesNo
    {
        Yes = 1,
        No = 0
    }
}
