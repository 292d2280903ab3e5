/*
 * Looks up the public IP with its province, city and district from a web IP lookup service and
 * maps the JSON reply onto a GeoInfo.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Service.Hub.Geo.Model;
using MiveDor.Cashier.Infrastructure.Http;
using MiveDor.Cashier.Infrastructure.Extensions;

namespace MiveDor.Cashier.Service.Hub.Geo
{
    public static class GeoLocationUtil
    {
        public static GeoInfo GetGeoInfo()
        {
            // An empty reply already throws inside the lookup; this turns a null result into the
            // same kind of ServiceException.
            var geoInfo = GetGeoInfoUsingPcOnline() ??
                          throw new ServiceException("获取地理位置信息失败");
            return geoInfo;
        }


        private static GeoInfo GetGeoInfoUsingPcOnline()
        {
            var headers = new Dictionary<string, string>
            {
                {
                    "User-Agent",
                    "Mozilla/5.0 (Macintosh; Intel Mac OS X 10_15_7) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/122.0.0.0 Safari/537.36"
                }
            };
            var res =
                HttpRequestUtil.Get("http://whois.pconline.com.cn/ipJson.jsp?json=true", null, headers);
            if (res.IsNullOrEmpty())
            {
                throw new ServiceException("返回内容为空");
            }
            // The reply is parsed as a JSON object and its pro, city, region and ip fields are
            // read through GetEnsured.
            var resJo = JObject.Parse(res);
            var region = resJo.GetEnsured("region", null).ToString();
            // An empty region becomes 全市 and Place is always 全区县; Lng and Lat are never filled.
            var geo = new GeoInfo()
            {
                Province = resJo.GetEnsured("pro", null).ToString(),
                City = resJo.GetEnsured("city", null).ToString(),
                Region = region.IsNotNullAndEmpty() ? region : "全市",
                Place = "全区县",
                Ip = resJo.GetEnsured("ip", null).ToString()
            };
            return geo;
        }
    }
}
