/*
 * Connects the history-data import screens to the logic-service controller. Each import method
 * takes header fields from the first row of a string-based view-model list, converts every row to
 * a service input record, sends the whole batch in one call and wraps the returned rows. The query
 * methods work the other way round: they read stored rows for one fund and asset and format
 * numbers, dates and times back into strings for display. The rest list import logs, delete
 * duplicate history rows and read the batch-process state. Most methods use the controller cached
 * at construction, but the delete and state methods fetch it from the global context at call time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using O.Common.LogicServiceOP;
using O.Common.GlobalContext;
using O.Common.Public;
using O.BizCommon.Cache.ExBizEntity;
using O.Menu.Manage.Common;
using O.BizCommon.Cache;

namespace O.Menu.Manage.HistoryImport
{
    public class DataService
    {
        /// <summary>
        /// Controller resolved once in the constructor and shared by the log, import and query
        /// methods.
        /// </summary>
        LSControllerOP _controllerOP;

        public DataService()
        {
            _controllerOP = GContext.Get<LSControllerOP>();
        }

        /// <summary>
        /// 获取历史数据导入日志
        /// </summary>
        /// <returns></returns>
        public List<HistoryLogViewModel> GetHistoryLogList()
        {
            // The service is called with a fixed argument of -1, and each returned log row becomes
            // one view model in the same order.
            List<LSOUTPUT_历史数据导入_导入日志查询> rs = _controllerOP.LS_历史数据导入_导入日志查询.Call(-1);
            return rs.Select(x => new HistoryLogViewModel(x)).ToList();
        }

        /// <summary>
        /// 导入成交历史数据
        /// </summary>
        /// <param name="dealData">原始数据</param>
        /// <returns>处理后的数据</returns>
        public List<DealImportOut> ImportDeal(List<DealViewModel> dealData, int batchId)
        {
            // Fund, asset, template and file path for the whole batch come from the first row
            // only, so callers must pass a non-empty list whose rows share these values. An empty
            // list throws ArgumentOutOfRangeException at dealData[0].
            LSINPUT_历史数据导入_历史成交导入 input = new LSINPUT_历史数据导入_历史成交导入();
            input.BatchId = batchId;
            input.FundId = dealData[0].FundId;
            input.AssetId = dealData[0].AssetId;
            input.ConfigId = dealData[0].TemplateId;
            input.ImportFile = dealData[0].FilePath;

            // Rows are converted and appended to DealIn in list order, so the service receives
            // them in the same order as the source data.
            dealData.ForEach(x =>
            {
                // Text cells become service types here. Dates and times become integers through
                // the helpers, and amounts, prices and fees become doubles. The invest type is
                // resolved from three columns together rather than copied.
                var item = new jy_odeal_in
                {
                    DealNo = x.DealNo,
                    DealDate = DataImportConvertHelperEx.DateToInt32(x.DealDate),
                    DealAmount = ConvertHelper.ToDouble(x.DealAmount),
                    DealPrice = ConvertHelper.ToDouble(x.DealPrice),
                    DealTime = ConvertHelper.ConvertToInt32FromTime(x.DealTime),
                    StockholderId = ConvertHelper.ConvertToString(x.StockholderId),
                    CapitalAccountNo = ConvertHelper.ConvertToString(x.CapitalAccountNo),
                    ReportCode = ConvertHelper.ConvertToString(x.ReportCode),
                    StockName = ConvertHelper.ConvertToString(x.StockName),
                    EntrustDirectionName = ConvertHelper.ConvertToString(x.EntrustDirection),
                    BsDirectionName = ConvertHelper.ConvertToString(x.BsDirection),
                    EntrustOcName = ConvertHelper.ConvertToString(x.EntrustOc),
                    InvestTypename = ImportBizCommon.GetInvestType(x.InvestType, x.CapitalAccountType, x.StockholderId),
                    MarketName = ConvertHelper.ConvertToString(x.MarketName),
                    FeeCommission = ConvertHelper.ToDouble(x.Commission),
                    FeeYh = ConvertHelper.ToDouble(x.StampDuty),
                    FeeGh = ConvertHelper.ToDouble(x.TransferFee),
                    FeeJs = ConvertHelper.ToDouble(x.HandlingFee),
                    FeeZg = ConvertHelper.ToDouble(x.ManagementFee),
                    FeeQt = ConvertHelper.ToDouble(x.CollectingFee),
                    FeeJsfw = ConvertHelper.ToDouble(x.SettlementFee),
                    FeeJg = ConvertHelper.ToDouble(x.DeliveryFee)
                };
                input.DealIn.Add(item);
            });
            // One call submits the whole batch, and each returned DealOut row is wrapped in a
            // DealImportOut in the order the service returns them.
            var rs = _controllerOP.LS_历史数据导入_历史成交导入.Call(input);
            return rs.DealOut.Select(x => new DealImportOut(x)).ToList();
        }

        /// <summary>
        /// 导入持仓历史数据
        /// </summary>
        /// <param name="positionData">原始数据</param>
        /// <returns>处理后的数据</returns>
        public List<PositionImportOut> ImportPosition(List<PositionViewModel> positionData, int batchId)
        {
            LSINPUT_历史数据导入_历史持仓导入 input = new LSINPUT_历史数据导入_历史持仓导入();
            input.BatchId = batchId;
            // As with deals, the batch header is taken from positionData[0], and an empty list
            // throws before any service call.
            input.FundId = positionData[0].FundId;
            input.AssetId = positionData[0].AssetId;
            input.ConfigId = positionData[0].TemplateId;
            input.ImportFile = positionData[0].FilePath;
            positionData.ForEach(x =>
            {
                // Unlike the deal import, report code, stock name and stockholder id are copied as
                // given without ConvertHelper. The position type text goes through
                // ImportBizCommon.GetPositionType, and the sheet's BusinessDate is sent as
                // TradeDate.
                var item = new jy_ounitstock_in
                {
                    TradeDate = DataImportConvertHelperEx.DateToInt32(x.BusinessDate),
                    ReportCode = x.RepordCode,
                    StockName = x.StockName,
                    StockholderId = x.StockholderId,
                    PositionTypeNameImp = ImportBizCommon.GetPositionType(x.PositionType),
                    CurrentAmount = ConvertHelper.ToDouble(x.CurrentAmount),
                    CostPrice = ConvertHelper.ToDouble(x.CostPrice),
                    CurrentCost = ConvertHelper.ToDouble(x.CurrentCost),
                    AccumulateProfit = ConvertHelper.ToDouble(x.AccumulateProfit),
                    InvestTypename = ImportBizCommon.GetInvestType(x.InvestType, x.CapitalAccountType, x.StockholderId),
                    FullPrice = ConvertHelper.ToDouble(x.FullPriceCost),
                    MarketName = ConvertHelper.ConvertToString(x.MarketName)
                };
                input.UnitstockIn.Add(item);
            });
            var rs = _controllerOP.LS_历史数据导入_历史持仓导入.Call(input);
            return rs.UnitstockOut.Select(x => new PositionImportOut(x)).ToList();
        }

        /// <summary>
        /// 导入资金历史数据
        /// </summary>
        /// <param name="capitalData">原始数据</param>
        /// <returns>处理后的数据</returns>
        public List<CapitalImportOut> ImportCapital(List<CapitalViewModel> capitalData, int batchId)
        {
            LSINPUT_历史数据导入_历史资金导入 input = new LSINPUT_历史数据导入_历史资金导入();
            input.BatchId = batchId;
            // The header again comes from the first row, so this path requires a non-empty list as
            // well.
            input.FundId = capitalData[0].FundId;
            input.AssetId = capitalData[0].AssetId;
            input.ConfigId = capitalData[0].TemplateId;
            input.ImportFile = capitalData[0].FilePath;
            capitalData.ForEach(x =>
            {
                // Each boolean flag is sent as the character '1' when set and '0' otherwise, next
                // to its value. For example, CurrentBalanceFlag true with CurrentBalance "100.5"
                // gives CapitalImportFlag '1' and CurrentBalance 100.5.
                var item = new jy_ofund_in
                {
                    TradeDate = DataImportConvertHelperEx.DateToInt32(x.BusinessDate),
                    CapitalAccountType = x.CapitalAccountType,
                    CurrentBalance = ConvertHelper.ToDouble(x.CurrentBalance),
                    HgAsset = ConvertHelper.ToDouble(x.HgAsset),
                    TotalUnitDividends = ConvertHelper.ToDouble(x.TotalUnitDividends),
                    TotalValue = ConvertHelper.ToDouble(x.TotalValue),
                    NetValue = ConvertHelper.ToDouble(x.NetValue),
                    Nav = ConvertHelper.ToDouble(x.UnitNav),
                    CapitalImportFlag = x.CurrentBalanceFlag ? '1' : '0',
                    HgAssetImportFlag = x.HgAssetFlag ? '1' : '0',
                    NavImportFlag = x.UnitNavFlag ? '1' : '0',
                    NetValueImportFlag = x.NetValueFlag ? '1' : '0',
                    TotalAssetImportFlag = x.TotalValueFlag ? '1' : '0',
                    TotalUnitBonusImportFlag = x.TotalUnitDividendsFlag ? '1' : '0',
                };
                input.FundIn.Add(item);
            });
            // The returned FundOut rows are wrapped one by one in CapitalImportOut.
            var rs = _controllerOP.LS_历史数据导入_历史资金导入.Call(input);
            return rs.FundOut.Select(x => new CapitalImportOut(x)).ToList();
        }

        /// <summary>
        /// 获取历史成交数据
        /// </summary>
        /// <param name="fundId">组合代码</param>
        /// <param name="assetId">资产单元代码</param>
        /// <returns>处理后的数据</returns>
        public List<DealViewModel> GetDealData(int fundId, int assetId)
        {
            // Only the fund and asset ids filter this query, so the result covers every stored
            // deal row for that pair.
            var output = _controllerOP.LS_历史数据导入_历史成交导入查询.Call(new LSINPUT_历史数据导入_历史成交导入查询
            {
                FundId = fundId,
                AssetId = assetId,
            });

            var dealData = new List<DealViewModel>();
            // Integer dates and times are formatted for display, and numbers are turned back into
            // strings, so the same view model serves both import and review. DealDate fills both
            // DealDate and BusinessDate. The market name is looked up in the client cache by
            // MarketNo for each row.
            output.JyDealimp.ForEach(item => dealData.Add(new DealViewModel
                    {
                        FundId = item.FundId,
                        AssetId = item.AssetId,
                        DealNo = item.DealNo,
                        DealDate = NumberHelper.DisplayFormat(item.DealDate, NumberDisplayFormat.DateDefault),
                        BusinessDate = NumberHelper.DisplayFormat(item.DealDate, NumberDisplayFormat.DateDefault),
                        DealAmount = item.DealAmount.ToString(),
                        DealPrice = item.DealPrice.ToString(),
                        DealTime = NumberHelper.DisplayFormat(item.DealTime, NumberDisplayFormat.TimeDefault),
                        StockholderId = item.StockholderId,
                        CapitalAccountNo = item.CapitalAccountNo,
                        ReportCode = item.ReportCode,
                        EntrustDirection = item.EntrustDirectionName,
                        MarketName = GContext.Get<IClientCacheReader>().Market.GetPK(item.MarketNo).MarketName,
                        EntrustOc = item.EntrustOcName,
                        BsDirection = item.BsDirectionName,
                        InvestType = item.InvestTypename,
                        Commission = item.FeeCommission.ToString(),
                        StampDuty = item.FeeYh.ToString(),
                        TransferFee = item.FeeGh.ToString(),
                        HandlingFee = item.FeeJs.ToString(),
                        ManagementFee = item.FeeZg.ToString(),
                        CollectingFee = item.FeeQt.ToString(),
                        SettlementFee = item.FeeJsfw.ToString(),
                        DeliveryFee = item.FeeJg.ToString(),
                        ProcessStatus = item.ProcessStatus,
                        ErrorNo = item.ErrorNo,
                        ErrorInfo = item.ErrorInfo
                    }));
            return dealData;
        }

        /// <summary>
        /// 获取历史持仓数据
        /// </summary>
        /// <param name="fundId">组合代码</param>
        /// <param name="assetId">资产单元代码</param>
        /// <returns>处理后的数据</returns>
        public List<PositionViewModel> GetPositionData(int fundId, int assetId)
        {
            var output = _controllerOP.LS_历史数据导入_历史持仓导入查询.Call(new LSINPUT_历史数据导入_历史持仓导入查询
            {
                FundId = fundId,
                AssetId = assetId,
            });
            var positionData = new List<PositionViewModel>();
            // Same mapping pattern as GetDealData, except that BusinessDate and TradeDate are
            // formatted separately. The market name again comes from the client cache.
            output.JyStockimp.ForEach(item => positionData.Add(new PositionViewModel
                {
                    StockholderId = item.StockholderId,
                    FundId = item.FundId,
                    AssetId = item.AssetId,
                    BusinessDate = NumberHelper.DisplayFormat(item.BusinessDate, NumberDisplayFormat.DateDefault),
                    TradeDate = NumberHelper.DisplayFormat(item.TradeDate, NumberDisplayFormat.DateDefault),
                    RepordCode = item.ReportCode,
                    PositionType = item.PositionTypeNameImp,
                    CurrentAmount = item.CurrentAmount.ToString(),
                    CostPrice = item.CostPrice.ToString(),
                    CurrentCost = item.CurrentCost.ToString(),
                    AccumulateProfit = item.AccumulateProfit.ToString(),
                    ErrorInfo = item.ErrorInfo,
                    ProcessStatus = item.ProcessStatus,
                    InvestType = item.InvestTypename,
                    FullPriceCost = item.FullPrice.ToString(),
                    MarketName = GContext.Get<IClientCacheReader>().Market.GetPK(item.MarketNo).MarketName,

                }));
            return positionData;
        }

        /// <summary>
        /// Reads stored capital rows for one fund and asset and maps back only the values and
        /// status fields; the CapitalViewModel import flags are not set here.
        /// </summary>
        public List<CapitalViewModel> GetCapitalData(int fundId, int assetId)
        {
            var output = _controllerOP.LS_历史数据导入_历史资金导入查询.Call(new LSINPUT_历史数据导入_历史资金导入查询 { FundId = fundId, AssetId = assetId });
            var result = new List<CapitalViewModel>();
            output.JyFundimp.ForEach(x => result.Add(new CapitalViewModel
            {
                FundId = x.FundId,
                AssetId = x.AssetId,
                BusinessDate = NumberHelper.DisplayFormat(x.BusinessDate, NumberDisplayFormat.DateDefault),
                TradeDate = NumberHelper.DisplayFormat(x.TradeDate, NumberDisplayFormat.DateDefault),
                CurrentBalance = x.CurrentBalance.ToString(),
                HgAsset = x.HgAsset.ToString(),
                TotalUnitDividends = x.TotalUnitDividends.ToString(),
                ProcessStatus = x.ProcessStatus,
                ErrorInfo = x.ErrorInfo,
                TotalValue = x.TotalValue.ToString(),
                NetValue = x.NetValue.ToString(),
                UnitNav = x.Nav.ToString(),
            }));
            return result;
        }

        /// <summary>
        /// 删除历史数据
        /// </summary>
        /// <param name="assetList"></param>
        public void HistoryDelete(List<jy_odelete_in> assetList)
        {
            // A null or empty list returns at once, with no service call.
            if (assetList == null || assetList.Count <= 0)
            {
                return;
            }
            // Only entries with a non-zero TradeDate are sent; if none remain, the method returns
            // without calling the service.
            var jyInList = assetList.FindAll(o => o.TradeDate != 0);
            if (jyInList.Count <= 0)
            {
                return;
            }
            var input = new LSINPUT_查询外部接口_历史重复数据删除();
            input.DeleteInList.AddRange(jyInList);
            try
            {
                // The controller is fetched from the global context at call time rather than taken
                // from _controllerOP.
                var output = GContext.Get<LSControllerOP>().LS_查询外部接口_历史重复数据删除.Call(input);
                if (output == null)
                {
                    throw new OException("清盘删除重复历史数据", "未获取到返回结果", true);
                }

                // A positive ErrorNo becomes an OException carrying the service's ErrorInfo. Zero
                // or negative values pass as success, as does a non-null result.
                if (output.ErrorNo > 0)
                {
                    throw new OException("清盘删除重复历史数据", output.ErrorInfo, true);
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// 查询清盘进度
        /// </summary>
        /// <returns></returns>
        public int QsState(List<int> fundId)
        {
            // Callers read the batch flow state from the returned ErrorNo rather than from a
            // dedicated field.
            var input = new LSINPUT_财务批处理周边_批处理流程状态获取();
            // An empty list leaves FundIdList unset; otherwise the ids are joined with commas, so
            // [3, 7] is sent as "3,7". A null list throws at fundId.Count.
            if (fundId.Count != 0)
            {
                input.FundIdList = string.Join(",", fundId.ToArray());
            }
            var output = GContext.Get<LSControllerOP>().LS_财务批处理周边_批处理流程状态获取.Call(input);
            return output.ErrorNo;
        }


    }
}
