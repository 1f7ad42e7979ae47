// Stand-in for O.Common.Thread.AsyncManager / AsyncContext (the host's background-work helper, not
// available here): runs a body on a worker thread, tracks whether that body is still running, asks
// it to stop, and calls view callbacks, handing their exceptions to the handler given at creation.
// View callbacks are posted to the synchronization context of the thread that created the manager
// (the view's UI thread), so a worker that calls back while holding a lock never waits for the UI.
using System;
using System.Collections.Generic;

namespace O.Common.Thread
{
    /// <summary>
    /// 一次后台执行的上下文
    /// </summary>
    public class AsyncContext
    {
        /// <summary>
        /// 已请求停止；执行体自行检查后返回
        /// </summary>
        public bool NeedStop { get; internal set; }
    }

    /// <summary>
    /// 后台执行管理
    /// </summary>
    public class AsyncManager
    {
        private readonly Action<Exception> _exceptionHandler;
        private readonly System.Threading.SynchronizationContext _context = System.Threading.SynchronizationContext.Current;
        // Bodies still running, with their contexts. Delegates compare by method and target, so a
        // new delegate over the same method finds the running one.
        private readonly List<KeyValuePair<Delegate, AsyncContext>> _running = new List<KeyValuePair<Delegate, AsyncContext>>();

        public AsyncManager(Action<Exception> exceptionHandler)
        {
            _exceptionHandler = exceptionHandler;
        }

        public bool IsRunning(Action<AsyncContext> body)
        {
            return IsRunningCore(body);
        }

        public bool IsRunning<T1, T2>(Action<AsyncContext, T1, T2> body)
        {
            return IsRunningCore(body);
        }

        public void StopInvoke(Action<AsyncContext> body)
        {
            StopCore(body);
        }

        public void StopInvoke<T1, T2>(Action<AsyncContext, T1, T2> body)
        {
            StopCore(body);
        }

        public void BeginInvoke(Action<AsyncContext> body)
        {
            Start(body, context => body(context));
        }

        public void BeginInvoke<T1, T2>(Action<AsyncContext, T1, T2> body, T1 arg1, T2 arg2)
        {
            Start(body, context => body(context, arg1, arg2));
        }

        public void CallView(Action callback)
        {
            if (_context == null)
            {
                Call(callback);
                return;
            }
            _context.Post(state => Call(callback), null);
        }

        public void CallView<T>(Action<T> callback, T arg)
        {
            CallView(() => callback(arg));
        }

        public void CallView<T1, T2>(Action<T1, T2> callback, T1 arg1, T2 arg2)
        {
            CallView(() => callback(arg1, arg2));
        }

        public void CallView<T1, T2, T3>(Action<T1, T2, T3> callback, T1 arg1, T2 arg2, T3 arg3)
        {
            CallView(() => callback(arg1, arg2, arg3));
        }

        private void Call(Action callback)
        {
            try
            {
                callback();
            }
            catch (Exception ex)
            {
                _exceptionHandler(ex);
            }
        }

        private bool IsRunningCore(Delegate body)
        {
            lock (_running)
            {
                return _running.Exists(p => p.Key.Equals(body));
            }
        }

        private void StopCore(Delegate body)
        {
            lock (_running)
            {
                _running.FindAll(p => p.Key.Equals(body)).ForEach(p => p.Value.NeedStop = true);
            }
        }

        private void Start(Delegate body, Action<AsyncContext> run)
        {
            var entry = new KeyValuePair<Delegate, AsyncContext>(body, new AsyncContext());
            lock (_running)
            {
                _running.Add(entry);
            }
            var thread = new System.Threading.Thread(() =>
            {
                try
                {
                    run(entry.Value);
                }
                catch (Exception ex)
                {
                    _exceptionHandler(ex);
                }
                finally
                {
                    lock (_running)
                    {
                        _running.Remove(entry);
                    }
                }
            });
            thread.IsBackground = true;
            thread.Start();
        }
    }
}
