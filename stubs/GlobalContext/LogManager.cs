// Stand-in for the host's O.Common.GlobalContext.ILogManager (the client's logging, not available
// here): appends each warning and exception with its time to a daily file in the log folder.
using System;
using System.IO;
using System.Reflection;

namespace O.Common.GlobalContext
{
    /// <summary>
    /// 日志
    /// </summary>
    public interface ILogManager
    {
        void LogException(string title, string message, Exception ex);
        void LogMenu_Warn(string tag, string message);
        void LogMenu_Warn(MethodBase method, string message);
    }

    /// <summary>
    /// 写入日志文件夹下 Log_yyyyMMdd.txt 的日志
    /// </summary>
    public class LogManager : ILogManager
    {
        private readonly string _logPath;
        private readonly object _lock = new object();

        public LogManager(string logPath)
        {
            _logPath = logPath;
        }

        public void LogException(string title, string message, Exception ex)
        {
            Append("ERROR", title, message + Environment.NewLine + ex);
        }

        public void LogMenu_Warn(string tag, string message)
        {
            Append("WARN", tag, message);
        }

        public void LogMenu_Warn(MethodBase method, string message)
        {
            Append("WARN", method.DeclaringType.FullName + "." + method.Name, message);
        }

        private void Append(string level, string tag, string message)
        {
            DateTime now = DateTime.Now;
            string file = Path.Combine(_logPath, "Log_" + now.ToString("yyyyMMdd") + ".txt");
            string line = string.Format("{0:yyyy-MM-dd HH:mm:ss} [{1}] {2}: {3}{4}", now, level, tag, message, Environment.NewLine);
            // Readers log from several worker threads at once.
            lock (_lock)
            {
                File.AppendAllText(file, line);
            }
        }
    }
}
