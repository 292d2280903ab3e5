/*
 * Carries the activation code and shop details. Null contact and phone values are sent as empty
 * strings.
 */
namespace MiveDor.Cashier.Service.Hub.Ai.Model
{
    public class AiActivateParam
    {
        public string ActivateCode { get; set; }
        public string ShopName { get; set; }
        public string ShopContact { get; set; }
        public string ShopContactPhone { get; set; }
    }
}
