using System;

namespace O.Menu.Manage.Common
{
    /// <summary>
    /// 视图基础接口
    /// </summary>
    public interface IBaseView
    {
        /// <summary>
        /// 显示后台处理中出现的异常
        /// </summary>
        void ExceptionHandler(Exception exception);
    }
}
