/*
 * Holds process-wide settings for the weighing module: flags for supplier name replacement, full
 * item download, G100_use_durableFlag and how display scales obtain their model, plus the branch
 * name and address. The constructor is private, so GetContextSettings creates one instance on its
 * first call and reuses it afterwards. WriteTxtLog does not touch that state: it appends an
 * exception report to a daily text file under the application directory and swallows any failure
 * while doing so.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;

namespace MiveDor.Cashier.Device.Weight
{
    public class ContextSetting
    {
        /// <summary>
        /// Public, so the cached instance can also be read or replaced directly instead of through
        /// GetContextSettings.
        /// </summary>
        public static ContextSetting _contextSettings;

        /// <summary>
        /// 调整供应商名称
        /// </summary>
        private bool _isReplaceSup_name = false;

        /// <summary>
        /// 是否下载所有商品信息
        /// </summary>
        private bool _isDownloadAllItemInfo = false;

        private bool _G100_use_durableFlag = false;

        /// <summary>
        /// 带屏秤获取型号两种方式，true：使用获取到的返回值，false：调用curWeightBalance.GetModel的值
        /// </summary>
        private bool _ScaleOtherGetModel = false;

        /// <summary>
        /// 调整供应商名称
        /// </summary>
        public bool IsReplaceSup_name
        {
            get { return _isReplaceSup_name; }
            set { _isReplaceSup_name = value; }
        }

        public bool IsDownloadAllItemInfo
        {
            get { return _isDownloadAllItemInfo; }
            set { _isDownloadAllItemInfo = value; }
        }

        public bool G100_use_durableFlag
        {
            get { return _G100_use_durableFlag; }
            set { _G100_use_durableFlag = value; }
        }

        public bool ScaleOtherGetModel
        {
            get { return _ScaleOtherGetModel; }
            set { _ScaleOtherGetModel = value; }
        }

        /// <summary>
        /// Both branch fields start as empty strings, so readers get empty text rather than null
        /// until a value is assigned.
        /// </summary>
        private string _branchAddress = string.Empty;
        private string _branchName = string.Empty;
        public string BranchAddress
        {
            get { return _branchAddress; }
            set { _branchAddress = value; }
        }
        public string BranchName
        {
            get { return _branchName; }
            set { _branchName = value; }
        }
        /// <summary>
        /// 构造函数定义为private，使不能引用构造函数生成实例
        /// </summary>
        private ContextSetting()
        {
        }

        /// <summary>
        /// Creates the instance on the first call and returns that same object on later calls,
        /// unless _contextSettings has been replaced or cleared in between.
        /// </summary>
        public static ContextSetting GetContextSettings()
        {
            if (_contextSettings == null)
            {
                _contextSettings = new ContextSetting();
            }
            return _contextSettings;
        }

        #region 将错误信息写入本地文件---WriteTxtLog

        /// <summary>
        /// 将异常记录到文本文件中
        /// 默认程序目录下的ErrLog文件夹
        /// </summary>
        /// <param name="ex"></param>
        /// <returns></returns>
        public static void WriteTxtLog(Exception ex)
        {
            // A null exception writes nothing and does not create the log folder.
            if (ex == null)
            {
                return;
            }
            try
            {
                StringBuilder sb = new StringBuilder();
                // The report holds the local time, exception type, message and stack trace, then
                // the same three items for the first inner exception only; deeper inner exceptions
                // are not written.
                sb.Append("应用程序出现异常的时间：");
                sb.Append(DateTime.Now.ToString());
                sb.Append("\r\n异常类型：");
                sb.Append(ex.GetType().Name);
                sb.Append("\r\n异常消息：");
                sb.Append(ex.Message);
                sb.Append("\r\n调用堆栈：");
                sb.Append(ex.StackTrace);
                if (ex.InnerException != null)
                {
                    sb.Append("\r\nInnerException异常类型：");
                    sb.Append(ex.InnerException.GetType().Name);
                    sb.Append("\r\n异常消息：");
                    sb.Append(ex.InnerException.Message);
                    sb.Append("\r\n调用堆栈：");
                    sb.Append(ex.InnerException.StackTrace);
                }
                // The folder name is appended directly to ApplicationBase, so the path depends on
                // ApplicationBase ending with a directory separator.
                string errlogfile =
                    String.Format("{0}ErrLog", AppDomain.CurrentDomain.SetupInformation.ApplicationBase);
                if (!Directory.Exists(errlogfile))
                {
                    Directory.CreateDirectory(errlogfile);
                }
                // Each day gets its own file, named ErrLog followed by the date in yyyyMMdd form.
                // FileMode.Append creates the file if it is missing and otherwise writes at its
                // end, so reports from the same day accumulate.
                using (
                    FileStream stream = new FileStream(
                        string.Format("{0}\\ErrLog{1}.txt", errlogfile, DateTime.Now.ToString("yyyyMMdd")),
                        FileMode.Append, System.IO.FileAccess.Write))
                {
                    // Text is written in the GB2312 code page, so the file must be read with that
                    // encoding for the Chinese labels to display correctly.
                    using (StreamWriter writer = new StreamWriter(stream, System.Text.Encoding.GetEncoding("gb2312")))
                    {
                        writer.WriteLine(sb.ToString());
                        // A dashed line follows each report to separate entries within the day's
                        // file.
                        writer.WriteLine(
                            "---------------------------------------------------------");
                        writer.Flush();
                        writer.Close();
                        writer.Dispose();
                    }
                    stream.Close();
                    stream.Dispose();
                }
            }
            catch (Exception)
            {
            }
        }

        #endregion

    }
}
