/*
 * Reads historical capital, position and deal files from per-fund and per-asset folders, validates
 * each row, sends valid rows to the data service in batches, and renames or moves each file by its
 * outcome. InitData loads the fund/asset-to-template relations. FileDataToList starts a read that
 * queues one thread-pool task per folder; each task fills shared per-file dictionaries and error
 * lists under locks. ImportFileData must follow a finished read: it stores rejected rows, deletes
 * earlier server data and queues capital, position and deal import tasks over the same
 * dictionaries. allPoolEnd compares finished tasks with queued ones and reports each run's end to
 * the view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using O.Common.LogicServiceOP;
using O.Common.Thread;
using O.Menu.Manage.Common;
using O.Common.Public;
using O.Common.Public.Consts;
using System.Threading;
using System.Linq.Expressions;
using O.Menu.Manage.HistoryImport.Properties;
using O.Common.GlobalContext;
using NPOI.SS.UserModel;
using System.Windows.Forms;

namespace O.Menu.Manage.HistoryImport
{
    public class HistoryImportPresenter : IHistoryImportPresenter
    {
        //文件状态
        const char CNS_Status_File = '0';
        //导入状态
        const char CNS_Status_Import = '1';

        const string CNS_Success = "_成功";
        const string CNS_PartailSuccess = "_部分成功";
        const string CNS_Fail = "_失败";

        /// <summary>
        /// Receives results through _async.CallView; the per-batch import progress callbacks in
        /// importDeal, importPosition and importCapital are called on it directly from pool threads
        /// instead.
        /// </summary>
        private IHistoryImportView _view;

        /// <summary>
        /// Runs the presenter's background methods and forwards calls to the view. The same
        /// instance is also the lock that guards _isRunning, _status and both task counters in
        /// FileDataToList, ImportFileData, allPoolEnd and newTaskPool.
        /// </summary>
        private AsyncManager _async;
        private DataService _service;
        private TemplateService _templateService;
        /// <summary>
        /// Set by StopImport and cleared only in clearDictionary, which runs at the start of a
        /// read. Read and import code tests it between folders, files and queued kinds and returns
        /// early; their finally blocks still count the task, so the run can end.
        /// </summary>
        private bool _needStop;
        /// <summary>
        /// Fund/asset-to-template relations loaded by initData, with rows that have neither
        /// template removed. The folder tasks look up their template here, while directoryIsRight
        /// checks against the list passed to FileDataToList.
        /// </summary>
        private List<HistoryTemplateRelation> _relationList;
        /// <summary>
        /// Copy of the fund/asset selection of the latest read; UpdateErrorData uses its FundId and
        /// AssetId pairs to drop earlier stored failures before adding this run's rejects.
        /// </summary>
        private List<HisFundAssetViewModel> _selectAssetList = new List<HisFundAssetViewModel>();
        /// <summary>
        /// Valid deal rows per source file, keyed by the file's full path. readDealData fills it
        /// under a lock, dealTask consumes it during import and clears it afterwards.
        /// </summary>
        private Dictionary<string, List<DealViewModel>> _dealDict=new Dictionary<string,List<DealViewModel>> ();
        /// <summary>
        /// Spot and future position rows per file path; readPositionData picks the dictionary by
        /// the folder's business type, and positionTaskAll clears both after importing.
        /// </summary>
        private Dictionary<string, List<PositionViewModel>> _spotPositionDict = new Dictionary<string, List<PositionViewModel>>();
        private Dictionary<string, List<PositionViewModel>> _futurePositionDict = new Dictionary<string, List<PositionViewModel>>();
        /// <summary>
        /// Capital rows per file path, split the same way as positions; fund-level capital, read
        /// with asset -1 and the spot business type, lands in the spot dictionary.
        /// </summary>
        private Dictionary<string, List<CapitalViewModel>> _spotCapitalDict = new Dictionary<string, List<CapitalViewModel>>();
        private Dictionary<string, List<CapitalViewModel>> _futureCapitalDict = new Dictionary<string, List<CapitalViewModel>>();

        /// <summary>
        /// Rows rejected by the Validate methods, each with ErrorInfo filled and ProcessStatus set
        /// to '2'. UpdateErrorData copies them into HistoryFailDataService, and the Load methods
        /// show them next to database rows.
        /// </summary>
        private List<DealViewModel> _dealErrorList = new List<DealViewModel>();
        private List<PositionViewModel> _positionErrorList = new List<PositionViewModel>();
        private List<CapitalViewModel> _capitalErrorList = new List<CapitalViewModel>();

        /// <summary>
        /// File-level problems found during a read: missing or empty folders, no files, parse
        /// failures, templates not found and files whose rows were all rejected. Sent to the view
        /// with ShowError when a read ends normally.
        /// </summary>
        private List<ImportErrorViewModel> _errorList = new List<ImportErrorViewModel>();
        /// <summary>
        /// Full paths of files whose rows were all rejected; they receive the fail suffix when
        /// FinishWaitAppendFail runs at the start of an import. clearDictionary leaves this list as
        /// it is.
        /// </summary>
        private List<string> _waitFailSuffixList = new List<string>();

        /// <summary>
        /// Valid row counts per "fundId_assetId" key, summed over the three kinds. For example 120
        /// valid deals and 30 valid positions for fund 5, asset 2 give "5_2" = 150; the dictionary
        /// goes to the view with ShowError.
        /// </summary>
        private Dictionary<string, int> _dataCountDict = new Dictionary<string, int>();
        /// <summary>
        /// Composite key of fund id, asset id, date string and template id for _actionTypeDict, so
        /// one delete request exists per combination.
        /// </summary>
        private readonly string keyFormat = "{0}_{1}_{2}_{3}";

        /// <summary>
        /// Delete requests collected during validation. Keyword lists the kinds seen for the key,
        /// joined by ';': 1 for deals, 2 for positions and 3 for capital, as passed by the three
        /// Validate methods.
        /// </summary>
        private Dictionary<string, jy_odelete_in> _actionTypeDict = new Dictionary<string, jy_odelete_in>();

        /// <summary>
        /// Batch ids passed to the import service. They are reset to 0 at the start of each import
        /// and then replaced by the BatchId of the first row the service returns, which later calls
        /// for the same kind pass back.
        /// </summary>
        private int _dealBatchId;
        private int _positionBatchId;
        private int _capitalBatchId;

        /// <summary>
        /// True while a read or import run is in progress; FileDataToList refuses to start while it
        /// is set, and allPoolEnd clears it when the counters match.
        /// </summary>
        private bool _isRunning;
        /// <summary>
        /// Kinds selected for the read, by index: 0 capital, 1 position, 2 deal, as the folder
        /// tasks and UpdateErrorData test them. The caller's array reference is stored as given.
        /// </summary>
        private bool[] _importType;
        /// <summary>
        /// Holds CNS_Status_File during a read and CNS_Status_Import during an import; allPoolEnd
        /// uses it to choose between ShowError and ImportEnd.
        /// </summary>
        private char _status;

        /// <summary>
        /// Root whose existence and subfolders fileDataToList checks before searching for the
        /// CNSHisOrgDirName folder; the fund folders themselves come from each selected model's
        /// GetDirectoryInfo.
        /// </summary>
        private string _filePath = Application.StartupPath + @"\HistoryData";
        /// <summary>
        /// Tasks counted as started and as finished in the current run. newTaskPool raises
        /// _taskCount, allPoolEnd(true) raises _endTaskCount, and the run ends when the two become
        /// equal.
        /// </summary>
        private int _taskCount;
        private int _endTaskCount;

        /// <summary>
        /// The AsyncManager is given the view's ExceptionHandler. Each collection is also created
        /// at its declaration; _relationList stays empty until initData replaces it.
        /// </summary>
        public HistoryImportPresenter(IHistoryImportView view)
        {
            _view = view;
            _async = new AsyncManager(view.ExceptionHandler);
            _service = new DataService();
            _templateService = new TemplateService();
            _dealDict = new Dictionary<string, List<DealViewModel>>();
            _spotPositionDict = new Dictionary<string, List<PositionViewModel>>();
            _futurePositionDict = new Dictionary<string, List<PositionViewModel>>();
            _spotCapitalDict = new Dictionary<string, List<CapitalViewModel>>();
            _futureCapitalDict = new Dictionary<string, List<CapitalViewModel>>();
            _errorList = new List<ImportErrorViewModel>();
            _dataCountDict = new Dictionary<string, int>();
            _relationList = new List<HistoryTemplateRelation>();
        }

        /// <summary>
        /// A relation load already running through _async is stopped before a new one is begun.
        /// </summary>
        public void InitData()
        {
            if (_async.IsRunning(initData))
            {
                _async.StopInvoke(initData);
            }
            _async.BeginInvoke(initData);
        }

        /// <summary>
        /// Same restart pattern as InitData for the deal grid; LoadPositionData and LoadCapitalData
        /// below do the same for their own kinds.
        /// </summary>
        public void LoadDealData(int fundId, int assetId)
        {
            if (_async.IsRunning<int, int>(loadDealData))
            {
                _async.StopInvoke<int, int>(loadDealData);
            }
            _async.BeginInvoke<int, int>(loadDealData, fundId, assetId);
        }

        public void LoadPositionData(int fundId, int assetId)
        {
            if (_async.IsRunning<int, int>(loadPositionData))
            {
                _async.StopInvoke<int, int>(loadPositionData);
            }
            _async.BeginInvoke<int, int>(loadPositionData, fundId, assetId);
        }

        public void LoadCapitalData(int fundId, int assetId)
        {
            if (_async.IsRunning<int, int>(loadCapitalData))
            {
                _async.StopInvoke<int, int>(loadCapitalData);
            }
            _async.BeginInvoke<int, int>(loadCapitalData, fundId, assetId);
        }

        /// <summary>
        /// Starts a read unless a run is already going, in which case the call returns without
        /// doing anything. The lock on _async keeps this setup from interleaving with allPoolEnd
        /// and newTaskPool running on pool threads.
        /// </summary>
        public void FileDataToList(List<HisFundAssetViewModel> paramIn, List<HistoryTemplateRelation> relationList, bool[] type)
        {
            lock (_async)
            {
                if (_isRunning)
                {
                    return;
                }
                _isRunning = true;
                // Resets the previous run's results, _needStop and both counters; _taskCount has
                // to be set after this call, or the reset would undo it.
                clearDictionary();
                // The reading itself counts as one task until every folder is queued, so a folder
                // task that ends early can't close the run.
                _taskCount = 1;
                _selectAssetList.Clear();
                _selectAssetList.AddRange(paramIn);
                _status = CNS_Status_File;
                _importType = type;
                // relationList travels as an argument to fileDataToList, which checks asset
                // folders against it; the queued folder tasks use _relationList instead.
                _async.BeginInvoke(fileDataToList, paramIn, relationList);
            }
        }

        public void ImportFileData()
        {
            lock (_async)
            {
                // _isRunning is set without the check done in FileDataToList, so this assumes the
                // read run has already ended. Both task counters start again for the import tasks;
                // ImportListData counts as one until it has queued them all.
                _isRunning = true;
                _taskCount = 1;
                _endTaskCount = 0;
                _status = CNS_Status_Import;
                // Runs on the calling thread while the lock is held, so pending fail renames are
                // done and the failure store is saved before any import task starts. _needStop is
                // not reset here, so a stop requested during the read still holds for the import.
                UpdateErrorData();
                _async.BeginInvoke(ImportListData);
            }
        }

        /// <summary>
        /// Only raises the flag and checks for completion without counting a task. Running tasks
        /// see the flag, return early and are counted in their finally blocks, and the last one
        /// ends the run; with _needStop set, allPoolEnd reports ImportEnd even for a read.
        /// </summary>
        public void StopImport()
        {
            _needStop = true;
            allPoolEnd(false);
        }

        /// <summary>
        /// 获取清算状态
        /// </summary>
        /// <param name="fundId"></param>
        /// <returns></returns>
        public int GetQsStatus(List<int> fundId)
        {
            // Stays 0 when the service call throws, after the error has been reported to the view,
            // so a 0 result can also mean the query failed.
            int status = 0;
            try
            {
                status = _service.QsState(fundId);
            }
            catch (Exception ex)
            {
                _async.CallView(_view.ExceptionHandler,new OException(Resources.GetQSProcessState, ex, false));
            }

            return status;
        }

        #region 读取数据
        //初始化数据初始化
        private void initData(AsyncContext context)
        {
            // The list is cleared before the cache refresh and the new query, so if either throws,
            // the presenter is left with no relations rather than the previous ones.
            try
            {
                //模板刷新
                _relationList.Clear();
                TemplateCache.Instance.Refresh();
                //获取关联关系
                _relationList = _templateService.GetHistoryRelationList(GContext.Get<IAppSession>().CompanyId);
                //移除全部都为0的
                _relationList.RemoveAll(x => x.SpotTemplateId == 0 && x.FutureTemplateId == 0);
                _async.CallView(_view.InitDataCallback, _relationList);
            }
            catch (Exception ex)
            {
                _async.CallView(_view.ExceptionHandler, new OException(Resources.InitDataFail, ex, false));
            }
        }
        //查询DB数据
        private void loadDealData(AsyncContext context, int fundId, int assetId)
        {
            try
            {
                // Database rows for the fund and asset are extended with rows that UpdateErrorData
                // stored after they failed validation, so the grid shows both; the stored rows
                // carry their ErrorInfo.
                List<DealViewModel> data = _service.GetDealData(fundId, assetId);

                //查询本地存储没提交到db的错误数据
                data.AddRange(HistoryFailDataService.Instance.DealErrorList.FindAll(x => x.FundId == fundId && x.AssetId == assetId));
                _async.CallView(_view.DataBinding, data);
            }
            catch (Exception ex)
            {
                _async.CallView(_view.ExceptionHandler, new OException(Resources.LoadDealDataFail, ex, false));
            }
        }

        //查询DB数据
        private void loadPositionData(AsyncContext context, int fundId, int assetId)
        {
            try
            {
                List<PositionViewModel> data = _service.GetPositionData(fundId, assetId);

                //查询本地存储没提交到db的错误数据
                data.AddRange(HistoryFailDataService.Instance.PositionErrorList.FindAll(x => x.FundId == fundId && x.AssetId == assetId));

                _async.CallView(_view.DataBinding, data);
            }
            catch (Exception ex)
            {
                _async.CallView(_view.ExceptionHandler, new OException(Resources.LoadPositionDataFail, ex, false));
            }
        }
        //查询DB数据
        private void loadCapitalData(AsyncContext context, int fundId, int assetId)
        {
            try
            {
                List<CapitalViewModel> data = _service.GetCapitalData(fundId, assetId);

                //查询本地存储没提交到db的错误数据
                data.AddRange(HistoryFailDataService.Instance.CapitalErrorList.FindAll(x => x.FundId == fundId && x.AssetId == assetId));
                _async.CallView(_view.DataBinding, data);
            }
            catch (Exception ex)
            {
                _async.CallView(_view.ExceptionHandler, new OException(Resources.LoadCapitalDataFail, ex, false));
            }
        }

        #region 读取文件数据
        //读取文件文件数据 
        private void fileDataToList(AsyncContext context, List<HisFundAssetViewModel> paramIn, List<HistoryTemplateRelation> relationList)
        {
            // Runs through _async after FileDataToList set _taskCount to 1; the finally block at
            // the end counts that reading task.
            DirectoryInfo di = new DirectoryInfo(_filePath);
            DirectoryInfo theFolder = null;
            try
            {
                // With no root or no subfolders, the view gets ImportEnd at once.
                // allPoolEnd(false) counts nothing; the finally block then counts the reading
                // task, which ends the run and, because the status is still the file status, also
                // sends ShowError with empty results.
                if (!di.Exists || di.GetDirectories().Length == 0)
                {
                    _async.CallView(_view.ImportEnd);
                    allPoolEnd(false);
                    return;
                }

                // The first subfolder named CNSHisOrgDirName is searched for; below, only whether
                // one was found matters.
                foreach (DirectoryInfo dir in di.GetDirectories())
                {
                    if (dir.Name == O.Common.Public.Consts.BusinessLayerConsts.CNSHisOrgDirName)
                    {
                        theFolder = dir;
                        break;
                    }
                }
                if (theFolder == null)
                {
                    // This returns before any task is queued, and the finally block then closes
                    // the run by ending the reading's own task.
                    return;
                }

                // Each selected fund or asset becomes zero or more pool tasks; a missing folder is
                // recorded as a file error and the model is skipped.
                foreach (HisFundAssetViewModel model in paramIn)
                {
                    DirectoryInfo fundDir = model.GetDirectoryInfo(O.Common.Public.Consts.BusinessLayerConsts.CNSHisOrgDirName);
                    if (!fundDir.Exists)
                    {
                        lock (_errorList)
                        {
                            _errorList.Add(new ImportErrorViewModel
                            {
                                FundName = model.FundName,
                                AssetName = model.AssetName,
                                ErrorType = ErrorType.FileError,
                                ErrorInfo = Resources.DirectoryNotExist,
                                FilePath = fundDir.FullName,
                                FileName = fundDir.Name,
                            });
                        }
                        continue;
                    }

                    #region 获取资产文件

                    // An AssetId of 0 or less marks a fund-level entry: its folder is queued as
                    // one fundToListInPool task when the spot template id is positive and the
                    // folder directly holds files. The future template id is not looked at for
                    // these entries.
                    if (model.AssetId <= 0)
                    {
                        if (model.SpotTemplateId > 0)
                        {
                            // Returning on stop still passes through finally, so the reading task
                            // is counted and the tasks already queued can finish the run.
                            if (_needStop) return;
                            if (fundDirIsRight(fundDir))
                                newTaskPool(fundToListInPool, fundDir);
                        }
                       
                    }
                    else
                    {
                        // For an asset, every subfolder matching the spot name pattern and,
                        // separately, every one matching the future pattern becomes its own task,
                        // provided directoryIsRight finds files and a template. A kind whose
                        // template id is not positive is skipped.
                        if (model.SpotTemplateId > 0)
                        {
                            DirectoryInfo[] spotDirs = fundDir.GetDirectories(BusinessLayerConsts.CNSHisDealSpotDirName);
                            foreach (DirectoryInfo spotdir in spotDirs)
                            {
                                if (_needStop) return;
                                if (directoryIsRight(spotdir, relationList))
                                    newTaskPool(spotToListInPool, spotdir);
                            }
                        }
                        if (model.FutureTemplateId > 0)
                        {

                            DirectoryInfo[] futureDirs = fundDir.GetDirectories(BusinessLayerConsts.CNSHisDealFutureDirName);
                            foreach (DirectoryInfo futuredir in futureDirs)
                            {
                                if (_needStop) return;
                                if (directoryIsRight(futuredir, relationList))
                                    newTaskPool(futureToListInPool, futuredir);
                            }
                        }
                    }
                    #endregion
                }
            }
            finally
            {
                // The reading's own task ends here, once every folder task is queued. If no folder
                // produced a task, this closes the run, or _isRunning would stay set.
                allPoolEnd(true);
            }
        }
        //往待加失败后缀的列表添加一个要修改名称的文件
        private void AddWaitAppendFail(string fileName)
        {
            // Duplicate paths are ignored, so a file is renamed at most once per
            // FinishWaitAppendFail.
            lock (_waitFailSuffixList)
            {
                if (!_waitFailSuffixList.Contains(fileName))
                {
                    _waitFailSuffixList.Add(fileName);
                }
            }
        }
        //处理待加失败后缀的列表中要修改名称的文件
        private void FinishWaitAppendFail()
        {
            // Files that no longer exist are skipped. The fail suffix is added without moving the
            // file, so it stays in its folder; the list is then emptied.
            lock (_waitFailSuffixList)
            {
                if (_waitFailSuffixList.Count > 0)
                {
                    foreach (string name in _waitFailSuffixList)
                    {
                        if (File.Exists(name))
                            AppendFileSuffix(new FileInfo(name), O.Common.Public.Consts.BusinessLayerConsts.CNSHisFail, false);
                    }

                    _waitFailSuffixList.Clear();
                }
            }
        }
        #endregion

        #region 导入数据
        //导入每个文件的数据
        private void ImportListData(AsyncContext context)
        {
            try
            {
                // The earlier server data for every validated fund, asset, date and template is
                // deleted before any new row is sent. If the delete fails, nothing is imported and
                // the run ends.
                HistoryDelete();
            }
            catch (Exception ex)
            {
                // The raw exception goes to the view. Counting this method's own task lets the run
                // end, since no import task was queued.
                _async.CallView(_view.ExceptionHandler, ex);
                allPoolEnd(true);
                return;
            }

            // Batch ids start at 0 for every import, so the first service call of each kind passes
            // 0.
            _dealBatchId = 0;
            _positionBatchId = 0;
            _capitalBatchId = 0;

            // A stop between steps counts this method's task and returns; tasks already queued
            // still run and end the run through their own finally blocks.
            if (_needStop) { allPoolEnd(true); return; }
            
            //优先放资金 =>持仓 =>成交.
            if (_futureCapitalDict.Count != 0 || _spotCapitalDict.Count != 0)
            {
                // capitalTaskAll takes no argument because it reads both capital dictionaries
                // directly. Capital, position and deal work run as three separate pool tasks,
                // queued in this order.
                newTaskPool(capitalTaskAll, null);
            }
            if (_needStop) { allPoolEnd(true); return; }
            if (_futurePositionDict.Count != 0 || _spotPositionDict.Count != 0)
            {
                newTaskPool(positionTaskAll, null);
            }
            if (_needStop) { allPoolEnd(true); return; }
            if (_dealDict.Count != 0)
            {
                // dealTask receives the dictionary as its state object and casts it back.
                newTaskPool(dealTask, _dealDict);
            }

            // Every import task is queued, so this method's own task ends. If none of the
            // dictionaries had data, this is what ends the import run.
            allPoolEnd(true);
        }
        /// <summary>
        /// Called from ImportFileData. For each kind selected in _importType, stored failures for
        /// the selected fund/asset pairs are removed and this read's rejects added, then the store
        /// is saved. With _importType {true, false, true}, the capital and deal failures for those
        /// pairs are replaced and stored position failures stay as they were.
        /// </summary>
        public void UpdateErrorData()
        {
            FinishWaitAppendFail();
            if (_importType[2])
            {
                foreach (HisFundAssetViewModel item in _selectAssetList)
                {
                    // Stored failures are removed by FundId and AssetId.
                    HistoryFailDataService.Instance.DealErrorList.RemoveAll(x => x.FundId == item.FundId && x.AssetId == item.AssetId);
                }
                HistoryFailDataService.Instance.DealErrorList.AddRange(_dealErrorList);
            }
            if (_importType[1])
            {
                foreach (HisFundAssetViewModel item in _selectAssetList)
                {
                    HistoryFailDataService.Instance.PositionErrorList.RemoveAll(x => x.FundId == item.FundId && x.AssetId == item.AssetId);
                }
                HistoryFailDataService.Instance.PositionErrorList.AddRange(_positionErrorList);
            }
            if (_importType[0])
            {
                foreach (HisFundAssetViewModel item in _selectAssetList)
                {
                    HistoryFailDataService.Instance.CapitalErrorList.RemoveAll(x => x.FundId == item.FundId && x.AssetId == item.AssetId);
                }
                HistoryFailDataService.Instance.CapitalErrorList.AddRange(_capitalErrorList);
            }
            HistoryFailDataService.Instance.Save();
        }
        //导入成交线程任务
        private void dealTask(object objData)
        {
            // The grouping query is deferred and only runs when the foreach inside the try starts,
            // so a failure there is reported as a deal import failure.
            var dealDict = objData as Dictionary<string, List<DealViewModel>>;
            //调用存储过程批量导入
            // Files are grouped by the AssetId of their first row. A file list is only added to
            // the dictionary after validation left it non-empty, so Value[0] exists.
            var data = from temp in dealDict  //导入分组排序
                       group temp by temp.Value[0].AssetId into g
                       select g;
            try
            {
                // An empty dictionary still reaches finally, which clears it and counts the task.
                if (dealDict.Count == 0) return; //没有数据时

                // Groups come in the order of each asset's first file in the dictionary's
                // enumeration, and files keep that order within a group, so one asset's files are
                // imported one after another.
                foreach (var temp in data)
                {
                    foreach (KeyValuePair<string, List<DealViewModel>> item in temp)
                    {
                        // A stop is checked between files only; a file already inside importDeal
                        // is finished and gets its suffix.
                        if (_needStop) return;
                        importDeal(item.Key, item.Value);
                    }
                }
            }
            catch (Exception ex)
            {
                _async.CallView(_view.ExceptionHandler, new OException(Resources.DealImportFail, ex, false));

            }
            finally
            {
                // Clearing here means a second ImportFileData without a new read queues no deal
                // task, because ImportListData finds the dictionary empty.
                dealDict.Clear();
                allPoolEnd(true);
            }
        }
        //导入持仓线程任务
        private void positionTaskAll(object obj)
        {
            // Future positions are imported before spot positions, one file after another in this
            // single task; an exception from the first call skips the second and is reported once.
            try
            {
                if (_futurePositionDict.Count > 0)
                {
                    positionTask(_futurePositionDict);
                }
                if (_spotPositionDict.Count > 0)
                {
                    positionTask(_spotPositionDict);
                }
            }
            catch (Exception ex)
            {
                _async.CallView(_view.ExceptionHandler, new OException(Resources.PositionImportFail, ex, false));
            }
            finally
            {
                // Both dictionaries are cleared even after a failure or a stop, so rows not yet
                // sent are gone until the next read.
                _futurePositionDict.Clear();
                _spotPositionDict.Clear();
                allPoolEnd(true);
            }
        }
        //导入资金线程任务
        private void capitalTaskAll(object obj)
        {
            // Same structure as positionTaskAll: future capital files first, then spot, which also
            // holds fund-level capital.
            try
            {
                if (_futureCapitalDict.Count > 0)
                {
                    capitalTask(_futureCapitalDict);
                }
                if (_spotCapitalDict.Count > 0)
                {
                    capitalTask(_spotCapitalDict);
                }
            }
            catch (Exception ex)
            {
                _async.CallView(_view.ExceptionHandler, new OException(Resources.CapitalImportFail, ex, false));
            }
            finally
            {
                _futureCapitalDict.Clear();
                _spotCapitalDict.Clear();
                allPoolEnd(true);
            }
        }

        /// <summary>
        /// Keys are copied to an array before the loop, and the dictionary stays locked for the
        /// whole import of this kind.
        /// </summary>
        private void positionTask(Dictionary<string, List<PositionViewModel>> dicData)
        {
            //调用存储过程批量导入
            lock (dicData)
            {
                if (dicData.Count == 0)
                {
                    return;
                }
                string[] fileKeys = dicData.Keys.ToArray();
                foreach (string item in fileKeys)
                {
                    if (_needStop) return;
                    importPosition(item, dicData[item]);
                }
            }
        }
        /// <summary>
        /// Same loop as positionTask without the lock; a stop breaks out and the remaining files
        /// stay unimported.
        /// </summary>
        private void capitalTask(Dictionary<string, List<CapitalViewModel>> dicData)
        {
            //调用存储过程批量导入
            if (dicData.Count == 0) return;
            string[] fileKeys = dicData.Keys.ToArray();
            foreach (string item in fileKeys)
            {
                if (_needStop) break;
                importCapital(item, dicData[item]);
            }

        }
        #endregion 

        #region 读取单个文件数据
        //读取文件信息 
        private void readDealData(string dirFullName, int fundId, int assetId, string fundName, string assetName,
            ColumnTemplate template, string businessType)
        {
            // count totals rows parsed before validation across all files, so the NoData error at
            // the end appears only when no file produced any rows; files whose rows were all
            // rejected get an EmptyDataError entry instead.
            int count = 0;

            try
            {
                //查询符合后缀名的文件路径 如果没有符合的需要删除对应空的文件夹等
                List<string> fileList = DataImportConvertHelperEx.GetCanImportFilesFormDirectory(dirFullName);
                // An empty file list adds one folder-level error and returns, without touching
                // _dataCountDict or calling the view's read callback.
                if (fileList.Count <= 0)
                {
                    lock (_errorList)
                    {
                        _errorList.Add(new ImportErrorViewModel
                        {
                            FundName = fundName,
                            AssetName = assetName,
                            ErrorType = ErrorType.FileError,
                            ErrorInfo = Resources.DealHistory + Resources.NotFoundFile,
                            FilePath = dirFullName
                        });
                    }
                    return;
                }

                foreach (string file in fileList)
                {
                    if (_needStop)
                        return;
                    FileInfo fileInfo = new FileInfo(file);
                    List<DealViewModel> dealList = new List<DealViewModel>();
                    // A parse failure is recorded against this file and the loop moves on to the
                    // next file.
                    try
                    {
                        dealList = HistoryTemplateStatic.GetDealDataList(fileInfo.FullName, template.TemplateID);
                    }
                    catch (Exception ex)
                    {
                        lock (_errorList)
                        {
                            _errorList.Add(new ImportErrorViewModel
                                {
                                    FundName = fundName,
                                    AssetName = assetName,
                                    ErrorType = ErrorType.FileError,
                                    ErrorInfo = ex.Message,
                                    FilePath = dirFullName,
                                    FileName = file
                                });
                        }
                        continue;
                    }

                    // A null or empty result skips the file without an error entry; the count
                    // check after the loop reports the folder when every file ends up like this.
                    if (dealList != null && dealList.Count > 0)
                    {
                        count += dealList.Count;
                        if (_needStop)
                            return;
                        //导入前校验
                        ValidateDealData(dealList);
                        // ValidateDealData removes rejected rows from dealList in place, so 0 here
                        // means every row failed; the file is reported and queued for the fail
                        // suffix instead of being imported.
                        if (dealList.Count <= 0)
                        {
                            lock (_errorList)
                            {
                                _errorList.Add(new ImportErrorViewModel
                                    {
                                        FundName = fundName,
                                        AssetName = assetName,
                                        ErrorType = ErrorType.EmptyDataError,
                                        ErrorInfo = string.Empty,
                                        FilePath = fileInfo.Directory.FullName,
                                        FileName = fileInfo.Name
                                    });
                            }
                            AddWaitAppendFail(file);
                            continue;
                        }

                        if (_needStop)
                            return;

                        //导入成交数据
                        lock (_dealDict)
                        {
                            // The file's full path is the key, so each file is imported on its own
                            // and its suffix reflects only its own rows.
                            _dealDict.Add(fileInfo.FullName, dealList);
                        }
                        lock (_dataCountDict)
                        {
                            // Counts are kept per fund and asset, across files and kinds: two
                            // files of 40 and 60 valid deals for fund 5, asset 2 leave "5_2" at
                            // 100, plus any positions or capital read for the same pair.
                            if (_dataCountDict.ContainsKey(string.Format("{0}_{1}", fundId, assetId)))
                            {
                                _dataCountDict[string.Format("{0}_{1}", fundId, assetId)] += dealList.Count;
                            }
                            else
                            {
                                _dataCountDict[string.Format("{0}_{1}", fundId, assetId)] = dealList.Count;
                            }
                        }
                        // The callback gets this file's valid row count, not the running total.
                        _async.CallView(_view.ReadDealCallback, fundId, assetId, dealList.Count);
                    }
                }

                if (count == 0)
                {
                    lock (_errorList)
                    {
                        _errorList.Add(new ImportErrorViewModel
                        {
                            FundName = fundName,
                            AssetName = assetName,
                            ErrorType = ErrorType.FileError,
                            ErrorInfo = Resources.DealHistory + Resources.NoData,
                            FilePath = dirFullName
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                // Any other failure ends this folder's read: the remaining files are not read, an
                // error entry is added and the exception is also sent to the view.
                lock (_errorList)
                {
                    _errorList.Add(new ImportErrorViewModel
                    {
                        FundName = fundName,
                        AssetName = assetName,
                        ErrorType = ErrorType.FileError,
                        ErrorInfo = ex.Message,
                        FilePath = dirFullName
                    });
                }
                _async.CallView(_view.ExceptionHandler, new OException(Resources.DealDataReadFail, ex, false));
            }
        }
        //读取持仓数据 
        private void readPositionData(string dirFullName, int fundId, int assetId, string fundName, string assetName,
            ColumnTemplate template, string businessType)
        {
            // Follows readDealData step for step; the differences are that the business type
            // selects the spot or future dictionary and the uniqueness rules in
            // ValidatePositionData.
            try
            {
                int count = 0;
                //查询符合后缀名的文件路径 如果没有符合的需要删除对应空的文件夹等
                List<string> fileList = DataImportConvertHelperEx.GetCanImportFilesFormDirectory(dirFullName);
                if (fileList.Count <= 0)
                {
                    lock (_errorList)
                    {
                        _errorList.Add(new ImportErrorViewModel
                        {
                            FundName = fundName,
                            AssetName = assetName,
                            ErrorType = ErrorType.FileError,
                            ErrorInfo = Resources.PositionHistory + Resources.NotFoundFile,
                            FilePath = dirFullName
                        });
                    }
                    return;
                }

                foreach (string file in fileList)
                {
                    if (_needStop)
                        return;

                    FileInfo fileInfo = new FileInfo(file);
                    List<PositionViewModel> positionList = new List<PositionViewModel>();
                    try
                    {
                        positionList = HistoryTemplateStatic.GetPositionDataList(fileInfo.FullName, template.TemplateID);
                    }
                    catch (Exception ex)
                    {
                        lock (_errorList)
                        {
                            _errorList.Add(new ImportErrorViewModel
                                {
                                    FundName = fundName,
                                    AssetName = assetName,
                                    ErrorType = ErrorType.FileError,
                                    ErrorInfo = ex.Message,
                                    FilePath = dirFullName,
                                    FileName = file
                                });
                        }
                        continue;
                    }

                    if (positionList != null && positionList.Count > 0)
                    {
                        count += positionList.Count;
                        if (_needStop)
                            return;

                        ValidatePositionData(positionList, businessType);
                        if (positionList.Count <= 0)
                        {
                            lock (_errorList)
                            {
                                _errorList.Add(new ImportErrorViewModel
                                    {
                                        FundName = fundName,
                                        AssetName = assetName,
                                        ErrorType = ErrorType.EmptyDataError,
                                        ErrorInfo = string.Empty,
                                        FilePath = fileInfo.Directory.FullName,
                                        FileName = fileInfo.Name
                                    });
                            }
                            AddWaitAppendFail( file);
                            continue;
                        }

                        if (_needStop)
                            return;

                        // Only the spot folder name constant sends rows to the spot dictionary;
                        // any other business type goes to the future dictionary.
                        if (businessType == BusinessLayerConsts.CNSHisDealSpotDirName)
                        {
                            lock (_spotPositionDict)
                            {
                                _spotPositionDict.Add(fileInfo.FullName, positionList);
                            }
                        }
                        else
                        {
                            lock (_futurePositionDict)
                            {
                                _futurePositionDict.Add(fileInfo.FullName, positionList);
                            }
                        }
                        // A stop here leaves the rows in the dictionary but skips the count update
                        // and the view callback.
                        if (_needStop)
                            return;
                        lock (_dataCountDict)
                        {
                            if (_dataCountDict.ContainsKey(string.Format("{0}_{1}", fundId, assetId)))
                            {
                                _dataCountDict[string.Format("{0}_{1}", fundId, assetId)] += positionList.Count;
                            }
                            else
                            {
                                _dataCountDict[string.Format("{0}_{1}", fundId, assetId)] = positionList.Count;
                            }
                        }
                        _async.CallView(_view.ReadPositionCallback, fundId, assetId, positionList.Count);
                    }
                }

                if (count == 0)
                {
                    lock (_errorList)
                    {
                        _errorList.Add(new ImportErrorViewModel
                        {
                            FundName = fundName,
                            AssetName = assetName,
                            ErrorType = ErrorType.FileError,
                            ErrorInfo = Resources.PositionHistory + Resources.NoData,
                            FilePath = dirFullName
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                lock (_errorList)
                {
                    _errorList.Add(new ImportErrorViewModel
                    {
                        FundName = fundName,
                        AssetName = assetName,
                        ErrorType = ErrorType.FileError,
                        ErrorInfo = ex.Message,
                        FilePath = dirFullName
                    });
                }
                _async.CallView(_view.ExceptionHandler, new OException(Resources.PositionDataReadFail, ex, false));
            }
        }
        //读取资金数据 
        private void readCapitalData(string dirFullName, int fundId, int assetId, string fundName, string assetName,
            ColumnTemplate template, string businessType, string sysDate)
        {
            // Same steps as readDealData; GetFundDataList also receives fundId and assetId, and
            // assetId is -1 for fund-level folders.
            try
            {
                int count = 0;
                //查询符合后缀名的文件路径 如果没有符合的需要删除对应空的文件夹等
                List<string> fileList = DataImportConvertHelperEx.GetCanImportFilesFormDirectory(dirFullName);
                if (fileList.Count <= 0)
                {
                    lock (_errorList)
                    {
                        _errorList.Add(new ImportErrorViewModel
                        {
                            FundName = fundName,
                            AssetName = assetName,
                            ErrorType = ErrorType.FileError,
                            ErrorInfo = Resources.CapitalHistory + Resources.NotFoundFile,
                            FilePath = dirFullName
                        });
                    }
                    return;
                }

                foreach (string file in fileList)
                {
                    if (_needStop)
                        return;

                    FileInfo fileInfo = new FileInfo(file);
                    List<CapitalViewModel> capitalList = new List<CapitalViewModel>();
                    try
                    {
                        capitalList = HistoryTemplateStatic.GetFundDataList(fileInfo.FullName, template.TemplateID,
                                                                            fundId, assetId);
                    }
                    catch (Exception ex)
                    {
                        lock (_errorList)
                        {
                            _errorList.Add(new ImportErrorViewModel
                                {
                                    FundName = fundName,
                                    AssetName = assetName,
                                    ErrorType = ErrorType.FileError,
                                    ErrorInfo = ex.Message,
                                    FilePath = dirFullName,
                                    FileName = file
                                });
                        }
                        continue;
                    }

                    if (capitalList != null && capitalList.Count > 0)
                    {
                        count += capitalList.Count;
                        if (_needStop)
                            return;


                        ValidateCapitalData(capitalList);
                        // After ValidateCapitalData only the rows that passed remain in
                        // capitalList, so 0 means every row of the file was rejected.
                        if (capitalList.Count <= 0)
                        {
                            lock (_errorList)
                            {
                                _errorList.Add(new ImportErrorViewModel
                                    {
                                        FundName = fundName,
                                        AssetName = assetName,
                                        ErrorType = ErrorType.EmptyDataError,
                                        ErrorInfo = string.Empty,
                                        FilePath = fileInfo.Directory.FullName,
                                        FileName = fileInfo.Name
                                    });
                            }
                            AddWaitAppendFail(file);
                            continue;
                        }
                        if (_needStop)
                            return;
                        // Fund-level folders pass the spot business type, so their rows go to the
                        // spot capital dictionary.
                        if (businessType == BusinessLayerConsts.CNSHisDealSpotDirName)
                        {
                            lock (_spotCapitalDict)
                            {
                                _spotCapitalDict.Add(fileInfo.FullName, capitalList);
                            }
                        }
                        else
                        {
                            lock (_futureCapitalDict)
                            {
                                _futureCapitalDict.Add(fileInfo.FullName, capitalList);
                            }
                        }
                        lock (_dataCountDict)
                        {
                            if (_dataCountDict.ContainsKey(string.Format("{0}_{1}", fundId, assetId)))
                            {
                                _dataCountDict[string.Format("{0}_{1}", fundId, assetId)] += capitalList.Count;
                            }
                            else
                            {
                                _dataCountDict[string.Format("{0}_{1}", fundId, assetId)] = capitalList.Count;
                            }
                        }
                        _async.CallView(_view.ReadCapitalCallback, fundId, assetId, capitalList.Count);
                    }
                }

                if (count == 0)
                {
                    lock (_errorList)
                    {
                        _errorList.Add(new ImportErrorViewModel
                        {
                            FundName = fundName,
                            AssetName = assetName,
                            ErrorType = ErrorType.FileError,
                            ErrorInfo = Resources.CapitalHistory + Resources.NoData,
                            FilePath = dirFullName
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                lock (_errorList)
                {
                    _errorList.Add(new ImportErrorViewModel
                    {
                        FundName = fundName,
                        AssetName = assetName,
                        ErrorType = ErrorType.FileError,
                        ErrorInfo = ex.Message,
                        FilePath = dirFullName
                    });
                }
                _async.CallView(_view.ExceptionHandler, new OException(Resources.CapitalDataReadFail, ex, false));
            }
        }

        #endregion

        #region 导入前校验

        //成交数据校验
        private void ValidateDealData(List<DealViewModel> dealList)
        {
            if (dealList == null || dealList.Count == 0)
            {
                return;
            }

            List<DealViewModel> tempList = new List<DealViewModel>();
            // Rules are tried in order and the first failing one sets ErrorInfo; a row with DealNo
            // "12.5" is reported for the decimal rule even if its price is also empty. A row that
            // passes every rule registers its fund, asset, deal date and template as type 1 in
            // _actionTypeDict.
            foreach (DealViewModel deal in dealList)
            {
                if (string.IsNullOrWhiteSpace(deal.DealNo))
                {
                    deal.ErrorInfo = string.Format("{0}:{1}", Resources.FailValidateData, Resources.DealNoNotNull);
                    tempList.Add(deal);
                }
                else if (deal.DealNo == "0")
                {
                    deal.ErrorInfo = string.Format("{0}:{1}", Resources.FailValidateData, Resources.DealNoNot0);
                    tempList.Add(deal);
                }
                else if (deal.DealNo.Contains("."))
                {
                    deal.ErrorInfo = string.Format("{0}:{1}", Resources.FailValidateData, Resources.DealNoNotDecimal);
                    tempList.Add(deal);
                }
                else if (string.IsNullOrWhiteSpace(deal.ReportCode))
                {
                    deal.ErrorInfo = string.Format("{0}:{1}", Resources.FailValidateData, Resources.ReportCodeNotNull);
                    tempList.Add(deal);
                }
                else if (string.IsNullOrWhiteSpace(deal.EntrustDirection))
                {
                    deal.ErrorInfo = string.Format("{0}:{1}", Resources.FailValidateData, Resources.EntrustDirectionMustNotNull);
                    tempList.Add(deal);
                }
                else if (string.IsNullOrWhiteSpace(deal.DealPrice))
                {
                    deal.ErrorInfo = string.Format("{0}:{1}", Resources.FailValidateData, Resources.DealPriceNotNull);
                    tempList.Add(deal);
                }
                else if (string.IsNullOrWhiteSpace(deal.DealAmount))
                {
                    deal.ErrorInfo = string.Format("{0}:{1}", Resources.FailValidateData, Resources.DealAmountNotNull);
                    tempList.Add(deal);
                }
                else//校验通过
                {
                    UpdateActionTypeDict(deal.FundId, deal.AssetId, deal.DealDate, deal.TemplateId, 1);
                }
            }
            // Rejected rows are removed after the loop, because the list can't change while
            // foreach walks it.
            if (tempList.Count > 0)
            {
                foreach (DealViewModel rejected in tempList)
                {
                    dealList.Remove(rejected);
                }
                lock (_dealErrorList)
                {
                    _dealErrorList.AddRange(tempList);
                    // ProcessStatus is set on the whole shared list, including rows added earlier
                    // from other files, which all receive the same value.
                    _dealErrorList.ForEach(x => x.ProcessStatus = '2');
                }
            }
        }
        //持仓数据校验
        private void ValidatePositionData(List<PositionViewModel> positionList, string businessType)
        {
            if (positionList == null || positionList.Count == 0)
            {
                return;
            }
            List<PositionViewModel> tempList = new List<PositionViewModel>();
            // Uniqueness is checked before required fields, so a duplicated row is reported as not
            // unique even when its code is empty. Each count includes the row itself, so > 1 means
            // another row matches, and every row of a duplicate set is rejected: two identical
            // spot rows are both removed.
            foreach (PositionViewModel position in positionList)
            {
                // Spot rows are compared by code, name, market, holder and date; the two branches
                // below apply only to other business types.
                if (businessType == BusinessLayerConsts.CNSHisDealSpotDirName)
                {
                    if (positionList.Count(other =>
                        other.RepordCode == position.RepordCode && other.StockName == position.StockName &&
                        other.MarketName == position.MarketName && other.StockholderId == position.StockholderId
                        && other.BusinessDate == position.BusinessDate) > 1)
                    {
                        position.ErrorInfo = string.Format("{0}:{1}", Resources.FailValidateData, Resources.PositionNotUnique);
                        tempList.Add(position);
                        continue;
                    }
                }
                else if (string.IsNullOrWhiteSpace(position.StockholderId))
                {
                    // Without a holder id, rows of other business types are matched by code,
                    // invest type, position type and date.
                    if (positionList.Count(other =>
                    other.RepordCode == position.RepordCode && other.InvestType == position.InvestType &&
                    other.PositionType == position.PositionType
                    && other.BusinessDate == position.BusinessDate) > 1)
                    {
                        position.ErrorInfo = string.Format("{0}:{1}", Resources.FailValidateData,
                                                           Resources.PositionNotUniqueInvestType);
                        tempList.Add(position);
                        continue;
                    }
                }
                else
                {
                    // With a holder id, rows match by code, holder, position type and date, and,
                    // when an invest type is given, also by code, invest type, position type and
                    // date; a match on either key rejects the row.
                    if (positionList.Count(other =>
                    other.RepordCode == position.RepordCode && other.StockholderId == position.StockholderId &&
                    other.PositionType == position.PositionType
                    && other.BusinessDate == position.BusinessDate) > 1)
                    {
                        position.ErrorInfo = string.Format("{0}:{1}", Resources.FailValidateData, Resources.PositionNotUnique);
                        tempList.Add(position);
                        continue;
                    }
                    if (!string.IsNullOrWhiteSpace(position.InvestType))
                    {
                        if (positionList.Count(other =>
                        other.RepordCode == position.RepordCode && other.InvestType == position.InvestType && other.PositionType == position.PositionType
                        && other.BusinessDate == position.BusinessDate) > 1)
                        {
                            position.ErrorInfo = string.Format("{0}:{1}", Resources.FailValidateData, Resources.PositionNotUniqueBoth);
                            tempList.Add(position);
                            continue;
                        }
                    }
                }

                // Required fields are checked only for rows that passed the uniqueness step.
                if (string.IsNullOrWhiteSpace(position.RepordCode))
                {
                    position.ErrorInfo = string.Format("{0}:{1}", Resources.FailValidateData, Resources.ReportCodeNotNull);
                    tempList.Add(position);
                }
                else if (string.IsNullOrWhiteSpace(position.CurrentAmount))
                {
                    position.ErrorInfo = string.Format("{0}:{1}", Resources.FailValidateData, Resources.CurrentAmountNotNull);
                    tempList.Add(position);
                }
                else if (businessType == BusinessLayerConsts.CNSHisDealFutureDirName &&
                    string.IsNullOrWhiteSpace(position.StockholderId) && string.IsNullOrWhiteSpace(position.InvestType))
                {
                    // Future rows need at least one of holder id and invest type.
                    position.ErrorInfo = string.Format("{0}:{1}", Resources.FailValidateData, Resources.BothStockholderIdAndInvestType);
                    tempList.Add(position);
                }
                else//校验通过
                {
                    // Valid positions register type 2 under their business date.
                    UpdateActionTypeDict(position.FundId, position.AssetId, position.BusinessDate, position.TemplateId, 2);
                }
            }
            if (tempList.Count > 0)
            {
                foreach (PositionViewModel rejected in tempList)
                {
                    positionList.Remove(rejected);
                }
                lock (_positionErrorList)
                {
                    _positionErrorList.AddRange(tempList);
                    _positionErrorList.ForEach(x => x.ProcessStatus = '2');
                }
            }
        }
        //资金数据校验
        private void ValidateCapitalData(List<CapitalViewModel> capitalList)
        {
            if (capitalList == null || capitalList.Count == 0)
            {
                return;
            }
            List<CapitalViewModel> tempList = new List<CapitalViewModel>();
            foreach (CapitalViewModel capital in capitalList)
            {
                // An empty BusinessDate is rejected before the other checks; the date is part of
                // both the uniqueness key and the delete key.
                if (string.IsNullOrWhiteSpace(capital.BusinessDate))
                {
                    capital.ErrorInfo = string.Format("{0}:{1}", Resources.FailValidateData, Resources.CapitalHistotyBusinessDateNotNull);
                    tempList.Add(capital);
                }
                else if (capitalList.Count(other =>
                        other.CapitalAccountNo == capital.CapitalAccountNo && other.AssetId == capital.AssetId &&
                        other.BusinessDate == capital.BusinessDate) > 1)
                {
                    // Rows sharing capital account, asset and date with another row are all
                    // rejected, as with positions.
                    capital.ErrorInfo = string.Format("{0}:{1}", Resources.FailValidateData,
                                                       Resources.CapitalNotUnique);
                    tempList.Add(capital);
                }
                else if (!ImportBizCommon.ValidateBalance(capital.CurrentBalance) ||
                    !ImportBizCommon.ValidateBalance(capital.TotalValue) ||
                    !ImportBizCommon.ValidateBalance(capital.NetValue) ||
                    !ImportBizCommon.ValidateBalance(capital.HgAsset) ||
                    !ImportBizCommon.ValidateBalance(capital.UnitNav) ||
                    !ImportBizCommon.ValidateBalance(capital.TotalUnitDividends)||
                    !ImportBizCommon.ValidateBalance(capital.AvailableBalance)
                    )
                {
                    // A row fails here when ImportBizCommon.ValidateBalance refuses any one of the
                    // seven amounts.
                    capital.ErrorInfo = string.Format("{0}:{1}", Resources.FailValidateData,
                                                      Resources.CapitalDigitNotSup);
                    tempList.Add(capital);
                }
                else//校验通过
                {
                    // Valid capital registers type 3; HistoryDelete leaves out keys that have only
                    // this type.
                    UpdateActionTypeDict(capital.FundId, capital.AssetId, capital.BusinessDate, capital.TemplateId, 3);
                }
            }
            if (tempList.Count > 0)
            {
                foreach (CapitalViewModel rejected in tempList)
                {
                    capitalList.Remove(rejected);
                }
                lock (_capitalErrorList)
                {
                    _capitalErrorList.AddRange(tempList);
                    _capitalErrorList.ForEach(x => x.ProcessStatus = '2');
                }
            }
        }

        //清除原有数据，只有资金的记录不清
        private void HistoryDelete()
        {
            // Runs under the lock on _actionTypeDict; with no entries the service is not called.
            lock (_actionTypeDict)
            {
                if (_actionTypeDict.Count <= 0)
                {
                    return;
                }
                List<jy_odelete_in> list = _actionTypeDict.Keys.Select(x => _actionTypeDict[x]).ToList();
                // Only entries whose Keyword is exactly "3" are dropped, so a key seen only in
                // capital files sends no delete, while "3;2" or "1;3" is still sent with its full
                // Keyword.
                list.RemoveAll(o => o.Keyword == 3.ToString());

                _service.HistoryDelete(list);
            }
        }
        //按基金、资产、日期、模板记录校验通过的数据类型
        private void UpdateActionTypeDict(int fundId, int assetId, string date, int templateId, int type)
        {
            // One request object per key; later rows only extend its Keyword. A deal row and then
            // a position row for the same fund, asset, date and template give "1;2", and further
            // deal rows leave it unchanged; the Contains test is enough because the types are
            // single digits.
            lock (_actionTypeDict)
            {
                jy_odelete_in actionType;
                if (_actionTypeDict.TryGetValue(string.Format(keyFormat, fundId, assetId, date, templateId), out actionType))
                {
                    if (!actionType.Keyword.Contains(type.ToString()))
                    {
                        actionType.Keyword = actionType.Keyword + ";" + type;
                    }
                }
                else
                {
                    actionType = new jy_odelete_in();
                    actionType.FundId = fundId;
                    actionType.AssetId = assetId;
                    // TradeDate holds the date string converted by ConvertHelper, while the
                    // dictionary key uses the raw string.
                    actionType.TradeDate = ConvertHelper.ConvertToInt32(date);
                    actionType.ConfigId = templateId;
                    actionType.Keyword = type.ToString();
                    _actionTypeDict.Add(string.Format(keyFormat, fundId, assetId, date, templateId), actionType);
                }
            }
        }
        #endregion

        #region 导出数据到DB
    

        //导入成交数据
        private void importDeal(string fileFullName, List<DealViewModel> data)
        {
            // Rows are grouped by DealDate in ascending string order and sent in batches of at
            // most 1000 within one date, so no batch mixes dates. For example 2500 rows on one
            // date and 300 on a later one are sent as 1000, 1000, 500 and then 300.
            FileInfo fileInfo = new FileInfo(fileFullName);
            int readCount = 0;
            int failCount = 0;
            try
            {
                List<DealViewModel> tempData = new List<DealViewModel>();

                foreach (var temp in data.GroupBy(o => o.DealDate).OrderBy(p => p.Key))
                {
                    // readCount restarts for each date, so the last row of each date group flushes
                    // the pending batch.
                    readCount = 0;
                    //进入处理为1000条以内的操作
                    foreach (DealViewModel item in temp)
                    {
                        readCount++; //读取总条数
                        tempData.Add(item);

                        if (tempData.Count == 1000 || readCount == temp.Count())
                        {
                            // The service returns result rows; failures counted are those with a
                            // non-zero ErrorNo whose DealDate matches the date of the current
                            // batch.
                            List<DealImportOut> error=_service.ImportDeal(tempData, _dealBatchId);
                            if (error != null && error.Count != 0)
                            {
                                _dealBatchId = error[0].BatchId;
                            }
                            int dataCount = error.Count(result => result.ErrorNo != 0 && result.DealDate.ToString() == item.DealDate);
                            failCount += dataCount;
                            // Progress is reported with the size of the batch just sent.
                            _view.ImportDealCallback(item.FundId, item.AssetId, tempData.Count);
                            tempData.Clear();
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                //传进来的数据都失败算
                failCount = data.Count;
                // The whole file counts as failed, including batches sent before the exception.
                _async.CallView(_view.ExceptionHandler, new OException(Resources.DealImportFail+fileInfo.FullName, ex, false));
            }
            finally
            {
                // Every row failed: fail suffix, file stays in place. No row failed: success
                // suffix and move to the backup folder. Otherwise partial suffix without a move.
                // With 100 rows, 100 failures means fail and 30 means partial.
                if (failCount == data.Count)
                {
                    AppendFileSuffix(fileInfo, O.Common.Public.Consts.BusinessLayerConsts.CNSHisFail, false);
                }
                else if (failCount == 0)
                {
                    AppendFileSuffix(fileInfo, O.Common.Public.Consts.BusinessLayerConsts.CNSHisSuc, true);
                }
                else
                {
                    AppendFileSuffix(fileInfo, O.Common.Public.Consts.BusinessLayerConsts.CNSHisPartSuc, false);
                }
            }
        }
        //导入持仓数据
        private void importPosition(string fileFullName, List<PositionViewModel> data)
        {
            // Same batching as importDeal, grouped by BusinessDate and compared with the service's
            // TradeDate.
            FileInfo fileInfo = new FileInfo(fileFullName);
            List<PositionViewModel> tempList = new List<PositionViewModel>();
            int readCount = 0;
            int failCount = 0;
            try
            {
                foreach (var temp in data.GroupBy(o => o.BusinessDate).OrderBy(p => p.Key))
                {
                    readCount = 0;
                    //进入处理为1000条以内的操作
                    foreach (PositionViewModel item in temp)
                    {
                        readCount++; //读取总条数
                        tempList.Add(item);

                        if (tempList.Count == 1000 || readCount == temp.Count())
                        {
                            List<PositionImportOut> error = _service.ImportPosition(tempList, _positionBatchId);
                            if (error != null && error.Count != 0)
                            {
                                _positionBatchId = error[0].BatchId;
                            }
                            int dataCount = error.Count(result => result.ErrorNo != 0 && result.TradeDate.ToString() == item.BusinessDate);
                            failCount += dataCount;
                            _view.ImportPositionCallback(item.FundId, item.AssetId, tempList.Count);

                            tempList.Clear();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                //传进来的数据都失败算
                failCount = data.Count;
                _async.CallView(_view.ExceptionHandler, new OException(Resources.PositionImportFail + fileInfo.FullName, ex, false));
            }
            finally
            {
                if (failCount == data.Count)
                {
                    AppendFileSuffix(fileInfo, O.Common.Public.Consts.BusinessLayerConsts.CNSHisFail, false);
                }
                else if (failCount == 0)
                {
                    AppendFileSuffix(fileInfo, O.Common.Public.Consts.BusinessLayerConsts.CNSHisSuc, true);
                }
                else
                {
                    AppendFileSuffix(fileInfo, O.Common.Public.Consts.BusinessLayerConsts.CNSHisPartSuc, false);
                }
            }
        }
        //导入资金数据
        private void importCapital(string fileFullName, List<CapitalViewModel> data)
        {
            // Same batching as importDeal, grouped by BusinessDate.
            FileInfo fileInfo = new FileInfo(fileFullName);
            List<CapitalViewModel> tempList = new List<CapitalViewModel>();
            int readCount = 0;
            int failCount = 0;
            bool dataImport = false;
            try
            {
                foreach (var temp in data.GroupBy(o => o.BusinessDate).OrderBy(p => p.Key))
                {
                    readCount = 0;
                    //进入处理为1000条以内的操作
                    foreach (CapitalViewModel item in temp)
                    {
                        // A row with AssetId -1 marks the file as fund-level; on full success it
                        // is moved to a backup folder inside its own directory rather than beside
                        // it.
                        if (!dataImport && item.AssetId == -1)
                        {
                            dataImport = true;
                        }

                        readCount++; //读取总条数
                        tempList.Add(item);

                        if (tempList.Count == 1000 || readCount == temp.Count())
                        {
                            List<CapitalImportOut> error = _service.ImportCapital(tempList, _capitalBatchId);
                            if (error != null && error.Count != 0)
                            {
                                _capitalBatchId = error[0].BatchId;
                            }
                            int dataCount = error.Count(result => result.ErrorNo != 0 && result.TradeDate.ToString() == item.BusinessDate);
                            failCount += dataCount;
                            _view.ImportCapitalCallback(item.FundId, item.AssetId, tempList.Count);
                            tempList.Clear();
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                //传进来的数据都失败算
                failCount = data.Count;
                _async.CallView(_view.ExceptionHandler, new OException(Resources.CapitalImportFail + fileInfo.FullName, ex, false));
            }
            finally
            {
                if (failCount == data.Count)
                {
                    AppendFileSuffix(fileInfo, O.Common.Public.Consts.BusinessLayerConsts.CNSHisFail, false);
                }
                else if (failCount == 0)
                {
                    AppendFileSuffix(fileInfo, O.Common.Public.Consts.BusinessLayerConsts.CNSHisSuc, true, dataImport);
                }
                else
                {
                    AppendFileSuffix(fileInfo, O.Common.Public.Consts.BusinessLayerConsts.CNSHisPartSuc, false);
                }
            }
        }
        #endregion

        #region 其它

        private void clearDictionary()
        {
            // Resets everything the read and import share; _waitFailSuffixList, _selectAssetList
            // and _relationList are left alone, and FileDataToList sets _taskCount again right
            // after this call.
            _needStop = false;
            _dataCountDict.Clear();
            _futureCapitalDict.Clear();
            _futurePositionDict.Clear();
            _dealDict.Clear();
            _spotCapitalDict.Clear();
            _spotPositionDict.Clear();

            _dealErrorList.Clear();
            _positionErrorList.Clear();
            _capitalErrorList.Clear();

            _errorList.Clear();
            _actionTypeDict.Clear();
            _endTaskCount = 0;
            _taskCount = 0;
        }
        //判断文件夹是否正确
        private bool fundDirIsRight(DirectoryInfo dir)
        {
            // The fund name is parsed from the folder name for the error entry; the only test is
            // whether the folder directly holds files.
            string fundName = DataImportConvertHelper.GetFundName(dir.Name);
            if (dir.GetFiles().Length == 0)
            {
                var error = new ImportErrorViewModel
                {
                    FundName = fundName,
                    AssetName = string.Empty,
                    ErrorType = ErrorType.FileError,
                    ErrorInfo = dir.Name + Resources.DirectoryEmpty,
                    FilePath = dir.FullName,
                    FileName = dir.Name
                };
                lock (_errorList)
                {
                    _errorList.Add(error);
                }
                return false;
            }
            return true;
        }
        private bool directoryIsRight(DirectoryInfo dir, List<HistoryTemplateRelation> relationList)
        {
            // The folder's parent is the asset folder, and fund and asset names and ids are parsed
            // from the parent's name.
            string fundName = DataImportConvertHelper.GetFundName(dir.Parent.Name);
            string assetName = DataImportConvertHelper.GetAssetName(dir.Parent.Name);

            if (dir.GetFiles().Length == 0)
            {
                var error = new ImportErrorViewModel
                {
                    FundName = fundName,
                    AssetName = assetName,
                    ErrorType = ErrorType.FileError,
                    ErrorInfo = dir.Name + Resources.DirectoryEmpty,
                    FilePath = dir.FullName,
                    FileName = dir.Name
                };
                lock (_errorList)
                {
                    _errorList.Add(error);
                }
                return false;
            }

            // The template is looked up in the relationList passed in, not in _relationList; spot
            // and future are told apart by the folder name containing the matching constant, spot
            // first.
            int fundId = DataImportConvertHelper.GetFundId(dir.Parent.Name);
            int assetId = DataImportConvertHelper.GetAssetId(dir.Parent.Name);

            HistoryTemplateRelation relation = relationList.Find(temp => temp.AssetId == assetId && temp.FundId == fundId);

            ColumnTemplate template = null;
            //这个地方放在之前就检测不出来了,这个时候就应该去读历史关联关系表,不应该去读最新关联关系表
            if (dir.Name.Contains(BusinessLayerConsts.CNSHisDealSpotDirName) && relation != null)
            {
                template = TemplateCache.Instance.GetPK(relation.SpotTemplateId);
            }
            else if (dir.Name.Contains(BusinessLayerConsts.CNSHisDealFutureDirName) && relation != null)
            {
                template= TemplateCache.Instance.GetPK(relation.FutureTemplateId);
            }
            // With no relation or no cached template the folder is reported and skipped, so no
            // task is queued for it.
            if (template == null)
            {
                lock (_errorList)
                {
                    _errorList.Add(new ImportErrorViewModel
                    {
                        FundName = fundName,
                        AssetName = assetName,
                        ErrorType = ErrorType.FileError,
                        ErrorInfo = Resources.TemplateNotFound,
                        FilePath = dir.FullName,
                        FileName = dir.Name
                    });
                }
                return false;
            }
            return true;
            
        }
        //期货文件夹线程入口
        private void futureToListInPool(object theFolder)
        {
            try
            {
                // The template is looked up again, this time in _relationList, using the future
                // template id.
                DirectoryInfo dir = theFolder as DirectoryInfo;

                int fundId = DataImportConvertHelper.GetFundId(dir.Parent.Name);
                int assetId = DataImportConvertHelper.GetAssetId(dir.Parent.Name);
                string fundName = DataImportConvertHelper.GetFundName(dir.Parent.Name);
                string assetName = DataImportConvertHelper.GetAssetName(dir.Parent.Name);
                HistoryTemplateRelation relation = _relationList.Find(temp => temp.AssetId == assetId && temp.FundId == fundId);
                ColumnTemplate template = null;
                // 读取最新关联关系表 
                if (relation != null)
                {
                    template = TemplateCache.Instance.GetPK(relation.FutureTemplateId);
                }
                if (template == null)
                {
                    lock (_errorList)
                    {
                        _errorList.Add(new ImportErrorViewModel
                        {
                            FundName = fundName,
                            AssetName = assetName,
                            ErrorType = ErrorType.FileError,
                            ErrorInfo = Resources.TemplateNotFound + Resources.Fund + fundName + Resources.Asset + assetName,
                            FilePath = dir.FullName,
                            FileName = dir.Name
                        });
                    }
                    return;
                }

                //新增dataformat
                string columnDataFormat = template.HistoryCapitalParamList.Find(temp => temp.ParamType == ParamType.DataFormat).FileDateformat;
                // The date format comes from the template's DataFormat capital parameter; the
                // resulting date is passed on to readCapitalData.
                string sysdate = DataImportConvertHelper.GetBusinessDate(columnDataFormat);

                // The stop and empty-folder checks return inside try, so finally still counts the
                // task.
                if (_needStop) return;
                if (dir.GetFiles().Length <= 0)
                    return;
                //资金先导，为了获取初始资金
                if (_importType[0])
                {
                    //读取资金文件
                    readCapitalData(dir.FullName, fundId, assetId, fundName, assetName, template, BusinessLayerConsts.CNSHisDealFutureDirName, sysdate);
                }
                // Capital, position and deal files are read one after another in this task, each
                // only when selected in _importType.
                if (_importType[1])
                {
                    //读取持仓文件
                    readPositionData(dir.FullName, fundId, assetId, fundName, assetName, template, BusinessLayerConsts.CNSHisDealFutureDirName);
                }
                if (_importType[2])
                {
                    // A template whose BrokerID is -1 skips the deal read for this folder.
                    if (template.BrokerID == -1)
                        return;
                    //读取成交文件
                    readDealData(dir.FullName, fundId, assetId, fundName, assetName, template, BusinessLayerConsts.CNSHisDealFutureDirName);
                }
            }
            catch (Exception ex)
            {
                // A failure is reported once, and the kinds not yet read for this folder are
                // skipped.
                _async.CallView(_view.ExceptionHandler, new OException(Resources.FutureDataReadFail, ex, false));
            }
            finally
            {
                // Counting here on every path ends the read when this is the last task to finish.
                allPoolEnd(true);
            }
        }
        //资金文件夹线程入口
        private void fundToListInPool(object theFolder)
        {
            try
            {
                DirectoryInfo dir = theFolder as DirectoryInfo;

                // For fund-level folders the folder itself carries the fund id and name, and the
                // matching relation must have AssetId -1.
                int fundId = DataImportConvertHelper.GetFundId(dir.Name);
                string fundName = DataImportConvertHelper.GetFundName(dir.Name);
                HistoryTemplateRelation relation = _relationList.Find(temp => temp.FundId == fundId && temp.AssetId == -1);
                ColumnTemplate template = null;
                // 读取最新关联关系表
                if (relation != null)
                {
                    template = TemplateCache.Instance.GetPK(relation.SpotTemplateId);
                }
                if (template == null)
                {
                    lock (_errorList)
                    {
                        _errorList.Add(new ImportErrorViewModel
                        {
                            FundName = fundName,
                            AssetName = string.Empty,
                            ErrorType = ErrorType.FileError,
                            ErrorInfo = Resources.TemplateNotFound+Resources.Fund + fundName,
                            FilePath = dir.FullName,
                            FileName = dir.Name
                        });
                    }
                    return;
                }

                //新增dataformat
                string columnDataFormat = template.HistoryCapitalParamList.Find(temp => temp.ParamType == ParamType.DataFormat).FileDateformat;
                string sysdate = DataImportConvertHelper.GetBusinessDate(columnDataFormat);

                if (_needStop) return;
                if (dir.GetFiles().Length <= 0)
                    return;
                //资金先导，为了获取初始资金
                if (_importType[0])
                {
                    //读取资金文件
                    readCapitalData(dir.FullName, fundId, -1, fundName, string.Empty, template, BusinessLayerConsts.CNSHisDealSpotDirName, sysdate);
                }
            }
            catch (Exception ex)
            {
                _async.CallView(_view.ExceptionHandler, new OException(Resources.SpotDataReadFail, ex, false));
            }
            finally
            {
                allPoolEnd(true);
            }
        }

        //现货文件夹线程入口
        private void spotToListInPool(object theFolder)
        {
            try
            {
                DirectoryInfo dir = theFolder as DirectoryInfo;

                // Same steps as futureToListInPool with the spot template and business type, and
                // without the BrokerID check before reading deals.
                int fundId = DataImportConvertHelper.GetFundId(dir.Parent.Name);
                int assetId = DataImportConvertHelper.GetAssetId(dir.Parent.Name);
                string fundName = DataImportConvertHelper.GetFundName(dir.Parent.Name);
                string assetName = DataImportConvertHelper.GetAssetName(dir.Parent.Name);
                HistoryTemplateRelation relation = _relationList.Find(temp => temp.AssetId == assetId && temp.FundId == fundId);
                ColumnTemplate template = null;
                // 读取最新关联关系表 
                if (relation != null)
                {
                    template = TemplateCache.Instance.GetPK(relation.SpotTemplateId);
                }
                if (template == null)
                {
                    lock (_errorList)
                    {
                        _errorList.Add(new ImportErrorViewModel
                        {
                            FundName = fundName,
                            AssetName = assetName,
                            ErrorType = ErrorType.FileError,
                            ErrorInfo = Resources.TemplateNotFound + Resources.Fund + fundName + Resources.Asset + assetName,
                            FilePath = dir.FullName,
                            FileName = dir.Name
                        });
                    }
                    return;
                }

                //新增dataformat
                string columnDataFormat = template.HistoryCapitalParamList.Find(temp => temp.ParamType == ParamType.DataFormat).FileDateformat;
                string sysdate = DataImportConvertHelper.GetBusinessDate(columnDataFormat);

                if (_needStop) return;
                if (dir.GetFiles().Length <= 0)
                    return;
                if (_importType[0])
                {
                    //读取资金文件
                    readCapitalData(dir.FullName, fundId, assetId, fundName, assetName, template, BusinessLayerConsts.CNSHisDealSpotDirName, sysdate);
                }
                if (_importType[1])
                {
                    //读取持仓文件
                    readPositionData(dir.FullName, fundId, assetId, fundName, assetName, template, BusinessLayerConsts.CNSHisDealSpotDirName);
                }
                if (_importType[2])
                {
                    //读取成交文件
                    readDealData(dir.FullName, fundId, assetId, fundName, assetName, template, BusinessLayerConsts.CNSHisDealSpotDirName);
                }
            }
            catch (Exception ex)
            {
                _async.CallView(_view.ExceptionHandler, new OException(Resources.SpotDataReadFail, ex, false));
            }
            finally
            {
                allPoolEnd(true);
            }
        }

        //计算线程的个数，主要用于判断是否执行完
        private void allPoolEnd(bool endTask)
        {
            lock (_async)
            {
                // Pool tasks, and the reading or import method that queues them, pass true. Calls
                // with false check for completion without counting a task.
                _endTaskCount = endTask ? _endTaskCount + 1 : _endTaskCount;

                // The run ends once: _isRunning is cleared under the lock, so later calls do
                // nothing. For a read with two folder tasks, _taskCount reaches 3; the two tasks
                // and the reading method each add one to _endTaskCount, and whichever call comes
                // third ends the run.
                if (_taskCount == _endTaskCount && _isRunning)
                {
                    _isRunning = false;
                    // An import, or any run after a stop, ends with ImportEnd; a finished read
                    // sends the live _errorList and _dataCountDict to ShowError.
                    if (_status == CNS_Status_Import || _needStop)
                    {
                        _async.CallView(_view.ImportEnd);
                    }
                    else
                    {
                        _async.CallView(_view.ShowError, _errorList, _dataCountDict);
                    }
                }

            }
        }
        private void newTaskPool(WaitCallback task, object paramIn)
        {
            lock (_async)
            {
                // The counter is raised under the same lock as allPoolEnd, before the work item is
                // queued. The queuing method counts as a task until it is done, so a task that
                // finishes at once can't see _taskCount equal to _endTaskCount while other tasks
                // are still being queued.
                _taskCount += 1;
                ThreadPool.QueueUserWorkItem(task, paramIn);
            }
        }

        //加文件后缀 或则问价夹后缀 备份文件夹
        private void AppendFileSuffix(FileInfo file, string suffix, bool needMove, bool fundLevel = false)
        {
            //加文件后缀
            string newFileName = DataImportConvertHelper.AppendSuffix(file, suffix);

            // The backup folder is created beside the file's folder, or inside it for fund-level
            // files; an empty name from AppendSuffix means nothing is moved.
            string directoryPath = string.Empty;
            if (!fundLevel)
            {
                directoryPath = file.Directory.Parent.FullName + @"\" + BusinessLayerConsts.CNSHisBackUpDirName;
            }
            else
            {
                directoryPath = file.Directory.FullName + @"\" + BusinessLayerConsts.CNSHisBackUpDirName;
            }
            // Files are moved only when needMove is true, which the import methods pass on full
            // success.
            if (needMove && !string.IsNullOrEmpty(newFileName))
            {
                HistoryImportHelper.MoveFile(directoryPath,new FileInfo(newFileName), "");
            }
            //文件夹加后缀

            List<string> notNPOIFileList = DataImportConvertHelperEx.GetNotNPOIFileName(file.FullName);
            // Other files that GetNotNPOIFileName returns for this path get the same suffix and,
            // when needMove is set, the same move.
            if (notNPOIFileList != null && notNPOIFileList.Count > 0)
            {
                string newSourceFileName;
                foreach (string notNPOIFile in notNPOIFileList)
                {
                    if (!string.IsNullOrEmpty(notNPOIFile) && File.Exists(notNPOIFile))
                    {
                        newSourceFileName = DataImportConvertHelper.AppendSuffix(new FileInfo(notNPOIFile), suffix);
                        if (needMove && !string.IsNullOrEmpty(newSourceFileName))
                        {
                            HistoryImportHelper.MoveFile(directoryPath, new FileInfo(newSourceFileName), "");
                        }
                    }
                }
            }
        }
        #endregion
        #endregion
    }
}
