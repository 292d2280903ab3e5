/*
 * Keeps one percentage that stays within 0 to 100. Increase adds a signed delta. IncreaseTo only
 * moves forward and ignores targets below the current value. IncreaseToComplete jumps to 100. All
 * three return the value after clamping. Increase can lower the value with a negative delta, but
 * IncreaseTo never can.
 */
namespace MiveDor.Cashier.Model.Common.Event.Progressing
{
    /// <summary>
    /// 进度计数器
    /// </summary>
    public class ProgressCounter
    {
        /// <summary>
        ///     当前进度
        /// </summary>
        private int _current;

        /// <summary>
        ///     递增
        /// </summary>
        /// <param name="delta">增量</param>
        /// <returns></returns>
        public int Increase(int delta)
        {
            // A negative delta is allowed. For example, current 10 with delta -30 gives -20, and
            // the clamp turns that into 0.
            var next = _current + delta;
            return IncreaseToInternal(next);
        }

        private int IncreaseToInternal(int next)
        {
            // Clamps into 0..100. For example, current 90 with delta 20 gives 110, which is stored
            // as 100.
            if (next <= 0)
            {
                _current = 0;
            }
            else if (next > 100)
            {
                _current = 100;
            }
            else
            {
                _current = next;
            }
            return _current;
        }

        /// <summary>
        ///     进度递进到指定值（大于当前值时有效）
        /// </summary>
        /// <param name="next">目标值</param>
        /// <returns></returns>
        public int IncreaseTo(int next)
        {
            // A target below the current value leaves it unchanged and returns it. An equal target
            // passes through and is stored again.
            if (next < _current)
            {
                return _current;
            }

            return IncreaseToInternal(next);
        }

        /// <summary>
        ///     进度递进到100%
        /// </summary>
        /// <returns></returns>
        public int IncreaseToComplete()
        {
            return IncreaseTo(100);
        }
    }
}
