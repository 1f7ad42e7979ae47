/*
 * Fetches the history import log on an AsyncManager worker, keeps only entries stamped with
 * today's date and hands them to the view, routing failures to the view's exception handler.
 */
using O.Common.Public;
using O.Common.Thread;
using O.Menu.Manage.HistoryImport.Properties;
using System;
using System.Collections.Generic;
using System.Linq;

namespace O.Menu.Manage.HistoryImport
{
    public class HistoryLogPresenter : IHistoryLogPresenter
    {
        private IHistoryLogView _view;
        private AsyncManager _async;
        private DataService _service;

        public HistoryLogPresenter(IHistoryLogView view)
        {
            _view = view;
            _async = new AsyncManager(view.ExceptionHandler);
            _service = new DataService();
        }

        public void LoadData()
        {
            // A load that is still running is told to stop before a new one starts, so the newest
            // request is the one meant to reach the view.
            if (_async.IsRunning(loadData))
            {
                _async.StopInvoke(loadData);
            }
            _async.BeginInvoke(loadData);
        }

        private void loadData(AsyncContext context)
        {
            try
            {
                List<HistoryLogViewModel> list = _service.GetHistoryLogList();
                // SysDate is compared as text against today in yyyy-MM-dd form, so an entry stored
                // with a time part or another layout is dropped.
                List<HistoryLogViewModel> todayList = list.Where(x => x.SysDate == DateTime.Today.ToString("yyyy-MM-dd")).ToList();

                // Checked after the fetch, so a load stopped by a newer LoadData call exits
                // without overwriting the view.
                if (context.NeedStop)
                {
                    return;
                }
                _async.CallView<List<HistoryLogViewModel>>((x) => _view.LoadData(x), todayList);
            }
            catch (Exception ex)
            {
                // Errors are wrapped in an OException carrying the log-fetch failure message
                // before reaching the view.
                _async.CallView<Exception>((x) => _view.ExceptionHandler(x), new OException(Resources.LogGetFail, ex));
            }
        }
    }
}
