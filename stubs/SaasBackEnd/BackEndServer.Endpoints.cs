// Stand-in for the SaaS back end: the endpoint groups the server serves. A new group is a static
// class with Register(BackEndServer) that Maps its paths; add its Register call here.
namespace SaasBackEnd
{
    public sealed partial class BackEndServer
    {
        private void RegisterEndpoints()
        {
            LoginEndpoints.Register(this);
            ActivationEndpoints.Register(this);
            DownloadEndpoints.Register(this);
            MemberEndpoints.Register(this);
            OnceCardEndpoints.Register(this);
            CouponPackageEndpoints.Register(this);
            CouponEndpoints.Register(this);
            PlusEndpoints.Register(this);
            GoodsEndpoints.Register(this);
            StockRecordEndpoints.Register(this);
            StockWarningEndpoints.Register(this);
            ProductLibraryEndpoints.Register(this);
            ReportEndpoints.Register(this);
            SaleEndpoints.Register(this);
            DeviceEndpoints.Register(this);
            RefundEndpoints.Register(this);
            AssistantEndpoints.Register(this);
        }
    }
}
