/*
 * Shows history log rows in a grid and leaves loading to a presenter, which calls back through
 * LoadData or ExceptionHandler, possibly from another thread. The grid is bound once in init to a
 * single list whose contents LoadData replaces. Reloads are requested on load, whenever the
 * control becomes visible, and from the grid's own refresh event.
 */
using O.BizControl.BaseControl;
using O.BizControl.GridControls;
using O.Menu.Manage.Common;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace O.Menu.Manage.HistoryImport
{
    [System.ComponentModel.ToolboxItem(true)]
    public partial class HistoryLogView : OUserControl, IHistoryLogView, IBaseView
    {
        private IHistoryLogPresenter _presenter;
        private List<HistoryLogViewModel> _dataSource;

        public HistoryLogView()
        {
            // The presenter is created only outside design mode, so the methods that use it check
            // for design mode first.
            if (!O.Common.Public.FormHelper.IsDesignMode())
            {
                _presenter = new HistoryLogPresenter(this);
            }
            InitializeComponent();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (O.Common.Public.FormHelper.IsDesignMode())
            {
                return;
            }
            this.init();
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            if (O.Common.Public.FormHelper.IsDesignMode())
            {
                return;
            }
            // Reloads each time the control is shown, not only on first load.
            if (Visible)
            {
                RefreshData();
            }
        }
        #region "接口实现"
        public void LoadData(List<HistoryLogViewModel> logList)
        {
            if (this.IsDisposed)
            {
                return;
            }
            // Presenter callbacks may arrive off the UI thread, so BeginInvoke queues the same
            // call onto it without blocking the caller.
            if(this.InvokeRequired)
            {
                this.BeginInvoke(new Action<List<HistoryLogViewModel>>(LoadData), logList);
                return;
            }
            // The list is refilled in place because the grid stays bound to this one instance, and
            // RefreshDataSource makes the grid redraw it.
            this._dataSource.Clear();
            this._dataSource.AddRange(logList);
            this.grdLog.RefreshDataSource();
        }

        public void ExceptionHandler(Exception exception)
        {
            if (this.IsDisposed)
            {
                return;
            }
            if(this.InvokeRequired)
            {
                this.BeginInvoke(new Action<Exception>(ExceptionHandler), exception);
                return;
            }
            OMsgBoxUtility.ShowException(this.FindForm(), exception, true);
        }
        #endregion
        #region "事件处理"
        private void grdLog_RefreshData(object sender, EventArgs e)
        {
            this.RefreshData();
        }
        #endregion

        public void RefreshData()
        {
            this._presenter.LoadData();
        }

        public void Dispose()
        {
        }

        private void init()
        {
            // init must run before LoadData, since it creates the list that LoadData fills.
            this._dataSource = new List<HistoryLogViewModel>();
            this.grdLog.DataSource = this._dataSource;
            this._presenter.LoadData();
        }
    }
}
