/*
 * Plain data holders for a member-card template's provider, app and template identifiers, and for
 * a merchant's user id, tenant code and store code.
 */
namespace MiveDor.Cashier.Infrastructure.Global
{
    public class MemberCardTemplateModel
    {
        public string provider_id { set; get; }
        public string appId { set; get; }
        public string template_id { set; get; }
    }

    public class MerchantInfoModel
    {

        public long userId { set; get; }
        public string tenantCode { set; get; }

        public string storeCode { set; get; }
    }

}
