/*
 * Empty marker interface letting SendMessageEvent carry any implementing model, such as ModelData.
 */
namespace MiveDor.Cashier.Core.Interface
{
    public interface IBaseModel
    {
    }
}
