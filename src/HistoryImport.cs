/*
 * Hosts an import tab and an import-log tab in one plugin menu, building each tab's view only when
 * that tab is selected and keeping it for later visits. The constructor raises the shared
 * animation flag around InitializeComponent and lowers it again if it was the one that raised it.
 * Closing is refused while the import view reports an import in progress; otherwise the import
 * view is told to close and the log view is disposed. RefreshData passes through to the view of
 * whichever tab is current.
 */
using HSUCF.Core;
using O.BizControl.BaseControl;
using O.Common.Public;
using O.Common.Skin;
using O.Menu.Manage.HistoryImport.Properties;
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
namespace O.Menu.Manage.HistoryImport
{
    public partial class HistoryImport : OMenuBase
    {
        /// <summary>
        /// Both views stay null until their tab is first selected, so every method that uses them
        /// checks for null first.
        /// </summary>
        private HistoryImportView _historyImportView;
        private HistoryLogView _historyLogView;
        public HistoryImport()
        {
            // Set only when this constructor turned the shared IsAnimationShow flag on, so that it
            // turns the flag back off afterward; parentAnimation can only become true inside the
            // same branch, so it never lowers the flag on its own.
            bool animation = false;
            bool parentAnimation = false;
            if (!OAnimationWinControl.IsShowAnimation(this))
            {
                animation = true;
                OAnimationWinControl.IsAnimationShow = true;
                if(this.Parent != null)
                {
                    if (OAnimationWinControl.IsShowAnimation(this.Parent))
                    {
                        OAnimationWinControl.IsAnimationShow = true;
                        parentAnimation = true;
                    }
                }                
            }

            // Built while the flag is on; the checks below reset it to false so the flag is not
            // left raised after this control is built.
            InitializeComponent();

            if (animation)
            {
                OAnimationWinControl.IsAnimationShow = false;
            }

            if (parentAnimation)
            {
                OAnimationWinControl.IsAnimationShow = false;
            }
        }

        //关闭时若正在导入则取消关闭，否则释放各页面
        protected override void OnPluginClosing(PluginOperEventArgs e)
        {
            base.OnPluginClosing(e);
            // The base handler runs first, then Cancel is overwritten from the import state alone,
            // so a view that was never created never blocks closing.
            e.Cancel = _historyImportView != null && _historyImportView.Importing;
            if (e.Cancel)
            {
                OMsgBoxUtility.ShowWarning(this.FindForm(), Resources.DonotExitImportRun);
                return;
            }
            
            // Reached only when closing goes ahead; the import view gets OnClose while the log
            // view is disposed directly.
            if (!e.Cancel && _historyImportView != null)
            {
                _historyImportView.OnClose();
            }
            if (!e.Cancel && _historyLogView != null)
            {
                _historyLogView.Dispose();
            }
        }

        //选择标签页改变事件
        private void tctlMenu_SelectedPageChanged(object sender, DevExpress.XtraTab.TabPageChangedEventArgs e)
        {
            if (tctlMenu.SelectedTabPage == this.tabPageImport)
            {
                // Creation happens once per tab; later selections of the same tab reuse the
                // existing view.
                if (_historyImportView == null)
                {
                    try
                    {
                        // The parent window's redraw is locked while the view is built and docked,
                        // and the finally block unlocks with IntPtr.Zero even if construction
                        // throws; with no parent nothing is locked or unlocked.
                        if (base.Parent != null)
                        {
                            LockWindowUpdate(base.Parent.Handle);
                        }
                        _historyImportView = new HistoryImportView();
                        _historyImportView.Dock = DockStyle.Fill;
                        this.tabPageImport.Controls.Add(_historyImportView);
                    }
                    finally
                    {
                        if (base.Parent != null)
                        {
                            LockWindowUpdate(IntPtr.Zero);
                        }
                    }
                }
            }
            else if (tctlMenu.SelectedTabPage == this.tabPageLog)
            {
                if (_historyLogView == null)
                {
                    try
                    {
                        if (base.Parent != null)
                        {
                            LockWindowUpdate(base.Parent.Handle);
                        }
                        _historyLogView = new HistoryLogView();
                        _historyLogView.Dock = DockStyle.Fill;
                        this.tabPageLog.Controls.Add(_historyLogView);
                    }
                    finally
                    {
                        if (base.Parent != null)
                        {
                            LockWindowUpdate(IntPtr.Zero);
                        }
                    }
                }
            }
        }

        public override void RefreshData()
        {
            base.RefreshData();
            // Only the selected tab's view is refreshed, and a tab whose view was never created is
            // skipped.
            if (tctlMenu.SelectedTabPage == this.tabPageImport)
            {
                if (_historyImportView != null)
                {
                    _historyImportView.RefreshData();
                }
            }
            else if (tctlMenu.SelectedTabPage == this.tabPageLog)
            {
                if (_historyLogView != null)
                {
                    _historyLogView.RefreshData();
                }
            }
        }

        /// <summary>
        /// Win32 call that suspends drawing of one window; passing IntPtr.Zero releases the lock.
        /// </summary>
        [DllImport("User32.dll", EntryPoint = "LockWindowUpdate")]
        static extern bool LockWindowUpdate(IntPtr hWndLock);
    }
}
