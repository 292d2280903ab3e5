/*
 * Gives each class T one lazily created instance through Instance. Lazy's default thread-safe mode
 * creates it only once, even when several threads access it first at the same time.
 */
using System;

namespace MiveDor.Cashier.Infrastructure.DesignPatterns
{
    public class Singleton<T> where T : class ,new()
    {
        private static readonly Lazy<T> _lazyT;

        static Singleton()
        {

            _lazyT = new Lazy<T>(() => new T());
        }

        /// <summary>
        /// 单例实体
        /// </summary>
        /// <value>
        /// The instance.
        /// </value>
        public static T Instance => _lazyT.Value;
    }
}
