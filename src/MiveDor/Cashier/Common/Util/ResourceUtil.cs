/*
 * Static pass-throughs that turn a product image field into a loadable address and an address into
 * a bitmap. The work is done by UserContextHelper and by the UI-layer class of the same name.
 */
using System.Windows.Media.Imaging;
using MiveDor.Cashier.Service.Common.Context;

namespace MiveDor.Cashier.Common.Util
{
    /// <summary>
    /// 商品图片地址与图片资源
    /// </summary>
    public static class ResourceUtil
    {
        /// <summary>
        /// 商品缺省图片
        /// </summary>
        public const string DefaultProductImagePack = "pack://application:,,,/MiveDor.Cashier.UI;component/Images/Default/pIcon.png";

        /// <summary>
        /// 商品图片(OSS相对路径或网络地址)转为界面可加载的地址：相对路径拼上OSS地址，开启本地缓存时为缓存地址；为空时为缺省图片
        /// </summary>
        public static string BuildOssmapImageUrl(this string url)
        {
            return UserContextHelper.GetProductImageAbsoluteUriWithDefault(url);
        }

        /// <summary>
        /// 由图片地址（pack 地址、本地文件或网络地址）生成图片，地址为空或本地文件不存在时返回 null
        /// </summary>
        public static BitmapImage BuilditmapImage(string path)
        {
            // Fully qualified because this class shares its name with the UI one; an unqualified
            // call would bind to this method and recurse without end.
            return UI.Util.ResourceUtil.BuilditmapImage(path);
        }
    }
}
