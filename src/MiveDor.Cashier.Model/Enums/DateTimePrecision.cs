/*
 * Two precisions: Day is 0, the enum's default, and Second is 1.
 */
namespace MiveDor.Cashier.Model.Enums
{
    public enum DateTimePrecision
    {
        Day,
        Second
    }
}
