/*
 * Plays files through the Windows MCI command-string interface. PlayAsync starts an STA background
 * thread that takes the playobj lock and runs PlayWait's open, set-volume, play-and-wait and close
 * commands. Because of the lock, sounds queue one after another instead of overlapping. Failed MCI
 * commands are logged with text from mciGetErrorString, at most once per play.
 */
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using NLog;

namespace MiveDor.Cashier.Infrastructure.Sound
{
    public class MCIPlayer : IPlayer
    {
        private static readonly Logger _logger = NLog.LogManager.GetCurrentClassLogger();

        [DllImport("winmm.dll", EntryPoint = "mciSendString")]
        public static extern int mciSendString(string command, string returnString, int returnSize, nint hwndCallback);

        [DllImport("winmm.dll", EntryPoint = "mciGetErrorString")]
        public static extern bool mciGetErrorString(int fdwError, System.Text.StringBuilder lpszErrorText, int cchErrorText);

        private static System.Windows.Media.MediaPlayer _mediaPlayer = new System.Windows.Media.MediaPlayer();
        private static readonly object lockObj = new object();
        private static readonly object playobj = new object();

        static SynchronizationContext _syncContext = SynchronizationContext.Current;

        /// <summary>
        /// PlayWait resets this at the start. After the first failing step logs, LogMciError skips
        /// every later step of the same play, so only the first failure is logged.
        /// </summary>
        private static bool _isWriteLog = false;

        private void PlayWait(string file)
        {
            var stringBuilder = new System.Text.StringBuilder();
            var len = 100;
            _isWriteLog = false;
            try
            {
                // The alias "media" is fixed, so only one file can be open at a time. The playobj
                // lock in PlayAsync ensures that.
                var resultOpen = mciSendString("open \"" + file + "\" type mpegvideo alias media", null, 0, System.IntPtr.Zero);
                if (resultOpen != 0)
                {
                    LogMciError(resultOpen, "MciOpen", file, stringBuilder, len);
                    _isWriteLog = true;
                }
                // _volume is multiplied by 10, so the default 100 sends volume 1000 and 50 sends
                // 500.
                var resultVolume = mciSendString($"setaudio media volume to {_volume * 10}", null, 0, System.IntPtr.Zero);
                if (resultVolume != 0)
                {
                    LogMciError(resultVolume, "MciVolume", file, stringBuilder, len);
                    _isWriteLog = true;
                }
                // The wait flag makes this call block until playback finishes. The thread holds
                // playobj meanwhile, which delays the next queued sound.
                var resultPlay = mciSendString("play media wait", null, 0, System.IntPtr.Zero);
                if (resultPlay != 0)
                {
                    LogMciError(resultPlay, "MciPlay", file, stringBuilder, len);
                    _isWriteLog = true;
                }
            }
            finally
            {
                // Close runs in finally, even when open failed or a command threw, so the alias is
                // released for the next play.
                var resultClose = mciSendString("close media", null, 0, System.IntPtr.Zero);
                if (resultClose != 0)
                {
                    LogMciError(resultClose, "MciClose", file, stringBuilder, len);
                    _isWriteLog = true;
                }
            }
        }

        private static void LogMciError(int errorCode, string action, string file, System.Text.StringBuilder stringBuilder, int len)
        {
            // Only the first error of a play reaches the log. stringBuilder receives up to len
            // characters of the MCI error text.
            if (_isWriteLog)
                return;
            mciGetErrorString(errorCode, stringBuilder, len);
            _logger.Info($"{action}出错,错误码:{errorCode}，错误原因:{stringBuilder}，文件路径{file}");
        }

        public async Task PlayAsync(string file)
        {
            // Each call starts a new thread and returns at once, so callers do not wait for
            // playback to finish.
            var thread = new System.Threading.Thread(() =>
            {
                lock (playobj)
                {
                    PlayWait(file);
                }
            });
            thread.SetApartmentState(System.Threading.ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// A percentage that PlayWait reads when the next play starts.
        /// </summary>
        private int _volume = 100;

        public void SetVolume(int Volume)
        {
            this._volume = Volume;
        }
    }
}
