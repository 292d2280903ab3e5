/*
 * Small static helpers that skip a callback when its input is null or empty and return a default
 * instead, plus a helper that runs a delegate synchronously on the WPF UI thread.
 */
using NLog;
using Product.Infrastructure.Extensions;
using System;
using System.Collections.Generic;

namespace Product.Data.Helper
{
    public class InvocationHelper
    {
        private static readonly NLog.Logger _logger = LogManager.GetCurrentClassLogger();


        /// <summary>
        /// When IsNotNullAndEmpty is false for the input, the getter is never called and a new
        /// empty list is returned. Callers therefore always receive a list, never null, from this
        /// path.
        /// </summary>
        public static List<T> GetListWithEmptyDefault<T, P>(IEnumerable<P> inputParams
            , Func<IEnumerable<P>, List<T>> getter) where T : new()
        {
            if (inputParams.IsNotNullAndEmpty())
            {
                return getter(inputParams);
            }
            else
            {
                return new List<T>();
            }
        }




        /// <summary>
        /// A null input gives default(R) without calling the converter. For a non-nullable value
        /// type T the check never fails, so the converter always runs.
        /// </summary>
        public static R SupplyWithDefault<T, R>(T input, Func<T, R> converter)
        {
            if (input != null)
            {
                return converter(input);
            }

            return default;
        }


        /// <summary>
        /// 在WPF主线程中同步执行委托
        /// </summary>
        /// <param name="action"></param>
        public static void DispatchInUiThread(Action action)
        {
            if (action == null)
            {
                throw new ArgumentNullException(nameof(action));
            }

            // Dispatcher.Invoke blocks the caller until the action has finished on the UI thread.
            // It needs a running WPF Application.
            System.Windows.Application.Current.Dispatcher.Invoke(
               new Action(() => {
                   action();
               }));
        }

    }
}
