// Stand-in for the host program's start-up registrations (the real client registers its services
// in GContext before any menu opens); used by example/ and tests/ alike.
using System.IO;
using O.BizCommon.Cache;
using O.Common.LogicServiceOP;
using O.Common.Thread;

namespace O.Common.GlobalContext
{
    /// <summary>
    /// 宿主服务注册
    /// </summary>
    public static class HostServices
    {
        /// <summary>
        /// 注册服务端（baseDirectory 下的 ServerData.xml）、目录、会话、日志、定时执行服务和客户端缓存
        /// </summary>
        public static void Register(string baseDirectory, int companyId, int operatorNo)
        {
            var appPath = new AppPath(baseDirectory);
            GContext.Register<IAppPath>(appPath);
            GContext.Register<IAppSession>(new AppSession(companyId, operatorNo));
            GContext.Register<ILogManager>(new LogManager(appPath.LogPath));
            var server = new LSControllerOP(Path.Combine(baseDirectory, "ServerData.xml"));
            GContext.Register<LSControllerOP>(server);
            GContext.Register<IAutoRunHandlerService>(new AutoRunHandlerService());
            GContext.Register<IClientCacheReader>(new ClientCacheReader(server));
        }
    }
}
