/*
 * An advertisement item for the secondary screen, registered through DownloadDataMeta under the
 * data code ViceScreenAd. It carries a title, media type, images, planned and played quantities, a
 * remaining time and related vending ids. Every member is a plain property, and none of them is
 * validated.
 */
using MiveDor.Cashier.Infrastructure.Attr;
using MiveDor.Cashier.Infrastructure.Model.Sync;

namespace MiveDor.Cashier.Model.DbEntity
{
    [DownloadDataMeta(DataCode = "ViceScreenAd", DataName = "副屏广告",
        ApiPath = "system/viceScreen/incremental/uploadAdInfo")]
    public class PosViceScreenAd : DownloadItem
    {
        public string title { get; set; }

        /// <summary>
        /// 媒体类型 image 图片  video 视频
        /// </summary>
        public string mediaType { get; set; }

        public string images { get; set; }

        /// <summary>
        /// 贩卖机广告id，在 sys_ad 表
        /// </summary>
        public string adId { get; set; }

        /// <summary>
        /// preQuantity and playQuantity are independent ints, and nothing here keeps one within the
        /// other.
        /// </summary>
        public int preQuantity { get; set; }
        public int playQuantity { get; set; }

        public int OperateType { get; set; }

        /// <summary>
        /// remainTime is a string, so any arithmetic on it needs parsing first.
        /// </summary>
        public string remainTime { get; set; }
        /// <summary>
        /// 贩卖机货道号，在 sys_slot 表
        /// </summary>
        public int slotId { get; set; }

        /// <summary>
        /// 贩卖机广告媒体id
        /// </summary>
        public int mediaId { get; set; }

        public string backingImage { get; set; }

        public string modifyDate { get; set; }

        public string merchantNo { get; set; }
    }
}
