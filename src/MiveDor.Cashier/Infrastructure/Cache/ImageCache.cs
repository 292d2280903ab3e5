/*
 * Keeps up to 100 images by URI as weak references, so the garbage collector can still reclaim
 * them. A linked list holds the keys in order from least to most recently used.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media.Imaging;

namespace MiveDor.Cashier.Infrastructure.Cache
{
    public class ImageCache
    {
        private static readonly Dictionary<string, WeakReference> _weakCache = new Dictionary<string, WeakReference>();
        private static readonly LinkedList<string> _lruList = new LinkedList<string>();
        private const int MaxCacheCount = 100;

        public static BitmapImage GetImage(string uri)
        {
            // An image that has been collected counts as a miss and returns null, but its key
            // stays in both collections.
            if (_weakCache.TryGetValue(uri, out WeakReference weakRef) && weakRef.IsAlive)
            {
                // 更新LRU顺序
                _lruList.Remove(uri);
                _lruList.AddLast(uri);
                return (BitmapImage)weakRef.Target;
            }
            return null;
        }

        public static void AddImage(string uri, BitmapImage image)
        {
            // At the limit, the head of the list (the least recently used key) is dropped from
            // both collections before the new image is added.
            if (_lruList.Count >= MaxCacheCount)
            {
                // 淘汰最久未使用的项
                string lruKey = _lruList.First.Value;
                _weakCache.Remove(lruKey);
                _lruList.RemoveFirst();
            }

            _weakCache[uri] = new WeakReference(image);
            _lruList.AddLast(uri);
        }
    }
}
