/*
 * Appends timestamped lines to FunctionalSafetyDiag.log in the base directory, but only when that
 * directory's last segment is Client-Debug, compared case-insensitively. The enabled flag is
 * computed once when the class is initialized. Write checks that flag, formats one line and
 * appends it under a shared lock so concurrent threads do not interleave their writes. Any
 * exception inside Write is swallowed.
 */
using System;
using System.IO;
using System.Threading;

namespace LanleRia
{
    /// <summary>
    /// 仅为 Client-Debug 输出目录启用的现场诊断文件。
    /// 该类不依赖日志框架、UI 线程或 GasGasManager，避免影响安全急停和退出流程。
    /// </summary>
    public static class FunctionalSafetyDiagnostics
    {
        private static readonly object LockObject = new object();
        /// <summary>
        /// Cached for the process lifetime; IsEnabled and Write both read this value rather than
        /// rechecking the directory.
        /// </summary>
        private static readonly bool s_IsEnabled = IsClientDebugOutput();

        /// <summary>
        /// 当前程序是否为 Client-Debug 输出版本。
        /// </summary>
        public static bool IsEnabled
        {
            get { return s_IsEnabled; }
        }

        /// <summary>
        /// 写入一条 Client-Debug 功能安全诊断记录。
        /// </summary>
        public static void Write(string source, string message)
        {
            try
            {
                if (!s_IsEnabled)
                {
                    return;
                }

                string diagPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "FunctionalSafetyDiag.log");
                // Each record holds the time to milliseconds, the managed thread id prefixed by T,
                // the source and the message, and ends with a newline so it takes one line.
                string diagLine = string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} | T{1} | {2} | {3}{4}",
                    DateTime.Now,
                    Thread.CurrentThread.ManagedThreadId,
                    source,
                    message,
                    Environment.NewLine);

                lock (LockObject)
                {
                    File.AppendAllText(diagPath, diagLine, System.Text.Encoding.UTF8);
                }
            }
            catch
            {
                // 诊断日志只服务于现场定位，任何 IO 异常都不能影响急停动作。
            }
        }

        /// <summary>
        /// 判断当前输出目录是否为 Client-Debug 版本目录。
        /// </summary>
        private static bool IsClientDebugOutput()
        {
            string baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
            if (baseDirectory == null || baseDirectory == "")
            {
                return false;
            }

            // Without trimming, a base such as C:\app\Client-Debug\ would give an empty name from
            // GetFileName instead of Client-Debug.
            baseDirectory = baseDirectory.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            return string.Equals(Path.GetFileName(baseDirectory), "Client-Debug", StringComparison.OrdinalIgnoreCase);
        }
    }
}
