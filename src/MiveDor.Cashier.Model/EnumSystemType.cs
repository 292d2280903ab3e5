/*
 * System type codes 4 and 13, with -1 for all; POS equals 4.
 */
namespace MiveDor.Cashier.Model
{
    public enum EnumSystemType
    {
        ALL = -1,
        WindowsPOS = 4,
        WindowsPOSPRO = 13,
        //收银机，同WindowsPOS
        POS = WindowsPOS
    }
}
