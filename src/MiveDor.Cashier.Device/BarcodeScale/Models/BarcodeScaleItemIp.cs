/*
 * Plain data record for one IP endpoint of a barcode scale entry. Its test and submit status texts
 * start at their not-tested and not-downloaded defaults until set.
 */
namespace MiveDor.Cashier.Device.BarcodeScale.Models
{
    public class BarcodeScaleItemIp
    {
        public string Id { get; set; }

        public string BarcodeScaleItemId { get; set; }

        public string TenantId { get; set; }

        public string IpAddress { get; set; }

        public string Port { get; set; }

        public string Memo { get; set; }

        public string TestStatus { get; set; } = "未测试";

        public string SubmitStatus { get; set; } = "未下传";

        public string Ext1 { get; set; }

        public string Ext2 { get; set; }

        public string Ext3 { get; set; }
    }
}
