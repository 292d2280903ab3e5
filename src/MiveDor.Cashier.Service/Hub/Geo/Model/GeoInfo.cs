/*
 * Location record with province, city, region, place, IP and coordinates, plus a shared fallback
 * instance.
 */
namespace MiveDor.Cashier.Service.Hub.Geo.Model
{
    /// <summary>
    /// 地理位置信息
    /// </summary>
    public class GeoInfo
    {
        /// <summary>
        /// Fallback returned by GeoLoader when neither a lookup nor a stored value is available; it
        /// is one mutable instance, so changes to it reach every holder.
        /// </summary>
        public static readonly GeoInfo Default = new GeoInfo()
        {
            Province = "广东省",
            City = "深圳市",
            Region = "福田区",
            Place = "全区县",
            Ip = "203.0.113.10"
        };

        public string Province { get; set; }
        public string City { get; set; }
        public string Region { get; set; }
        public string Place { get; set; }
        public string Ip { get; set; }
        public string Lng { get; set; }
        public string Lat { get; set; }

        /// <summary>
        /// Joins the four place parts with dashes and leaves out IP and coordinates; for Default
        /// this yields 广东省-深圳市-福田区-全区县.
        /// </summary>
        public string GetFullAddressWithDash()
        {
            return Province + "-" + City + "-" + Region + "-" + Place;
        }
    }
}
