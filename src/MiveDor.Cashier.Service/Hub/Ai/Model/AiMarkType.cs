/*
 * Two marking sources, FromMatched and ManualSearch, with explicit values 2 and 4.
 */
namespace MiveDor.Cashier.Service.Hub.Ai.Model
{
    public enum AiMarkType
    {
        FromMatched = 2,
        ManualSearch=4
    }
}
