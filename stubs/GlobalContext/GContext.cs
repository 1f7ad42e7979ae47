// Stand-in for O.Common.GlobalContext.GContext (the host's service registry, not available here):
// the host registers its services once at start-up and the plug-in fetches them by type.
using System;
using System.Collections.Generic;

namespace O.Common.GlobalContext
{
    /// <summary>
    /// 全局服务注册表：按类型注册和获取宿主服务（线程安全）
    /// </summary>
    public static class GContext
    {
        private static readonly Dictionary<Type, object> _services = new Dictionary<Type, object>();

        /// <summary>
        /// 获取以类型 T 注册的服务
        /// </summary>
        public static T Get<T>()
        {
            lock (_services)
            {
                object service;
                if (!_services.TryGetValue(typeof(T), out service))
                {
                    throw new InvalidOperationException("GContext: no service registered for " + typeof(T).FullName);
                }
                return (T)service;
            }
        }

        /// <summary>
        /// 以类型 T 注册服务，替换之前注册的同类型服务
        /// </summary>
        public static void Register<T>(T service)
        {
            lock (_services)
            {
                _services[typeof(T)] = service;
            }
        }
    }
}
