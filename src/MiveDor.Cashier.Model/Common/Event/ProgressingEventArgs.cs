/*
 * Progress report object: a percentage, a state text and a success flag, plus the derived
 * ProgressDescription ("N%") and IsCompleted (value equal to 100). Its setters notify only on a
 * real change. The static factories build common shapes. FromProgress clamps out-of-range input to
 * 0. Failed, Success and Completed all set 100, so IsCompleted is true, and differ in the success
 * flag and text. OnlyState uses -1 as a marker meaning no progress value. The ProgressValue setter
 * does no range check, so callers such as ProgressingEventHelper may store any integer.
 */
using MiveDor.Cashier.Infrastructure.Model;

namespace MiveDor.Cashier.Model.Common.Event
{
    public class ProgressingEventArgs : BaseModel
    {
        /// <summary>
        /// Starts at 0, so a new instance reads "0%" and is not completed.
        /// </summary>
        private int _progressValue;

        /// <summary>
        ///     进度值（百分比，最大100）
        /// </summary>
        public int ProgressValue
        {
            get { return _progressValue; }
            set
            {
                if (_progressValue == value)
                {
                    return;
                }

                _progressValue = value;
                // ProgressDescription and IsCompleted are computed from ProgressValue, so they are
                // notified together with it, or bound views would show stale values.
                OnPropertyChanged("ProgressDescription");
                OnPropertyChanged("IsCompleted");
                OnPropertyChanged("ProgressValue");
            }
        }

        /// <summary>
        ///     进度描述（百分比）
        /// </summary>
        public string ProgressDescription => $"{ProgressValue}%";

        private string _state;

        /// <summary>
        ///     当前正在执行的任务信息或完成提示
        /// </summary>
        public string State
        {
            get { return _state; }
            set
            {
                // string.Equals handles null on either side, so setting null twice raises nothing.
                if (string.Equals(_state, value))
                {
                    return;
                }

                _state = value;
                OnPropertyChanged("State");
            }
        }

        /// <summary>
        ///     是否结束
        /// </summary>
        public bool IsCompleted => ProgressValue == 100;

        private bool _isCompletedSuccess;

        /// <summary>
        ///     完成状态成功（是否异常）
        /// </summary>
        public bool IsCompletedSuccess
        {
            get { return _isCompletedSuccess; }
            set
            {
                if (_isCompletedSuccess == value)
                {
                    return;
                }

                _isCompletedSuccess = value;
                OnPropertyChanged("IsCompletedSuccess");
            }
        }

        /// <summary>
        ///     根据进度创建对象
        /// </summary>
        /// <param name="progress">任务进度，0~100</param>
        /// <returns></returns>
        public static ProgressingEventArgs FromProgress(int progress)
        {
            // Only 0..100 is kept. For example, 150 or -5 both become 0.
            return new ProgressingEventArgs
            {
                ProgressValue = (progress > -1 && progress <= 100) ? progress : 0,
            };
        }

        /// <summary>
        ///     创建失败结束的对象
        /// </summary>
        /// <param name="errorMessage">错误描述信息</param>
        /// <returns></returns>
        public static ProgressingEventArgs Failed(string errorMessage)
        {
            // IsCompleted is true through ProgressValue 100, while IsCompletedSuccess stays false,
            // marking a failed finish.
            return new ProgressingEventArgs
            {
                ProgressValue = 100,
                IsCompletedSuccess = false,
                State = errorMessage
            };
        }

        /// <summary>
        ///     创建成功结束的对象
        /// </summary>
        /// <returns></returns>
        public static ProgressingEventArgs Success()
        {
            return new ProgressingEventArgs
            {
                IsCompletedSuccess = true,
                State = "成功",
                ProgressValue = 100
            };
        }

        /// <summary>
        ///     创建完成结束的对象
        /// </summary>
        /// <returns></returns>
        public static ProgressingEventArgs Completed()
        {
            return new ProgressingEventArgs
            {
                ProgressValue = 100,
                IsCompletedSuccess = true,
                State = "任务执行结束"
            };
        }

        /// <summary>
        ///     仅设置当前状态
        /// </summary>
        /// <param name="state">当前状态</param>
        /// <returns></returns>
        public static ProgressingEventArgs OnlyState(string state)
        {
            // A value of -1 keeps IsCompleted false, but ProgressDescription would read "-1%".
            // Success is set to true so a state-only message does not look like a failure.
            return new ProgressingEventArgs
            {
                ProgressValue = -1,
                IsCompletedSuccess = true,
                State = state
            };
        }
    }
}
