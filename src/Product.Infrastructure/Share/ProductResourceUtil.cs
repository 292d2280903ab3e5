/*
 * Passes image URLs straight to ResourceUtil.BuildOssmapImageUrl and returns its result unchanged.
 */
using MiveDor.Cashier.Common.Util;
using System;

namespace Product.Infrastructure.Share
{
    public class ProductResourceUtil
    {
        public static String BuildOssmapImageUrl(String url)
        {
            return ResourceUtil.BuildOssmapImageUrl(url);
        }
    }
}
