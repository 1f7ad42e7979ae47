// Stand-in for O.Common.Thread's auto-run service (the host's periodic task runner, not available
// here): runs each registered handler every interval on its owner control's UI thread through a
// WinForms timer, asks CustomCheckNeedExecute first, and ends the handler when the owner is disposed.
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace O.Common.Thread
{
    /// <summary>
    /// 定时执行分组
    /// </summary>
    public enum AutoRunGroup
    {
        General
    }

    /// <summary>
    /// 标记定时执行方法所属的分组
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class AutoRunGroupAttribute : Attribute
    {
        public AutoRunGroupAttribute(AutoRunGroup group)
        {
            Group = group;
        }

        public AutoRunGroup Group { get; private set; }
    }

    /// <summary>
    /// 定时执行项：owner 的界面线程上每 intervalMs 毫秒执行一次 callback
    /// </summary>
    public class AutoRunHandler
    {
        /// <summary>
        /// The two bool arguments have no meaning the callers show; they are accepted and not used.
        /// </summary>
        public AutoRunHandler(Control owner, Action callback, bool option1, int intervalMs, bool option2)
        {
            Owner = owner;
            Callback = callback;
            IntervalMs = intervalMs;
        }

        public Control Owner { get; private set; }
        public Action Callback { get; private set; }
        public int IntervalMs { get; private set; }

        /// <summary>
        /// 每次执行前触发；Cancel 为 true 时跳过本次执行
        /// </summary>
        public event EventHandler<CancelEventArgs> CustomCheckNeedExecute;

        internal void Run()
        {
            var args = new CancelEventArgs();
            var check = CustomCheckNeedExecute;
            if (check != null)
            {
                check(this, args);
            }
            if (!args.Cancel)
            {
                Callback();
            }
        }
    }

    /// <summary>
    /// 定时执行服务
    /// </summary>
    public interface IAutoRunHandlerService
    {
        void RegisterHandler(AutoRunHandler handler);
    }

    /// <summary>
    /// One WinForms timer per handler, created on the registering (owner's UI) thread, so each tick
    /// runs there; the owner's Disposed event stops it.
    /// </summary>
    public class AutoRunHandlerService : IAutoRunHandlerService
    {
        public void RegisterHandler(AutoRunHandler handler)
        {
            var timer = new Timer { Interval = handler.IntervalMs };
            timer.Tick += (s, e) => handler.Run();
            handler.Owner.Disposed += (s, e) => timer.Dispose();
            timer.Start();
        }
    }
}
