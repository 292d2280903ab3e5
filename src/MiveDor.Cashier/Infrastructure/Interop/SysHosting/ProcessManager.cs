/*
 * Runs console commands by starting cmd.exe, writing the command to its standard input and
 * collecting the output, and launches GUI executables while forwarding their error output to the
 * log. The two console runners share the same setup and differ only in how they wait.
 * RunConsoleCmd waits with no limit, while RunConsoleCmdAsync, which is still synchronous, waits
 * at most 15 seconds and then kills the shell and throws. Both return standard output when cmd
 * exits with code 0 and standard error otherwise.
 */
using NLog;
using MiveDor.Cashier.Infrastructure.Helper;
using System;
using System.Diagnostics;
using System.Threading.Tasks;

namespace MiveDor.Cashier.Infrastructure.Interop.SysHosting
{
    public class ProcessManager
    {
        private const string CmdPath = @"C:\Windows\System32\cmd.exe";
        private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

        [Obsolete("此方法存在假死的情况，使用RunConsoleCmdAsync")]
        public static string RunConsoleCmd(string cmd)
        {
            // Appending &exit makes cmd run exit after the command so the process ends; a single &
            // runs it even if the command fails. Trailing ampersands are trimmed first, so "chcp
            // 437&&ipconfig/all&&" becomes "chcp 437&&ipconfig/all&exit".
            cmd = cmd.Trim().TrimEnd('&') + "&exit";
            using (Process p = new Process())
            {
                p.StartInfo.FileName = CmdPath;
                p.StartInfo.UseShellExecute = false;    //是否使用系统外壳程序启动进程 
                p.StartInfo.RedirectStandardInput = true;   //重定向输入
                p.StartInfo.RedirectStandardOutput = true;  //重定向输出
                p.StartInfo.RedirectStandardError = true;   //重定向错误
                p.StartInfo.CreateNoWindow = true;   //设置不显示窗口
                p.Start();
                p.StandardInput.WriteLine(cmd);
                p.StandardInput.AutoFlush = true;

                // Both streams are drained concurrently before waiting, so a full output or error
                // pipe cannot stall the child while this thread waits for it to exit.
                var stdOutTask = p.StandardOutput.ReadToEndAsync();
                var errTask = p.StandardError.ReadToEndAsync();
                p.WaitForExit();
                Task.WaitAll(stdOutTask, errTask);
                string result;
                // Only one stream is returned; when the exit code is nonzero, anything written to
                // standard output is discarded.
                if (p.ExitCode == 0)
                {
                    result = stdOutTask.Result;
                }
                else
                {
                    result = errTask.Result;
                }
                p.Close();
                return result;
            }
        }

        public static string RunConsoleCmdAsync(string cmd)
        {
            cmd = cmd.Trim().TrimEnd('&') + "&exit";
            using (Process p = new Process())
            {
                p.StartInfo.FileName = CmdPath;
                p.StartInfo.UseShellExecute = false;    //是否使用系统外壳程序启动进程 
                p.StartInfo.RedirectStandardInput = true;   //重定向输入
                p.StartInfo.RedirectStandardOutput = true;  //重定向输出
                p.StartInfo.RedirectStandardError = true;   //重定向错误
                p.StartInfo.CreateNoWindow = true;   //设置不显示窗口
                p.Start();
                p.StandardInput.WriteLine(cmd);
                p.StandardInput.AutoFlush = true;

                var stdOutTask = p.StandardOutput.ReadToEndAsync();
                var errTask = p.StandardError.ReadToEndAsync();
                
                //超时机制，完美解决进程假死问题。
                //否则按原有逻辑，使用p.WaitForExit(xx); 无效
                if (!p.WaitForExit(15000))
                {
                    // After 15 seconds cmd.exe itself is killed before throwing, so the caller
                    // gets TimeoutException instead of a hung thread; Kill without arguments does
                    // not end processes cmd started.
                    p.Kill();
                    throw new TimeoutException("执行命令超时");
                }

                // Reached only after the process has exited, so both reads finish once the pipes
                // close.
                Task.WaitAll(stdOutTask, errTask);

                string result;
                if (p.ExitCode == 0)
                {
                    result = stdOutTask.Result;
                }
                else
                {
                    result = errTask.Result;
                }

                return result;
            }
        }
        
        /// <summary>
        /// Starts the executable without a shell, brings its main window forward if the start
        /// succeeded, logs each line it writes to standard error, and blocks the calling thread
        /// until the program exits.
        /// </summary>
        public static void RunGuiExe(string fullFileName, string args = "", bool topmost = false)
        {
                        
            ProcessStartInfo psi = new ProcessStartInfo
                                   {
                                       FileName = fullFileName,   //exe全路径
                                       Arguments = args,
                                       UseShellExecute = false,   //不启用shell启动进程
                                       CreateNoWindow = false,    //GUI需显示窗口
                                       RedirectStandardError = true,  //重定向错误输出（否则无法捕获gui程序的错误输出，只能看到控制台输出）
                                       StandardErrorEncoding = System.Text.Encoding.UTF8,    //必须设置，否则接收到的错误信息会乱码
                                   };
            
            using (Process process = new Process{StartInfo=psi})
            {
                //必须在process.WaitForExit()之前接收数据，否则可能造成死锁
                string runInfo = "完整命令：fullFileName=" + fullFileName + ",  args=" + args;
                bool result = process.Start();
                _logger.Info("运行GUI程序结果：" + StringUtils.GetResultDescription(result) + "。" + runInfo);
                if (result)
                {
                    //前置程序窗口
                    Win32APi.SetForegroundWindow(process.MainWindowHandle);
                }

                // The handler is attached before BeginErrorReadLine, which is what starts raising
                // ErrorDataReceived, so no error line arrives unhandled.
                process.ErrorDataReceived += (sender, e) =>
                                     {
                                         _logger.Error("运行可执行程序出错，错误信息："+e.Data+"。"+runInfo);   
                                     };
                process.BeginErrorReadLine();    //考虑异步读取更合理
                process.WaitForExit();
            }
        }

    }
}
