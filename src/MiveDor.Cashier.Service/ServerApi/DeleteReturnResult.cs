/*
 * Holds a string code and a message returned by a delete call.
 */
namespace MiveDor.Cashier.Service.ServerApi
{
    /// <summary>
    /// 删除操作返回结果
    /// </summary>
    public class DeleteReturnResult
    {
        public string Code { get; set; }

        public string Msg { get; set; }
    }
}
