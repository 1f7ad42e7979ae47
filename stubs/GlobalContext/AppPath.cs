// Stand-in for the host's O.Common.GlobalContext.IAppPath (program folders, not available here):
// the log and config folders under the program's folder.
using System.IO;

namespace O.Common.GlobalContext
{
    /// <summary>
    /// 程序目录
    /// </summary>
    public interface IAppPath
    {
        /// <summary>日志文件夹</summary>
        string LogPath { get; }
        /// <summary>配置文件夹</summary>
        string ConfigPath { get; }
    }

    /// <summary>
    /// baseDirectory 下的 Log 和 Config 文件夹，构造时创建
    /// </summary>
    public class AppPath : IAppPath
    {
        public AppPath(string baseDirectory)
        {
            LogPath = Directory.CreateDirectory(Path.Combine(baseDirectory, "Log")).FullName;
            ConfigPath = Directory.CreateDirectory(Path.Combine(baseDirectory, "Config")).FullName;
        }

        public string LogPath { get; private set; }
        public string ConfigPath { get; private set; }
    }
}
