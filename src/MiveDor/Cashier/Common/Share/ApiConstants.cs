/*
 * Declares ApiConstants as an empty public class with no members.
 */
namespace MiveDor.Cashier.Common.Share
{
    public class ApiConstants
    { 
    }
}
