/*
 * Drives a history-import screen: the left grid lists fund/asset rows, and three tabbed grids show
 * deal, position and capital-flow records for the focused row. Work is handed to an
 * IHistoryImportPresenter, which answers through the public callback methods. Each callback
 * returns if the control is disposed and re-posts itself to the UI thread when needed. All grids
 * stay bound to the same list instances, which are cleared and refilled in place. The order is
 * constructor, OnLoad, Init, then InitDataCallback; an import then runs StartImport,
 * FileDataToList, ShowError, ImportFileData or UpdateErrorData, and finally ImportEnd.
 */
using O.BizCommon.Cache;
using O.BizControl.BaseControl;
using O.BizControl.GridControls;
using O.Common.GlobalContext;
using O.Common.Public;
using O.Common.Thread;
using O.Menu.Manage.Common;
using O.Menu.Manage.HistoryImport.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace O.Menu.Manage.HistoryImport
{
    /// <summary>
    /// 历史数据导入视图
    /// </summary>
    [ToolboxItem(true)]
    public class HistoryImportView : OUserControl, IHistoryImportView, IBaseView
    {
        /// <summary>
        /// 初始化并生成在本地导入引用的参数配置文件的文件名
        /// </summary>
        private const string CNS_History_ParamXmlName = "HistoryImportParam.xml";

        /// <summary>
        /// 导入处理类
        /// </summary>
        private IHistoryImportPresenter _presenter;

        /// <summary>
        /// 模板关系表
        /// </summary>
        private List<HistoryTemplateRelation> _relationList;

        /// <summary>
        /// 基金产品多项数据列表View
        /// </summary>
        private List<HisFundAssetViewModel> _fundAssetData;

        /// <summary>
        /// 交易列表View
        /// </summary>
        private List<DealViewModel> _dealData;

        /// <summary>
        /// 持仓列表View
        /// </summary>
        private List<PositionViewModel> _positionData;


        /// <summary>
        /// 资金列表View
        /// </summary>
        private List<CapitalViewModel> _capitalData;

        /// <summary>
        /// 导入文件错误数据读写接口
        /// </summary>
        private HistoryFailDataService _failDataRW;

        /// <summary>
        /// 正在导入中
        /// </summary>
        public bool Importing;


        /// <summary>
        /// 第一次打开
        /// </summary>
        private bool _isLoad;

        /// <summary>
        /// 历史数据导入参数
        /// </summary>
        private ParamModel _historyImportParam;

        /// <summary>
        /// 历史数据参数配置文件的读写
        /// </summary>
        private ParamSetHelper _paramSetHelper;

        /// <summary>
        /// Released in Dispose only when it is non-null.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private OPanel pnlLeft;
        private OGridControl grdFundAsset;
        private OGridView grdvFundAsset;
        private OSeparateLabel oSeparateLabel16;
        private OPanel OPanel3;
        private OSeparateLabel OSeparateLabel13;
        /// <summary>
        /// Despite its name, this box carries the capital-flow label; StartImport places its state
        /// first in the import-type array.
        /// </summary>
        private OCheckBox cbxFund;
        private OCheckBox cbxPiostion;
        private OCheckBox cbxDeal;
        private OPanel FlatbuttonPanel;
        /// <summary>
        /// Its Text is also the import state: "开始导入" means idle and "停止导入" means running, and
        /// btnStart_Click, StartImport and ImportEnd all test or set it.
        /// </summary>
        private OFlatButton btnStart;
        private OFlatButton btnInit;
        private OPanel pnlRight;
        private OPanel OPanel7;
        private OTabControl tcMain;
        private TabPage DealData;
        private TabPage PositionData;
        private TabPage FundData;
        /// <summary>
        /// Each record grid takes a bound list plus TotalCount and SuccessCount values, and has its
        /// own loading panel and import-path display.
        /// </summary>
        private O.Menu.Manage.Common.DataGrid gridDeal;
        private O.Menu.Manage.Common.DataGrid gridPosition;
        private O.Menu.Manage.Common.DataGrid gridCapital;
        private OPanel pnlBottom;
        private OFlatButton btnSelectAll;
        private OFlatButton btnSelectOther;
        private OSplitter oSplitter1;
        private OSeparateLabel oSeparateLabel1;
        private OButton btnSetting;

        /// <summary>
        /// 构造函数
        /// </summary>
        public HistoryImportView()
        {
            // True until the first InitDataCallback, so HistoryImportHelper.Initialization(...,
            // true) runs only for the first data load.
            this._isLoad = true;
            this._historyImportParam = new ParamModel();
            // No presenter exists in the designer; OnLoad returns before Init in design mode, so
            // no presenter call is reached there.
            if (!FormHelper.IsDesignMode())
            {
                this._presenter = new HistoryImportPresenter(this);
            }
            this.InitializeComponent();
        }

        /// <summary>
        /// 事件：控件加载
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoad(EventArgs e)
        {
            // Init must run before the auto-run handler is registered, because TriggerOnceImport
            // reads the parameters that Init loads from the XML file.
            base.OnLoad(e);
            if (FormHelper.IsDesignMode())
            {
                return;
            }
            Init();

            // Registers TriggerOnceImport with the shared auto-run service; whether it actually
            // imports is decided inside TriggerOnceImport, not here.
            AutoRunHandler handler = new AutoRunHandler(this, TriggerOnceImport, true, 1000, false);
            handler.CustomCheckNeedExecute +=
                new EventHandler<System.ComponentModel.CancelEventArgs>(CustomCheckNeedExecute);
            GContext.Get<IAutoRunHandlerService>().RegisterHandler(handler);
        }

        /// <summary>
        /// 自定义检查是否需要执行
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CustomCheckNeedExecute(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Never vetoes a run; the time window and NeedAutoImport check in TriggerOnceImport
            // are the only gates.
            e.Cancel = false;
        }

        /// <summary>
        /// 初始化完数据后的回调
        /// </summary>
        /// <param name="relationList"></param>
        public void InitDataCallback(List<HistoryTemplateRelation> relationList)
        {
            // The presenter may call this after the screen has closed; touching a disposed control
            // would throw.
            if (IsDisposed)
            {
                return;
            }
            if (InvokeRequired)
            {
                // Invoke (not BeginInvoke) blocks the calling thread until the UI has taken the
                // new relation list.
                this.Invoke(new Action<List<HistoryTemplateRelation>>(InitDataCallback), relationList);
                return;
            }
            // Refilled in place rather than replaced, because the helpers and StartImport keep
            // working on this same _relationList instance.
            _relationList.Clear();
            _relationList.AddRange(relationList);
            if (_isLoad)
            {
                try
                {
                    // An exception here is shown to the user but does not stop the grid refresh
                    // below.
                    HistoryImportHelper.Initialization(_relationList, true);
                }
                catch (Exception ex)
                {
                    ExceptionHandler(ex);
                }
                finally
                {
                    // Cleared in finally, so a failed first initialization is not retried by later
                    // RefreshData calls.
                    _isLoad = false;
                }
            }
            // Rows are rebuilt from the new relations, so the grid shows exactly one row per
            // relation after each load.
            _fundAssetData.Clear();
            _fundAssetData.AddRange(relationList.Select(x => x.GetFundAssetViewModel()));
            grdFundAsset.RefreshDataSource();
        }

        /// <summary>
        /// 数据绑定交易记录(查询用)
        /// </summary>
        /// <param name="dataSource"></param>
        public void DataBinding(List<DealViewModel> dataSource)
        {
            if (IsDisposed)
            {
                return;
            }
            if (InvokeRequired)
            {
                // BeginInvoke queues the update without blocking the presenter's thread; the list
                // stays the grid's bound source.
                BeginInvoke(new Action<List<DealViewModel>>(DataBinding), dataSource);
                return;
            }
            _dealData.Clear();
            _dealData.AddRange(dataSource);
            // Example: statuses '1','1','2','0','1' give TotalCount 5 and SuccessCount 3.
            gridDeal.TotalCount = _dealData.Count;
            // Only status '1' counts as a success; rows still at '0' (not imported) are not.
            gridDeal.SuccessCount = _dealData.Count(x => x.ProcessStatus == '1');
            gridDeal.RefreshData();
            // Pairs with ShowLoadingPanel in ImportEnd and grdvFundAsset_FocusedRowChanged.
            gridDeal.HideLoadingPanel();
        }

        /// <summary>
        /// 数据绑定持仓数据(查询用)
        /// </summary>
        /// <param name="dataSource"></param>
        public void DataBinding(List<PositionViewModel> dataSource)
        {
            if (IsDisposed)
            {
                return;
            }
            if (InvokeRequired)
            {
                BeginInvoke(new Action<List<PositionViewModel>>(DataBinding), dataSource);
                return;
            }
            _positionData.Clear();
            _positionData.AddRange(dataSource);
            gridPosition.TotalCount = _positionData.Count;
            // Same counting as the deal grid: only status '1' counts as success.
            gridPosition.SuccessCount = _positionData.Count(x => x.ProcessStatus == '1');
            gridPosition.RefreshData();
            gridPosition.HideLoadingPanel();
        }

        /// <summary>
        /// 数据绑定资金数据(查询用)
        /// </summary>
        /// <param name="dataSource"></param>
        public void DataBinding(List<CapitalViewModel> dataSource)
        {
            if (IsDisposed)
            {
                return;
            }
            if (InvokeRequired)
            {
                BeginInvoke(new Action<List<CapitalViewModel>>(DataBinding), dataSource);
                return;
            }
            _capitalData.Clear();
            _capitalData.AddRange(dataSource);
            gridCapital.TotalCount = _capitalData.Count;
            // Same counting as the deal grid: only status '1' counts as success.
            gridCapital.SuccessCount = _capitalData.Count(x => x.ProcessStatus == '1');
            gridCapital.RefreshData();
            gridCapital.HideLoadingPanel();
        }

        /// <summary>
        /// 导入结束
        /// </summary>
        public void ImportEnd()
        {
            if (IsDisposed)
            {
                return;
            }
            if (InvokeRequired)
            {
                // Synchronous marshal, so the buttons and Importing are reset before the caller
                // continues.
                this.Invoke(new Action(ImportEnd));
                return;
            }
            btnInit.Enabled = true;
            // Restoring this text is what lets btnStart_Click and StartImport treat the screen as
            // idle again.
            btnStart.Text = "开始导入";
            btnStart.Enabled = true;
            Importing = false;
            var view = grdvFundAsset.GetFocusedRow() as HisFundAssetViewModel;
            // With no focused row the grids keep their cleared content from the start of the
            // import.
            if (view == null)
            {
                return;
            }
            gridDeal.ShowLoadingPanel();
            gridPosition.ShowLoadingPanel();
            gridCapital.ShowLoadingPanel();
            // Reloads all three grids for the focused row so they show the status values written
            // by the import; each load ends in a DataBinding overload.
            _presenter.LoadDealData(view.FundId, view.AssetId);
            _presenter.LoadPositionData(view.FundId, view.AssetId);
            _presenter.LoadCapitalData(view.FundId, view.AssetId);
        }

        /// <summary>
        /// 显示错误文件
        /// </summary>
        /// <param name="fileErrorList"></param>
        /// <param name="dictionaryData"></param>
        public void ShowError(List<ImportErrorViewModel> fileErrorList, Dictionary<string, int> dictionaryData)
        {
            if (IsDisposed)
            {
                return;
            }
            if (InvokeRequired)
            {
                this.Invoke(new Action<List<ImportErrorViewModel>, Dictionary<string, int>>(ShowError), fileErrorList,
                    dictionaryData);
                return;
            }
            var isListDataError = false;
            // True when no count was reported or every count is zero; e.g. {"A":0,"B":0} gives
            // true and {"A":3} gives false.
            if (dictionaryData.Count == 0 || dictionaryData.Sum(temp => temp.Value) == 0)
            {
                isListDataError = true;
            }
            // With no file errors, the import goes on whatever the counts are, and no dialog is
            // shown.
            if (fileErrorList.Count == 0)
            {
                _presenter.ImportFileData();
                return;
            }
            using (var dialog = new ConfirmDialog<ImportErrorViewModel>(fileErrorList, "导入参数配置窗口"))
            {
                dialog.Active = "Tip";
                dialog.Noun = "文件";
                dialog.Unit = "个";
                // OK with nothing readable marks error data and ends; OK with some data imports
                // it; Cancel ends the import without importing.
                if (dialog.ShowDialog(FindForm()) == DialogResult.OK)
                {
                    if (isListDataError)
                    {
                        _presenter.UpdateErrorData();
                        ImportEnd();
                    }
                    else
                    {
                        _presenter.ImportFileData();
                    }
                }
                else
                {
                    ImportEnd();
                }
            }
        }

        /// <summary>
        /// 读取交易记录文件后的回调
        /// </summary>
        /// <param name="fundId"></param>
        /// <param name="assetId"></param>
        /// <param name="count"></param>
        public void ReadDealCallback(int fundId, int assetId, int count)
        {
            if (IsDisposed)
            {
                return;
            }
            if (InvokeRequired)
            {
                BeginInvoke(new Action<int, int, int>(ReadDealCallback), fundId, assetId, count);
                return;
            }
            // A zero count changes nothing, so the redraw is skipped.
            if (count == 0)
            {
                return;
            }
            // Rows are matched on the (FundId, AssetId) pair; results for a pair no longer listed
            // are dropped.
            var view = _fundAssetData.Find(x => x.FundId == fundId && x.AssetId == assetId);
            if (view == null)
            {
                return;
            }
            // Adds, so several files for one pair sum up: reads of 120 and 30 give 150. clear()
            // calls Reset on every row before an import.
            view.DealTotalCount += count;
            grdFundAsset.RefreshDataSource();
        }

        /// <summary>
        /// 读取持仓数据文件后的回调
        /// </summary>
        /// <param name="fundId"></param>
        /// <param name="assetId"></param>
        /// <param name="count"></param>
        public void ReadPositionCallback(int fundId, int assetId, int count)
        {
            if (IsDisposed)
            {
                return;
            }
            if (InvokeRequired)
            {
                BeginInvoke(new Action<int, int, int>(ReadPositionCallback), fundId, assetId, count);
                return;
            }
            if (count == 0)
            {
                return;
            }
            // Rows are matched on the (FundId, AssetId) pair; results for a pair no longer listed
            // are dropped.
            var view = _fundAssetData.Find(x => x.FundId == fundId && x.AssetId == assetId);
            if (view == null)
            {
                return;
            }
            // Accumulates across files for the same pair, as with deals.
            view.PositionTotalCount += count;
            grdFundAsset.RefreshDataSource();
        }

        /// <summary>
        /// 读取资金流水文件后的回调
        /// </summary>
        /// <param name="fundId"></param>
        /// <param name="assetId"></param>
        /// <param name="count"></param>
        public void ReadCapitalCallback(int fundId, int assetId, int count)
        {
            if (IsDisposed)
            {
                return;
            }
            if (InvokeRequired)
            {
                BeginInvoke(new Action<int, int, int>(ReadCapitalCallback), fundId, assetId, count);
                return;
            }
            if (count == 0)
            {
                return;
            }
            // Rows are matched on the (FundId, AssetId) pair; results for a pair no longer listed
            // are dropped.
            var view = _fundAssetData.Find(x => x.FundId == fundId && x.AssetId == assetId);
            if (view == null)
            {
                return;
            }
            // Accumulates across files for the same pair, as with deals.
            view.CapitalTotalCount += count;
            grdFundAsset.RefreshDataSource();
        }

        /// <summary>
        /// 交易成功后的处理
        /// </summary>
        /// <param name="fundId"></param>
        /// <param name="assetId"></param>
        /// <param name="importCount"></param>
        public void ImportDealCallback(int fundId, int assetId, int importCount)
        {
            if (IsDisposed)
            {
                return;
            }
            if (InvokeRequired)
            {
                BeginInvoke(new Action<int, int, int>(ImportDealCallback), fundId, assetId, importCount);
                return;
            }
            // No zero check here: a zero count just adds nothing and redraws.
            var view = _fundAssetData.Find(x => x.FundId == fundId && x.AssetId == assetId);
            if (view == null)
            {
                return;
            }
            // Accumulates successful imports per pair across callbacks until the next clear().
            view.ImportDealCount += importCount;
            grdFundAsset.RefreshDataSource();
        }

        /// <summary>
        /// 持仓成功后的处理
        /// </summary>
        /// <param name="fundId"></param>
        /// <param name="assetId"></param>
        /// <param name="importCount"></param>
        public void ImportPositionCallback(int fundId, int assetId, int importCount)
        {
            if (IsDisposed)
            {
                return;
            }
            if (InvokeRequired)
            {
                BeginInvoke(new Action<int, int, int>(ImportPositionCallback), fundId, assetId, importCount);
                return;
            }
            var view = _fundAssetData.Find(x => x.FundId == fundId && x.AssetId == assetId);
            if (view == null)
            {
                return;
            }
            // Accumulates successful position imports per pair until the next clear().
            view.ImportPositionCount += importCount;
            grdFundAsset.RefreshDataSource();
        }

        /// <summary>
        /// 资金后的处理
        /// </summary>
        /// <param name="fundId"></param>
        /// <param name="assetId"></param>
        /// <param name="importCount"></param>
        public void ImportCapitalCallback(int fundId, int assetId, int importCount)
        {
            if (IsDisposed)
            {
                return;
            }
            if (InvokeRequired)
            {
                BeginInvoke(new Action<int, int, int>(ImportCapitalCallback), fundId, assetId, importCount);
                return;
            }
            var view = _fundAssetData.Find(x => x.FundId == fundId && x.AssetId == assetId);
            if (view == null)
            {
                return;
            }
            // Accumulates successful capital imports per pair until the next clear().
            view.ImportCapitalCount += importCount;
            grdFundAsset.RefreshDataSource();
        }

        /// <summary>
        /// 异常处理
        /// </summary>
        /// <param name="exception"></param>
        public void ExceptionHandler(Exception exception)
        {
            if (IsDisposed)
            {
                return;
            }
            if (InvokeRequired)
            {
                // Queued asynchronously, so a worker thread reporting an error is not blocked
                // while the message box is open.
                BeginInvoke(new Action<Exception>(ExceptionHandler), exception);
                return;
            }
            OMsgBoxUtility.ShowException(this.FindForm(), exception, true);
            //强制关闭Loading面板
            gridDeal.HideLoadingPanel();
            // A load that failed never reaches DataBinding, so without this the panels would stay
            // visible.
            gridPosition.HideLoadingPanel();
            gridCapital.HideLoadingPanel();
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnInit_Click(object sender, EventArgs e)
        {
            // The call with false runs first; a true result leads to a yes/no prompt, and only a
            // yes repeats it with true.
            if (HistoryImportHelper.Initialization(_relationList, false))
            {
                if (!OMsgBoxUtility.ShowConfirmYesNo(FindForm(), Resources.DirectoryExist))
                {
                    return;
                }
                HistoryImportHelper.Initialization(_relationList, true);
            }
            // Reached after either path that does not return, including when the first call
            // returned false.
            OMsgBoxUtility.ShowTips(this.FindForm(), Resources.InitSuccess);
        }

        /// <summary>
        /// 开始导入/停止导入事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnStart_Click(object sender, EventArgs e)
        {
            // The button text decides whether a click starts or stops an import.
            if (btnStart.Text == "开始导入")
            {
                StartImport();
                return;
            }
            if (OMsgBoxUtility.ShowConfirmYesNo(FindForm(), Resources.StopImport))
            {
                // Stays disabled until ImportEnd re-enables it, so a second stop request cannot be
                // sent meanwhile.
                btnStart.Enabled = false;
                _presenter.StopImport();
            }
        }

        /// <summary>
        /// 设置按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSetting_Click(object sender, EventArgs e)
        {
            // The same ParamModel instance is passed to the form and, on OK, written back to
            // HistoryImportParam.xml.
            using (var form = new ImportParamForm(_historyImportParam, "导入参数配置窗口", false))
            {
                if (form.ShowDialog(this.FindForm()) == DialogResult.OK)
                {
                    // Nothing is saved when the dialog is not confirmed with OK.
                    _paramSetHelper.Save(_historyImportParam);
                }
            }
        }

        /// <summary>
        /// 全选按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSelectAll_Click(object sender, EventArgs e)
        {
            _fundAssetData.ForEach(x => x.Selected = true);
            grdFundAsset.RefreshDataSource();
        }

        /// <summary>
        /// 反选按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSelectOther_Click(object sender, EventArgs e)
        {
            // Inverts each row; e.g. [true, false, false] becomes [false, true, true].
            _fundAssetData.ForEach(x => x.Selected = !x.Selected);
            grdFundAsset.RefreshDataSource();
        }

        /// <summary>
        /// 多项数据焦点行改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void grdvFundAsset_FocusedRowChanged(object sender, DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventArgs e)
        {
            var view = grdvFundAsset.GetFocusedRow() as HisFundAssetViewModel;
            if (view == null)
            {
                return;
            }
            // The directory comes from the row's data and the import directory name; a missing
            // directory leaves the path empty.
            var directoryInfo = ImportHelperBase.GetDirectoryInfo(view, ImportHelperBase.CNS_ImportDirectoryName);
            var importPath = string.Empty;
            if (directoryInfo.Exists)
            {
                importPath = directoryInfo.FullName;
            }
            // The path is set only here, not in ImportEnd, so it follows the focused row.
            gridDeal.ImportPath = importPath;
            gridPosition.ImportPath = importPath;
            gridCapital.ImportPath = importPath;
            gridDeal.ShowLoadingPanel();
            gridPosition.ShowLoadingPanel();
            gridCapital.ShowLoadingPanel();
            // The three loads are requested one after another; each grid hides its own loading
            // panel when its DataBinding arrives.
            _presenter.LoadDealData(view.FundId, view.AssetId);
            _presenter.LoadPositionData(view.FundId, view.AssetId);
            _presenter.LoadCapitalData(view.FundId, view.AssetId);
        }

        /// <summary>
        /// 刷新
        /// </summary>
        public void RefreshData()
        {
            // The answer comes back through InitDataCallback, which by then skips Initialization
            // because _isLoad is false.
            _presenter.InitData();
        }

        /// <summary>
        /// 关闭
        /// </summary>
        public void OnClose()
        {
            // Writes the shared fail-data service, the same instance Init stores in _failDataRW.
            HistoryFailDataService.Instance.Save();
        }

        /// <summary>
        /// 到达设定时间时自动开始导入
        /// </summary>
        [AutoRunGroup(AutoRunGroup.General)]
        private void TriggerOnceImport()
        {
            if (!_historyImportParam.NeedAutoImport)
            {
                return;
            }
            var sysTime = GContext.Get<IAppSession>().BizDate.SysTime;
            // Both bounds are exclusive, so the system time must lie strictly within one unit on
            // either side of ImportTime.
            if (sysTime > _historyImportParam.ImportTime - 1 && sysTime < _historyImportParam.ImportTime + 1)
            {
                // Repeated ticks inside the window do nothing once an import is running, because
                // StartImport checks the button text first.
                StartImport();
            }
        }

        /// <summary>
        /// 开始导入
        /// </summary>
        private void StartImport()
        {
            if (btnStart.Text == "开始导入")
            {
                // Order is capital-flow box, position box, deal box; FileDataToList receives the
                // flags in exactly this order.
                var importType = new[] { cbxFund.Checked, cbxPiostion.Checked, cbxDeal.Checked };
                // The checks run in this order: initialised folders first, then at least one
                // selected row, then at least one data type, then funds in liquidation.
                if (!ImportHelperBase.HasInit(ImportHelperBase.CNS_ImportDirectoryName))
                {
                    OMsgBoxUtility.ShowTips(this.FindForm(), Resources.NoInit);
                    return;
                }
                // FindAll makes a new list, so rows removed later by ContinueWhenQS stay in
                // _fundAssetData and in the grid.
                var list = _fundAssetData.FindAll(temp => temp.Selected);
                if (list.Count == 0)
                {
                    OMsgBoxUtility.ShowTips(this.FindForm(), Resources.SelectAsset);
                    return;
                }
                if (!importType.Contains(true))
                {
                    OMsgBoxUtility.ShowTips(this.FindForm(), Resources.SelectDataType);
                    return;
                }
                if (!ContinueWhenQS(list))
                {
                    return;
                }
                // State switches only after all checks pass, so a rejected start leaves the screen
                // idle.
                this.Importing = true;
                btnInit.Enabled = false;
                btnStart.Text = "停止导入";
                // Counts and record lists are cleared before the presenter starts, so the read and
                // import callbacks add up from zero.
                this.clear();
                this._presenter.FileDataToList(list, this._relationList, importType);
            }
        }

        /// <summary>
        /// 判断是否继续清算
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        private bool ContinueWhenQS(List<HisFundAssetViewModel> list)
        {
            // Fund ids are made distinct because one fund can have several asset rows.
            var fundIdList = list.Select(temp => temp.FundId).Distinct().ToList();
            var qsFundId = new List<int>();
            //过滤已开始清算产品
            fundIdList.ForEach(p =>
            {
                // Each fund is queried on its own; a status of 1 marks it as having started
                // liquidation.
                if (this._presenter.GetQsStatus(new List<int> { p }) == 1)
                {
                    qsFundId.Add(p);
                }
            });
            if (qsFundId.Count != 0)
            {
                // If every selected fund is affected there is nothing left to import, so the
                // import is refused.
                if (qsFundId.Count == fundIdList.Count)
                {
                    OMsgBoxUtility.ShowTips(this.FindForm(), Resources.QSIsBegin);
                    return false;
                }
                // Walks backwards so RemoveAt does not shift rows still to be checked. Example:
                // rows for funds 1,1,2,3 with 2 flagged leave 1,1,3.
                for (int i = list.Count - 1; i >= 0; i--)
                {
                    if (qsFundId.Contains(list[i].FundId))
                    {
                        list.RemoveAt(i);
                    }
                }
                // Joined with a full-width comma for the warning text, e.g. "2，5".
                string qsFundIds = string.Join("，", qsFundId);
                // The flagged rows are already removed; a no here cancels the whole import.
                if (!OMsgBoxUtility.ShowWarningYesNo(this.FindForm(), string.Format(Resources.QSIsForward, qsFundIds)))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 初始化
        /// </summary>
        private void Init()
        {
            _paramSetHelper = new ParamSetHelper(CNS_History_ParamXmlName);
            // Replaces the default ParamModel set in the constructor with the saved settings.
            _historyImportParam = _paramSetHelper.Read();
            _failDataRW = HistoryFailDataService.Instance;
            // The lists must exist before binding, and binding happens once; later updates only
            // change their contents.
            _relationList = new List<HistoryTemplateRelation>();
            _fundAssetData = new List<HisFundAssetViewModel>();
            _dealData = new List<DealViewModel>();
            _positionData = new List<PositionViewModel>();
            _capitalData = new List<CapitalViewModel>();
            //数据源绑定
            grdFundAsset.DataSource = _fundAssetData;
            gridDeal.DataSource = _dealData;
            gridPosition.DataSource = _positionData;
            gridCapital.DataSource = _capitalData;
            //自定义文本格式
            gridDeal.CustomColumnDisplayText += this.gridDeal_CustomColumnDisplayText;
            gridPosition.CustomColumnDisplayText += this.gridPosition_CustomColumnDisplayText;
            gridCapital.CustomColumnDisplayText += this.gridCapital_CustomColumnDisplayText;
            //行样式
            gridDeal.RowCellStyle += this.gridDeal_RowCellStyle;
            gridPosition.RowCellStyle += this.gridPosition_RowCellStyle;
            gridCapital.RowCellStyle += this.gridCapital_RowCellStyle;
            // Called last, so InitDataCallback finds the lists and bindings ready.
            _presenter.InitData();
        }

        /// <summary>
        /// 清除读取/导入的数量
        /// </summary>
        private void clear()
        {
            // Runs Reset on every row, not only selected ones, before the grid redraws.
            this._fundAssetData.ForEach(x => x.Reset());
            grdFundAsset.RefreshDataSource();
            this._dealData.Clear();
            this._positionData.Clear();
            this._capitalData.Clear();
            // Grids are redrawn after the lists are emptied so stale records from the last run
            // disappear.
            gridDeal.RefreshData();
            gridPosition.RefreshData();
            gridCapital.RefreshData();
        }

        /// <summary>
        /// 自定义格式——界面文本转换
        /// </summary>
        /// <param name="data"></param>
        /// <param name="e"></param>
        private void gridDeal_CustomColumnDisplayText(object data, DevExpress.XtraGrid.Views.Base.CustomColumnDisplayTextEventArgs e)
        {
            // Before Init runs the list is null, so formatting is skipped.
            if (_relationList == null)
            {
                return;
            }
            var view = data as DealViewModel;
            if (view == null)
            {
                return;
            }
            // Only the status column is changed; '0', '1' and '2' map to text, and any other value
            // keeps its default display.
            if (e.Column.FieldName == "ProcessStatus")
            {
                switch (view.ProcessStatus)
                {
                    case '0':
                        {
                            e.DisplayText = "未导入";
                            break;
                        }
                    case '1':
                        {
                            e.DisplayText = "成功";
                            break;
                        }
                    case '2':
                        {
                            e.DisplayText = "失败";
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// 自定义格式——界面文本转换
        /// </summary>
        /// <param name="data"></param>
        /// <param name="e"></param>
        private void gridPosition_CustomColumnDisplayText(object data, DevExpress.XtraGrid.Views.Base.CustomColumnDisplayTextEventArgs e)
        {
            // Same guard as the deal grid: nothing is formatted before Init.
            if (_relationList == null)
            {
                return;
            }
            var view = data as PositionViewModel;
            if (view == null)
            {
                return;
            }
            // Same mapping as the deal grid for the position status column.
            if (e.Column.FieldName == "ProcessStatus")
            {
                switch (view.ProcessStatus)
                {
                    case '0':
                        {
                            e.DisplayText = "未导入";
                            break;
                        }
                    case '1':
                        {
                            e.DisplayText = "成功";
                            break;
                        }
                    case '2':
                        {
                            e.DisplayText = "失败";
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// 自定义格式——界面文本转换
        /// </summary>
        /// <param name="data"></param>
        /// <param name="e"></param>
        private void gridCapital_CustomColumnDisplayText(object data, DevExpress.XtraGrid.Views.Base.CustomColumnDisplayTextEventArgs e)
        {
            // Same guard as the deal grid: nothing is formatted before Init.
            if (_relationList == null)
            {
                return;
            }
            var view = data as CapitalViewModel;
            if (view == null)
            {
                return;
            }
            // Same mapping as the deal grid for the capital status column.
            if (e.Column.FieldName == "ProcessStatus")
            {
                switch (view.ProcessStatus)
                {
                    case '0':
                        {
                            e.DisplayText = "未导入";
                            break;
                        }
                    case '1':
                        {
                            e.DisplayText = "成功";
                            break;
                        }
                    case '2':
                        {
                            e.DisplayText = "失败";
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// 行样式
        /// </summary>
        /// <param name="data"></param>
        /// <param name="e"></param>
        private void gridDeal_RowCellStyle(object data, DevExpress.XtraGrid.Views.Grid.RowCellStyleEventArgs e)
        {
            var view = data as DealViewModel;
            if (view == null)
            {
                return;
            }
            // The status column always gets the larger font; the colour is set only for '0', '1'
            // and '2'.
            if (e.Column.FieldName == "ProcessStatus")
            {
                e.Appearance.Font = O.Common.Skin.OSkinManager.FontPools.MicrosoftYaHei10;
                switch (view.ProcessStatus)
                {
                    case '0':
                        {
                            e.Appearance.ForeColor = O.Common.Skin.OSkinManager.ColorAdapter.交易状态文字_正在进行中;
                            break;
                        }
                    case '1':
                        {
                            e.Appearance.ForeColor = O.Common.Skin.OSkinManager.ColorAdapter.交易状态文字_完成;
                            break;
                        }
                    case '2':
                        {
                            e.Appearance.ForeColor = O.Common.Skin.OSkinManager.ColorAdapter.交易状态文字_失败禁止;
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// 行样式
        /// </summary>
        /// <param name="data"></param>
        /// <param name="e"></param>
        private void gridPosition_RowCellStyle(object data, DevExpress.XtraGrid.Views.Grid.RowCellStyleEventArgs e)
        {
            var view = data as PositionViewModel;
            if (view == null)
            {
                return;
            }
            // Same style rules as the deal grid.
            if (e.Column.FieldName == "ProcessStatus")
            {
                e.Appearance.Font = O.Common.Skin.OSkinManager.FontPools.MicrosoftYaHei10;
                switch (view.ProcessStatus)
                {
                    case '0':
                        {
                            e.Appearance.ForeColor = O.Common.Skin.OSkinManager.ColorAdapter.交易状态文字_正在进行中;
                            break;
                        }
                    case '1':
                        {
                            e.Appearance.ForeColor = O.Common.Skin.OSkinManager.ColorAdapter.交易状态文字_完成;
                            break;
                        }
                    case '2':
                        {
                            e.Appearance.ForeColor = O.Common.Skin.OSkinManager.ColorAdapter.交易状态文字_失败禁止;
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// 行样式
        /// </summary>
        /// <param name="data"></param>
        /// <param name="e"></param>
        private void gridCapital_RowCellStyle(object data, DevExpress.XtraGrid.Views.Grid.RowCellStyleEventArgs e)
        {
            var view = data as CapitalViewModel;
            if (view == null)
            {
                return;
            }
            // Same style rules as the deal grid.
            if (e.Column.FieldName == "ProcessStatus")
            {
                e.Appearance.Font = O.Common.Skin.OSkinManager.FontPools.MicrosoftYaHei10;
                switch (view.ProcessStatus)
                {
                    case '0':
                        {
                            e.Appearance.ForeColor = O.Common.Skin.OSkinManager.ColorAdapter.交易状态文字_正在进行中;
                            break;
                        }
                    case '1':
                        {
                            e.Appearance.ForeColor = O.Common.Skin.OSkinManager.ColorAdapter.交易状态文字_完成;
                            break;
                        }
                    case '2':
                        {
                            e.Appearance.ForeColor = O.Common.Skin.OSkinManager.ColorAdapter.交易状态文字_失败禁止;
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // components is released only on an explicit dispose; base.Dispose then releases the
            // child controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// 界面布局
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlLeft = new OPanel();
            this.grdFundAsset = new OGridControl();
            this.grdvFundAsset = new OGridView();
            this.pnlBottom = new OPanel();
            this.oSeparateLabel1 = new OSeparateLabel();
            this.btnSelectOther = new OFlatButton();
            this.btnSelectAll = new OFlatButton();
            this.oSeparateLabel16 = new OSeparateLabel();
            this.OPanel3 = new OPanel();
            this.OSeparateLabel13 = new OSeparateLabel();
            this.cbxFund = new OCheckBox();
            this.cbxPiostion = new OCheckBox();
            this.cbxDeal = new OCheckBox();
            this.FlatbuttonPanel = new OPanel();
            this.btnSetting = new OButton();
            this.btnStart = new OFlatButton();
            this.btnInit = new OFlatButton();
            this.pnlRight = new OPanel();
            this.OPanel7 = new OPanel();
            this.tcMain = new OTabControl();
            this.DealData = new TabPage();
            this.gridDeal = new O.Menu.Manage.Common.DataGrid();
            this.PositionData = new TabPage();
            this.gridPosition = new O.Menu.Manage.Common.DataGrid();
            this.FundData = new TabPage();
            this.gridCapital = new O.Menu.Manage.Common.DataGrid();
            this.oSplitter1 = new OSplitter();
            this.pnlLeft.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdFundAsset)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdvFundAsset)).BeginInit();
            this.pnlBottom.SuspendLayout();
            this.OPanel3.SuspendLayout();
            this.FlatbuttonPanel.SuspendLayout();
            this.pnlRight.SuspendLayout();
            this.OPanel7.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tcMain)).BeginInit();
            this.tcMain.SuspendLayout();
            this.DealData.SuspendLayout();
            this.PositionData.SuspendLayout();
            this.FundData.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlLeft
            // 
            this.pnlLeft.BackColorStyle = PnlBackColorEnum.Content;
            this.pnlLeft.Controls.Add(this.grdFundAsset);
            this.pnlLeft.Controls.Add(this.pnlBottom);
            this.pnlLeft.Controls.Add(this.oSeparateLabel16);
            this.pnlLeft.Controls.Add(this.OPanel3);
            this.pnlLeft.Controls.Add(this.FlatbuttonPanel);
            this.pnlLeft.Dock = DockStyle.Left;
            this.pnlLeft.Location = new System.Drawing.Point(0, 0);
            this.pnlLeft.Margin = new Padding(3, 4, 3, 4);
            this.pnlLeft.Name = "pnlLeft";
            this.pnlLeft.Size = new System.Drawing.Size(375, 574);
            this.pnlLeft.TabIndex = 2;
            // 
            // grdFundAsset
            // 
            this.grdFundAsset.Dock = DockStyle.Fill;
            this.grdFundAsset.EmbeddedNavigator.Margin = new Padding(3, 4, 3, 4);
            this.grdFundAsset.IsDrawBottomLine = false;
            this.grdFundAsset.Location = new System.Drawing.Point(0, 73);
            this.grdFundAsset.MainView = this.grdvFundAsset;
            this.grdFundAsset.Margin = new Padding(3, 4, 3, 4);
            this.grdFundAsset.Name = "grdFundAsset";
            this.grdFundAsset.Size = new System.Drawing.Size(375, 463);
            this.grdFundAsset.TabIndex = 0;
            this.grdFundAsset.UseDisabledStatePainter = false;
            this.grdFundAsset.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.grdvFundAsset});
            // 
            // grdvFundAsset
            // 
            this.grdvFundAsset.GridControl = this.grdFundAsset;
            this.grdvFundAsset.GridViewName = "HistoryImportFundAsset";
            this.grdvFundAsset.Name = "grdvFundAsset";
            this.grdvFundAsset.OptionsSelection.MultiSelect = false;
            this.grdvFundAsset.OptionsView.ShowFilterPanelMode = DevExpress.XtraGrid.Views.Base.ShowFilterPanelMode.Never;
            this.grdvFundAsset.OptionsView.ShowHorizontalLines = DevExpress.Utils.DefaultBoolean.False;
            this.grdvFundAsset.OptionsView.ShowVerticalLines = DevExpress.Utils.DefaultBoolean.False;
            this.grdvFundAsset.RefreshDataAction = null;
            this.grdvFundAsset.FocusedRowChanged += new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler(this.grdvFundAsset_FocusedRowChanged);
            // 
            // pnlBottom
            // 
            this.pnlBottom.BackColorStyle = PnlBackColorEnum.Content;
            this.pnlBottom.Controls.Add(this.oSeparateLabel1);
            this.pnlBottom.Controls.Add(this.btnSelectOther);
            this.pnlBottom.Controls.Add(this.btnSelectAll);
            this.pnlBottom.Dock = DockStyle.Bottom;
            this.pnlBottom.Location = new System.Drawing.Point(0, 536);
            this.pnlBottom.Name = "pnlBottom";
            this.pnlBottom.Size = new System.Drawing.Size(375, 38);
            this.pnlBottom.TabIndex = 13;
            // 
            // oSeparateLabel1
            // 
            this.oSeparateLabel1.Dock = DockStyle.Top;
            this.oSeparateLabel1.Location = new System.Drawing.Point(0, 0);
            this.oSeparateLabel1.Name = "oSeparateLabel1";
            this.oSeparateLabel1.Size = new System.Drawing.Size(375, 1);
            this.oSeparateLabel1.TabIndex = 3;
            this.oSeparateLabel1.UseBorderColorStyle = true;
            // 
            // btnSelectOther
            // 
            this.btnSelectOther.ButtonStyleEx = FlatButtonStyleEx.Default;
            this.btnSelectOther.Font = new System.Drawing.Font("Microsoft YaHei", 9F);
            this.btnSelectOther.Location = new System.Drawing.Point(65, 5);
            this.btnSelectOther.Name = "btnSelectOther";
            this.btnSelectOther.Size = new System.Drawing.Size(45, 28);
            this.btnSelectOther.TabIndex = 1;
            this.btnSelectOther.Text = "反选";
            this.btnSelectOther.Click += new EventHandler(this.btnSelectOther_Click);
            // 
            // btnSelectAll
            // 
            this.btnSelectAll.ButtonStyleEx = FlatButtonStyleEx.Default;
            this.btnSelectAll.Font = new System.Drawing.Font("Microsoft YaHei", 9F);
            this.btnSelectAll.Location = new System.Drawing.Point(15, 5);
            this.btnSelectAll.Name = "btnSelectAll";
            this.btnSelectAll.Size = new System.Drawing.Size(45, 28);
            this.btnSelectAll.TabIndex = 0;
            this.btnSelectAll.Text = "全选";
            this.btnSelectAll.Click += new EventHandler(this.btnSelectAll_Click);
            // 
            // oSeparateLabel16
            // 
            this.oSeparateLabel16.Dock = DockStyle.Top;
            this.oSeparateLabel16.Location = new System.Drawing.Point(0, 71);
            this.oSeparateLabel16.Name = "oSeparateLabel16";
            this.oSeparateLabel16.SeparateStyle = SeparateStyle.Thick;
            this.oSeparateLabel16.Size = new System.Drawing.Size(375, 2);
            this.oSeparateLabel16.TabIndex = 7;
            // 
            // OPanel3
            // 
            this.OPanel3.BackColorStyle = PnlBackColorEnum.Content;
            this.OPanel3.Controls.Add(this.OSeparateLabel13);
            this.OPanel3.Controls.Add(this.cbxFund);
            this.OPanel3.Controls.Add(this.cbxPiostion);
            this.OPanel3.Controls.Add(this.cbxDeal);
            this.OPanel3.Dock = DockStyle.Top;
            this.OPanel3.Font = new System.Drawing.Font("Microsoft YaHei", 9F);
            this.OPanel3.Location = new System.Drawing.Point(0, 38);
            this.OPanel3.Margin = new Padding(3, 4, 3, 4);
            this.OPanel3.Name = "OPanel3";
            this.OPanel3.Size = new System.Drawing.Size(375, 33);
            this.OPanel3.TabIndex = 1;
            // 
            // OSeparateLabel13
            // 
            this.OSeparateLabel13.Dock = DockStyle.Top;
            this.OSeparateLabel13.Location = new System.Drawing.Point(0, 0);
            this.OSeparateLabel13.Name = "OSeparateLabel13";
            this.OSeparateLabel13.Padding = new Padding(15, 0, 15, 0);
            this.OSeparateLabel13.Size = new System.Drawing.Size(375, 1);
            this.OSeparateLabel13.TabIndex = 5;
            this.OSeparateLabel13.UseBorderColorStyle = true;
            // 
            // cbxFund
            // 
            this.cbxFund.CheckBoxColorStyle = OCheckBoxColorStyle.Normal;
            this.cbxFund.Checked = true;
            this.cbxFund.CheckState = CheckState.Checked;
            this.cbxFund.Location = new System.Drawing.Point(181, 7);
            this.cbxFund.Margin = new Padding(3, 4, 3, 4);
            this.cbxFund.MinimumSize = new System.Drawing.Size(19, 23);
            this.cbxFund.Name = "cbxFund";
            this.cbxFund.Size = new System.Drawing.Size(76, 23);
            this.cbxFund.TabIndex = 4;
            this.cbxFund.Text = "资金流水";
            this.cbxFund.UseVisualStyleBackColor = false;
            // 
            // cbxPiostion
            // 
            this.cbxPiostion.CheckBoxColorStyle = OCheckBoxColorStyle.Normal;
            this.cbxPiostion.Checked = true;
            this.cbxPiostion.CheckState = CheckState.Checked;
            this.cbxPiostion.Location = new System.Drawing.Point(98, 7);
            this.cbxPiostion.Margin = new Padding(3, 4, 3, 4);
            this.cbxPiostion.MinimumSize = new System.Drawing.Size(19, 23);
            this.cbxPiostion.Name = "cbxPiostion";
            this.cbxPiostion.Size = new System.Drawing.Size(76, 23);
            this.cbxPiostion.TabIndex = 3;
            this.cbxPiostion.Text = "持仓数据";
            this.cbxPiostion.UseVisualStyleBackColor = false;
            // 
            // cbxDeal
            // 
            this.cbxDeal.CheckBoxColorStyle = OCheckBoxColorStyle.Normal;
            this.cbxDeal.Checked = true;
            this.cbxDeal.CheckState = CheckState.Checked;
            this.cbxDeal.Location = new System.Drawing.Point(15, 7);
            this.cbxDeal.Margin = new Padding(3, 4, 3, 4);
            this.cbxDeal.MinimumSize = new System.Drawing.Size(19, 23);
            this.cbxDeal.Name = "cbxDeal";
            this.cbxDeal.Size = new System.Drawing.Size(76, 23);
            this.cbxDeal.TabIndex = 2;
            this.cbxDeal.Text = "交易记录";
            this.cbxDeal.UseVisualStyleBackColor = false;
            // 
            // FlatbuttonPanel
            // 
            this.FlatbuttonPanel.BackColorStyle = PnlBackColorEnum.Content;
            this.FlatbuttonPanel.Controls.Add(this.btnSetting);
            this.FlatbuttonPanel.Controls.Add(this.btnStart);
            this.FlatbuttonPanel.Controls.Add(this.btnInit);
            this.FlatbuttonPanel.Dock = DockStyle.Top;
            this.FlatbuttonPanel.Font = new System.Drawing.Font("Microsoft YaHei", 9F);
            this.FlatbuttonPanel.ForeColor = System.Drawing.Color.FromArgb(51, 51, 51);
            this.FlatbuttonPanel.Location = new System.Drawing.Point(0, 0);
            this.FlatbuttonPanel.Margin = new Padding(3, 4, 3, 4);
            this.FlatbuttonPanel.Name = "FlatbuttonPanel";
            this.FlatbuttonPanel.Size = new System.Drawing.Size(375, 38);
            this.FlatbuttonPanel.TabIndex = 1;
            // 
            // btnSetting
            // 
            this.btnSetting.ButtonStyle = OButtonStyle.Setting;
            this.btnSetting.Location = new System.Drawing.Point(177, 11);
            this.btnSetting.Name = "btnSetting";
            this.btnSetting.Size = new System.Drawing.Size(18, 18);
            this.btnSetting.TabIndex = 3;
            this.btnSetting.Click += new EventHandler(this.btnSetting_Click);
            // 
            // btnStart
            // 
            this.btnStart.ButtonStyleEx = FlatButtonStyleEx.Highlight;
            this.btnStart.Font = new System.Drawing.Font("Microsoft YaHei", 9F);
            this.btnStart.Location = new System.Drawing.Point(101, 5);
            this.btnStart.Name = "btnStart";
            this.btnStart.Size = new System.Drawing.Size(68, 28);
            this.btnStart.TabIndex = 1;
            this.btnStart.Text = "开始导入";
            this.btnStart.Click += new EventHandler(this.btnStart_Click);
            // 
            // btnInit
            // 
            this.btnInit.ButtonStyleEx = FlatButtonStyleEx.Default;
            this.btnInit.Font = new System.Drawing.Font("Microsoft YaHei", 9F);
            this.btnInit.Location = new System.Drawing.Point(15, 5);
            this.btnInit.Name = "btnInit";
            this.btnInit.Size = new System.Drawing.Size(78, 28);
            this.btnInit.TabIndex = 0;
            this.btnInit.Text = "初始化";
            this.btnInit.Click += new EventHandler(this.btnInit_Click);
            // 
            // pnlRight
            // 
            this.pnlRight.BackColorStyle = PnlBackColorEnum.Content;
            this.pnlRight.Controls.Add(this.OPanel7);
            this.pnlRight.Dock = DockStyle.Fill;
            this.pnlRight.Location = new System.Drawing.Point(375, 0);
            this.pnlRight.Margin = new Padding(3, 4, 3, 4);
            this.pnlRight.Name = "pnlRight";
            this.pnlRight.Size = new System.Drawing.Size(774, 574);
            this.pnlRight.TabIndex = 3;
            // 
            // OPanel7
            // 
            this.OPanel7.BackColorStyle = PnlBackColorEnum.Content;
            this.OPanel7.Controls.Add(this.tcMain);
            this.OPanel7.Dock = DockStyle.Fill;
            this.OPanel7.Location = new System.Drawing.Point(0, 0);
            this.OPanel7.Margin = new Padding(3, 4, 3, 4);
            this.OPanel7.Name = "OPanel7";
            this.OPanel7.Size = new System.Drawing.Size(774, 574);
            this.OPanel7.TabIndex = 1;
            // 
            // tcMain
            // 
            this.tcMain.Controls.Add(this.DealData);
            this.tcMain.Controls.Add(this.PositionData);
            this.tcMain.Controls.Add(this.FundData);
            this.tcMain.Dock = DockStyle.Fill;
            this.tcMain.ItemSize = new System.Drawing.Size(73, 27);
            this.tcMain.Location = new System.Drawing.Point(0, 0);
            this.tcMain.Margin = new Padding(0);
            this.tcMain.Name = "tcMain";
            this.tcMain.SelectedIndex = 0;
            this.tcMain.Size = new System.Drawing.Size(774, 574);
            this.tcMain.TabIndex = 0;
            // 
            // DealData
            // 
            this.DealData.BackColor = System.Drawing.Color.FromArgb(15, 15, 15);
            this.DealData.Controls.Add(this.gridDeal);
            this.DealData.Location = new System.Drawing.Point(0, 27);
            this.DealData.Margin = new Padding(3, 4, 3, 4);
            this.DealData.Name = "DealData";
            this.DealData.Size = new System.Drawing.Size(774, 547);
            this.DealData.TabIndex = 0;
            this.DealData.Text = "交易记录";
            // 
            // gridDeal
            // 
            this.gridDeal.DataSource = null;
            this.gridDeal.Dock = DockStyle.Fill;
            this.gridDeal.Font = new System.Drawing.Font("Microsoft YaHei", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.gridDeal.GridViewName = "HistoryImportDeal";
            this.gridDeal.HiddleColumns = null;
            this.gridDeal.ImportPath = null;
            this.gridDeal.Location = new System.Drawing.Point(0, 0);
            this.gridDeal.Name = "gridDeal";
            this.gridDeal.PathVisible = true;
            this.gridDeal.Size = new System.Drawing.Size(774, 547);
            this.gridDeal.SuccessCount = 0;
            this.gridDeal.TabIndex = 0;
            this.gridDeal.TotalCount = 0;
            // 
            // PositionData
            // 
            this.PositionData.BackColor = System.Drawing.Color.FromArgb(15, 15, 15);
            this.PositionData.Controls.Add(this.gridPosition);
            this.PositionData.Location = new System.Drawing.Point(0, 27);
            this.PositionData.Margin = new Padding(3, 4, 3, 4);
            this.PositionData.Name = "PositionData";
            this.PositionData.Size = new System.Drawing.Size(774, 547);
            this.PositionData.TabIndex = 1;
            this.PositionData.Text = "持仓数据";
            // 
            // gridPosition
            // 
            this.gridPosition.DataSource = null;
            this.gridPosition.Dock = DockStyle.Fill;
            this.gridPosition.Font = new System.Drawing.Font("Microsoft YaHei", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.gridPosition.GridViewName = "HistoryImportPosition";
            this.gridPosition.HiddleColumns = null;
            this.gridPosition.ImportPath = null;
            this.gridPosition.Location = new System.Drawing.Point(0, 0);
            this.gridPosition.Name = "gridPosition";
            this.gridPosition.PathVisible = true;
            this.gridPosition.Size = new System.Drawing.Size(774, 547);
            this.gridPosition.SuccessCount = 0;
            this.gridPosition.TabIndex = 0;
            this.gridPosition.TotalCount = 0;
            // 
            // FundData
            // 
            this.FundData.BackColor = System.Drawing.Color.FromArgb(15, 15, 15);
            this.FundData.Controls.Add(this.gridCapital);
            this.FundData.Location = new System.Drawing.Point(0, 27);
            this.FundData.Margin = new Padding(3, 4, 3, 4);
            this.FundData.Name = "FundData";
            this.FundData.Size = new System.Drawing.Size(774, 547);
            this.FundData.TabIndex = 2;
            this.FundData.Text = "资金流水";
            // 
            // gridCapital
            // 
            this.gridCapital.DataSource = null;
            this.gridCapital.Dock = DockStyle.Fill;
            this.gridCapital.Font = new System.Drawing.Font("Microsoft YaHei", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.gridCapital.GridViewName = "HistoryImportCapital";
            this.gridCapital.HiddleColumns = null;
            this.gridCapital.ImportPath = null;
            this.gridCapital.Location = new System.Drawing.Point(0, 0);
            this.gridCapital.Name = "gridCapital";
            this.gridCapital.PathVisible = true;
            this.gridCapital.Size = new System.Drawing.Size(774, 547);
            this.gridCapital.SuccessCount = 0;
            this.gridCapital.TabIndex = 0;
            this.gridCapital.TotalCount = 0;
            // 
            // oSplitter1
            // 
            this.oSplitter1.Location = new System.Drawing.Point(375, 0);
            this.oSplitter1.Name = "oSplitter1";
            this.oSplitter1.Size = new System.Drawing.Size(1, 574);
            this.oSplitter1.SplitColorStyle = O.Common.Skin.OSkinManager.ColorSetEnum.分隔线;
            this.oSplitter1.TabIndex = 1;
            this.oSplitter1.TabStop = false;
            // 
            // HistoryImportView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.oSplitter1);
            this.Controls.Add(this.pnlRight);
            this.Controls.Add(this.pnlLeft);
            this.Font = new System.Drawing.Font("Microsoft YaHei", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.Name = "HistoryImportView";
            this.Size = new System.Drawing.Size(1149, 574);
            this.pnlLeft.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grdFundAsset)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdvFundAsset)).EndInit();
            this.pnlBottom.ResumeLayout(false);
            this.OPanel3.ResumeLayout(false);
            this.OPanel3.PerformLayout();
            this.FlatbuttonPanel.ResumeLayout(false);
            this.pnlRight.ResumeLayout(false);
            this.OPanel7.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.tcMain)).EndInit();
            this.tcMain.ResumeLayout(false);
            this.DealData.ResumeLayout(false);
            this.PositionData.ResumeLayout(false);
            this.FundData.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
