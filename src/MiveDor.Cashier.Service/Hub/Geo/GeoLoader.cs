/*
 * Resolves the device location by IP once per process and caches it in memory, also persisting
 * each successful lookup under the LastGeoInfo config key. On failure it falls back to the last
 * persisted location, then to GeoInfo.Default. Failures other than WebException count toward a
 * limit; after four counted failures Default is cached without any network call.
 */
using MiveDor.Cashier.Infrastructure.DesignPatterns;
using MiveDor.Cashier.Service.Hub.Geo.Model;
using MiveDor.Cashier.Service.Sys;
using System.Net;
using MiveDor.Cashier.Infrastructure;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;

namespace MiveDor.Cashier.Service.Hub.Geo
{
    public class GeoLoader : Singleton<GeoLoader>
    {
        private const int MaxFetchCount = 3;

        private GeoInfo _geo;
        private int _fetchCount = 0;
        private bool _isLoaded = false;
        private readonly DictionaryService _dictionaryService = new DictionaryService();


        /// <summary>
        /// 加载地理位置信息（通过IP）
        /// </summary>
        public GeoInfo LoadGeoInfo()
        {
            GeoInfo geo = null;
            try
            {
                //通过本地缓存判断时候需要拉取地理位置信息
                if (_isLoaded)
                {
                    return _geo;
                }
                //通过网络尝试加载地理位置信息，达到指定阈值之后不再网络加载
                if (_fetchCount <= MaxFetchCount)
                {
                    geo = GeoLocationUtil.GetGeoInfo();
                    _dictionaryService.SaveConfigJson("LastGeoInfo", geo);
                }
                else
                {
                    geo = GeoInfo.Default;
                }
                // Only a successful lookup or the final Default is cached; the catch path leaves
                // _isLoaded false so the next call tries again.
                _geo = geo;
                _isLoaded = true;
                _fetchCount++;
            }
            catch (System.Exception ex)
            {
                if (!(ex is WebException))
                {
                    _fetchCount++;
                }
                // A failure reading the stored value is swallowed so the original error is still
                // handled and Default can be returned.
                try
                {
                    geo = _dictionaryService.GetConfigModel<GeoInfo>("LastGeoInfo");
                }
                catch
                {
                }
                ExceptionHandler.Handle(ex, "获取设备地理位置信息出错");
            }
            return geo ?? GeoInfo.Default;
        }
    }
}
