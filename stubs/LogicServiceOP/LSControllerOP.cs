// Stand-in for O.Common.LogicServiceOP.LSControllerOP (the client proxy of the back-office server,
// not available here): a small working server in memory. Master data (funds and asset units with
// their templates, column templates, markets, funds in liquidation) comes from the XML data file;
// imported rows and the import log are kept in memory for the life of the program.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using O.Common.GlobalContext;

namespace O.Common.LogicServiceOP
{
    /// <summary>
    /// 一个服务调用：在服务端的锁内执行
    /// </summary>
    public class LSCall<TInput, TOutput>
    {
        private readonly object _sync;
        private readonly Func<TInput, TOutput> _handler;

        internal LSCall(object sync, Func<TInput, TOutput> handler)
        {
            _sync = sync;
            _handler = handler;
        }

        public TOutput Call(TInput input)
        {
            lock (_sync)
            {
                return _handler(input);
            }
        }
    }

    /// <summary>
    /// 无入参的服务调用
    /// </summary>
    public class LSCall<TOutput>
    {
        private readonly object _sync;
        private readonly Func<TOutput> _handler;

        internal LSCall(object sync, Func<TOutput> handler)
        {
            _sync = sync;
            _handler = handler;
        }

        public TOutput Call()
        {
            lock (_sync)
            {
                return _handler();
            }
        }
    }

    /// <summary>
    /// 服务端代理（替身）：主数据来自数据文件，导入数据和导入日志保存在内存中
    /// </summary>
    public class LSControllerOP
    {
        private const char StatusSuccess = '1';
        private const char StatusFail = '2';

        private readonly object _sync = new object();
        private readonly List<LSOUTPUT_基础数据_市场查询> _markets = new List<LSOUTPUT_基础数据_市场查询>();
        private readonly List<LSOUTPUT_历史数据导入_历史关联关系查询> _relations = new List<LSOUTPUT_历史数据导入_历史关联关系查询>();
        private readonly List<LSOUTPUT_历史数据导入_模板查询> _templateParams = new List<LSOUTPUT_历史数据导入_模板查询>();
        private readonly HashSet<int> _liquidatingFunds = new HashSet<int>();
        private readonly List<jy_dealimp> _deals = new List<jy_dealimp>();
        private readonly List<jy_stockimp> _positions = new List<jy_stockimp>();
        private readonly List<jy_fundimp> _capitals = new List<jy_fundimp>();
        private readonly List<LSOUTPUT_历史数据导入_导入日志查询> _log = new List<LSOUTPUT_历史数据导入_导入日志查询>();
        private int _lastBatchId;

        /// <summary>
        /// 读取主数据文件（格式见文件内的说明）
        /// </summary>
        public LSControllerOP(string dataFile)
        {
            LoadMasterData(XDocument.Load(dataFile).Root);

            LS_历史数据导入_导入日志查询 = new LSCall<int, List<LSOUTPUT_历史数据导入_导入日志查询>>(_sync, QueryLog);
            LS_历史数据导入_历史成交导入 = new LSCall<LSINPUT_历史数据导入_历史成交导入, LSOUTPUT_历史数据导入_历史成交导入>(_sync, ImportDeal);
            LS_历史数据导入_历史持仓导入 = new LSCall<LSINPUT_历史数据导入_历史持仓导入, LSOUTPUT_历史数据导入_历史持仓导入>(_sync, ImportPosition);
            LS_历史数据导入_历史资金导入 = new LSCall<LSINPUT_历史数据导入_历史资金导入, LSOUTPUT_历史数据导入_历史资金导入>(_sync, ImportCapital);
            LS_历史数据导入_历史成交导入查询 = new LSCall<LSINPUT_历史数据导入_历史成交导入查询, LSOUTPUT_历史数据导入_历史成交导入查询>(_sync,
                x => new LSOUTPUT_历史数据导入_历史成交导入查询 { JyDealimp = _deals.FindAll(o => o.FundId == x.FundId && o.AssetId == x.AssetId) });
            LS_历史数据导入_历史持仓导入查询 = new LSCall<LSINPUT_历史数据导入_历史持仓导入查询, LSOUTPUT_历史数据导入_历史持仓导入查询>(_sync,
                x => new LSOUTPUT_历史数据导入_历史持仓导入查询 { JyStockimp = _positions.FindAll(o => o.FundId == x.FundId && o.AssetId == x.AssetId) });
            LS_历史数据导入_历史资金导入查询 = new LSCall<LSINPUT_历史数据导入_历史资金导入查询, LSOUTPUT_历史数据导入_历史资金导入查询>(_sync,
                x => new LSOUTPUT_历史数据导入_历史资金导入查询 { JyFundimp = _capitals.FindAll(o => o.FundId == x.FundId && o.AssetId == x.AssetId) });
            LS_查询外部接口_历史重复数据删除 = new LSCall<LSINPUT_查询外部接口_历史重复数据删除, LSOUTPUT_查询外部接口_历史重复数据删除>(_sync, DeleteHistory);
            LS_财务批处理周边_批处理流程状态获取 = new LSCall<LSINPUT_财务批处理周边_批处理流程状态获取, LSOUTPUT_财务批处理周边_批处理流程状态获取>(_sync, GetQsState);
            LS_历史数据导入_模板查询 = new LSCall<List<LSOUTPUT_历史数据导入_模板查询>>(_sync, () => _templateParams.ToList());
            // The data file holds the master data of one company, so every company id sees it.
            LS_历史数据导入_历史关联关系查询 = new LSCall<int, List<LSOUTPUT_历史数据导入_历史关联关系查询>>(_sync, companyId => _relations.ToList());
            LS_基础数据_市场查询 = new LSCall<List<LSOUTPUT_基础数据_市场查询>>(_sync, () => _markets.ToList());
        }

        /// <summary>
        /// 导入日志查询（-1 为全部，否则为该流水号）
        /// </summary>
        public LSCall<int, List<LSOUTPUT_历史数据导入_导入日志查询>> LS_历史数据导入_导入日志查询 { get; private set; }
        public LSCall<LSINPUT_历史数据导入_历史成交导入, LSOUTPUT_历史数据导入_历史成交导入> LS_历史数据导入_历史成交导入 { get; private set; }
        public LSCall<LSINPUT_历史数据导入_历史持仓导入, LSOUTPUT_历史数据导入_历史持仓导入> LS_历史数据导入_历史持仓导入 { get; private set; }
        public LSCall<LSINPUT_历史数据导入_历史资金导入, LSOUTPUT_历史数据导入_历史资金导入> LS_历史数据导入_历史资金导入 { get; private set; }
        public LSCall<LSINPUT_历史数据导入_历史成交导入查询, LSOUTPUT_历史数据导入_历史成交导入查询> LS_历史数据导入_历史成交导入查询 { get; private set; }
        public LSCall<LSINPUT_历史数据导入_历史持仓导入查询, LSOUTPUT_历史数据导入_历史持仓导入查询> LS_历史数据导入_历史持仓导入查询 { get; private set; }
        public LSCall<LSINPUT_历史数据导入_历史资金导入查询, LSOUTPUT_历史数据导入_历史资金导入查询> LS_历史数据导入_历史资金导入查询 { get; private set; }
        public LSCall<LSINPUT_查询外部接口_历史重复数据删除, LSOUTPUT_查询外部接口_历史重复数据删除> LS_查询外部接口_历史重复数据删除 { get; private set; }

        /// <summary>
        /// 清算状态：FundIdList 中任一产品已开始清算时 ErrorNo 为 1（未给出产品时看全部产品）
        /// </summary>
        public LSCall<LSINPUT_财务批处理周边_批处理流程状态获取, LSOUTPUT_财务批处理周边_批处理流程状态获取> LS_财务批处理周边_批处理流程状态获取 { get; private set; }

        /// <summary>
        /// 全部模板的列参数，每行一个参数
        /// </summary>
        public LSCall<List<LSOUTPUT_历史数据导入_模板查询>> LS_历史数据导入_模板查询 { get; private set; }

        /// <summary>
        /// 产品/资产单元与模板的关联关系（参数为公司序号）
        /// </summary>
        public LSCall<int, List<LSOUTPUT_历史数据导入_历史关联关系查询>> LS_历史数据导入_历史关联关系查询 { get; private set; }

        /// <summary>
        /// 交易市场
        /// </summary>
        public LSCall<List<LSOUTPUT_基础数据_市场查询>> LS_基础数据_市场查询 { get; private set; }

        /// <summary>
        /// 记一条导入日志，流水号由服务端给出（每次导入调用记一条；测试也可记入别的日期的日志）
        /// </summary>
        public void AddImportLog(LSOUTPUT_历史数据导入_导入日志查询 row)
        {
            lock (_sync)
            {
                row.SerialNo = _log.Count == 0 ? 1 : _log.Max(o => o.SerialNo) + 1;
                _log.Add(row);
            }
        }

        private void LoadMasterData(XElement root)
        {
            foreach (XElement market in root.Elements("Market"))
            {
                _markets.Add(new LSOUTPUT_基础数据_市场查询 { MarketNo = (int)market.Attribute("No"), MarketName = (string)market.Attribute("Name") });
            }
            foreach (XElement fund in root.Elements("Fund"))
            {
                int fundId = (int)fund.Attribute("Id");
                if ((bool?)fund.Attribute("Liquidating") == true)
                {
                    _liquidatingFunds.Add(fundId);
                }
                foreach (XElement asset in fund.Elements("Asset"))
                {
                    _relations.Add(new LSOUTPUT_历史数据导入_历史关联关系查询
                    {
                        FundId = fundId,
                        FundName = (string)fund.Attribute("Name"),
                        AssetId = (int)asset.Attribute("Id"),
                        AssetName = (string)asset.Attribute("Name") ?? "",
                        SpotTemplateId = (int?)asset.Attribute("Spot") ?? 0,
                        FutureTemplateId = (int?)asset.Attribute("Future") ?? 0
                    });
                }
            }
            foreach (XElement template in root.Elements("Template"))
            {
                var head = new LSOUTPUT_历史数据导入_模板查询
                {
                    TemplateId = (int)template.Attribute("Id"),
                    BrokerId = (int?)template.Attribute("BrokerId") ?? 0,
                    FileRow = (int?)template.Attribute("FileRow") ?? 1,
                    FileDateformat = (string)template.Attribute("DateFormat")
                };
                AddTemplateParams(head, template.Element("Deal"), 1);
                AddTemplateParams(head, template.Element("Position"), 2);
                AddTemplateParams(head, template.Element("Capital"), 3);
            }
        }

        private void AddTemplateParams(LSOUTPUT_历史数据导入_模板查询 head, XElement list, int businessType)
        {
            if (list == null)
            {
                return;
            }
            int columnIndex = 0;
            foreach (XElement column in list.Elements("Col"))
            {
                columnIndex++;
                _templateParams.Add(new LSOUTPUT_历史数据导入_模板查询
                {
                    TemplateId = head.TemplateId,
                    BrokerId = head.BrokerId,
                    BusinessType = businessType,
                    WordName = (string)column.Attribute("Word") ?? "",
                    OutWordName = (string)column.Attribute("Title") ?? "",
                    FileRow = head.FileRow,
                    ColumnIndex = columnIndex,
                    FileDateformat = head.FileDateformat,
                    ParamType = (string)column.Attribute("ParamType") == "DataFormat" ? 1 : 0
                });
            }
        }

        private int GetMarketNo(string marketName)
        {
            var market = _markets.Find(o => o.MarketName == marketName);
            return market == null ? 0 : market.MarketNo;
        }

        /// <summary>
        /// 校验一行，返回错误号（0 为通过）和错误信息
        /// </summary>
        private static int Check(int tradeDate, bool checkMarket, int marketNo, string marketName, out string errorInfo)
        {
            errorInfo = "";
            if (tradeDate == 0)
            {
                errorInfo = "日期为空或无效";
                return 1;
            }
            if (checkMarket && marketNo == 0)
            {
                errorInfo = string.Format("交易市场[{0}]不存在", marketName);
                return 2;
            }
            return 0;
        }

        private int NextBatchId(int batchId)
        {
            return batchId == 0 ? ++_lastBatchId : batchId;
        }

        private void Log(string importFile, string kind, int batchId, int rowCount, int successCount)
        {
            var session = GContext.Get<IAppSession>();
            DateTime now = DateTime.Now;
            AddImportLog(new LSOUTPUT_历史数据导入_导入日志查询
            {
                CompanyId = session.CompanyId,
                OperatorNo = session.OperatorNo,
                RowCount = rowCount,
                SuccessCount = successCount,
                SysDate = int.Parse(now.ToString("yyyyMMdd", CultureInfo.InvariantCulture)),
                SysTime = int.Parse(now.ToString("HHmmss", CultureInfo.InvariantCulture)),
                ImportFile = importFile,
                Remark = string.Format("{0}导入，批号{1}，失败{2}条", kind, batchId, rowCount - successCount)
            });
        }

        private List<LSOUTPUT_历史数据导入_导入日志查询> QueryLog(int serialNo)
        {
            return _log.FindAll(o => serialNo == -1 || o.SerialNo == serialNo);
        }

        private LSOUTPUT_历史数据导入_历史成交导入 ImportDeal(LSINPUT_历史数据导入_历史成交导入 input)
        {
            var output = new LSOUTPUT_历史数据导入_历史成交导入();
            int batchId = NextBatchId(input.BatchId);
            foreach (jy_odeal_in x in input.DealIn)
            {
                string errorInfo;
                int marketNo = GetMarketNo(x.MarketName);
                int errorNo = Check(x.DealDate, true, marketNo, x.MarketName, out errorInfo);
                if (errorNo == 0 && _deals.Exists(o => o.FundId == input.FundId && o.AssetId == input.AssetId && o.DealDate == x.DealDate && o.DealNo == x.DealNo))
                {
                    errorNo = 3;
                    errorInfo = string.Format("成交编号[{0}]已导入", x.DealNo);
                }
                char status = errorNo == 0 ? StatusSuccess : StatusFail;
                _deals.Add(new jy_dealimp
                {
                    FundId = input.FundId, AssetId = input.AssetId, ConfigId = input.ConfigId, MarketNo = marketNo,
                    DealNo = x.DealNo, DealDate = x.DealDate, DealTime = x.DealTime, DealAmount = x.DealAmount, DealPrice = x.DealPrice,
                    StockholderId = x.StockholderId, CapitalAccountNo = x.CapitalAccountNo, ReportCode = x.ReportCode,
                    EntrustDirectionName = x.EntrustDirectionName, EntrustOcName = x.EntrustOcName, BsDirectionName = x.BsDirectionName,
                    InvestTypename = x.InvestTypename, FeeCommission = x.FeeCommission, FeeYh = x.FeeYh, FeeGh = x.FeeGh, FeeJs = x.FeeJs,
                    FeeZg = x.FeeZg, FeeQt = x.FeeQt, FeeJsfw = x.FeeJsfw, FeeJg = x.FeeJg,
                    ProcessStatus = status, ErrorNo = errorNo, ErrorInfo = errorInfo
                });
                output.DealOut.Add(new jy_odeal_out
                {
                    DealNo = x.DealNo, StockholderId = x.StockholderId, ReportCode = x.ReportCode, BsDirectionName = x.BsDirectionName,
                    CapitalAccountNo = x.CapitalAccountNo, EntrustDirectionName = x.EntrustDirectionName, EntrustOcName = x.EntrustOcName,
                    InvestTypename = x.InvestTypename, DealAmount = x.DealAmount, DealPrice = x.DealPrice, DealDate = x.DealDate,
                    DealTime = x.DealTime, BatchId = batchId, ProcessStatus = status, ErrorNo = errorNo, ErrorInfo = errorInfo
                });
            }
            Log(input.ImportFile, "成交", batchId, input.DealIn.Count, output.DealOut.Count(o => o.ErrorNo == 0));
            return output;
        }

        private LSOUTPUT_历史数据导入_历史持仓导入 ImportPosition(LSINPUT_历史数据导入_历史持仓导入 input)
        {
            var output = new LSOUTPUT_历史数据导入_历史持仓导入();
            int batchId = NextBatchId(input.BatchId);
            foreach (jy_ounitstock_in x in input.UnitstockIn)
            {
                string errorInfo;
                int marketNo = GetMarketNo(x.MarketName);
                int errorNo = Check(x.TradeDate, true, marketNo, x.MarketName, out errorInfo);
                char status = errorNo == 0 ? StatusSuccess : StatusFail;
                _positions.Add(new jy_stockimp
                {
                    FundId = input.FundId, AssetId = input.AssetId, ConfigId = input.ConfigId, MarketNo = marketNo,
                    BusinessDate = x.TradeDate, TradeDate = x.TradeDate, StockholderId = x.StockholderId, ReportCode = x.ReportCode,
                    PositionTypeNameImp = x.PositionTypeNameImp, InvestTypename = x.InvestTypename, CurrentAmount = x.CurrentAmount,
                    CostPrice = x.CostPrice, CurrentCost = x.CurrentCost, AccumulateProfit = x.AccumulateProfit, FullPrice = x.FullPrice,
                    ProcessStatus = status, ErrorInfo = errorInfo
                });
                output.UnitstockOut.Add(new jy_ounitstock_out
                {
                    ReportCode = x.ReportCode, StockholderId = x.StockholderId, PositionTypeNameImp = x.PositionTypeNameImp,
                    CurrentAmount = x.CurrentAmount, TradeDate = x.TradeDate, BatchId = batchId,
                    ProcessStatus = status, ErrorNo = errorNo, ErrorInfo = errorInfo
                });
            }
            Log(input.ImportFile, "持仓", batchId, input.UnitstockIn.Count, output.UnitstockOut.Count(o => o.ErrorNo == 0));
            return output;
        }

        private LSOUTPUT_历史数据导入_历史资金导入 ImportCapital(LSINPUT_历史数据导入_历史资金导入 input)
        {
            var output = new LSOUTPUT_历史数据导入_历史资金导入();
            int batchId = NextBatchId(input.BatchId);
            foreach (jy_ofund_in x in input.FundIn)
            {
                string errorInfo;
                int errorNo = Check(x.TradeDate, false, 0, null, out errorInfo);
                char status = errorNo == 0 ? StatusSuccess : StatusFail;
                _capitals.Add(new jy_fundimp
                {
                    FundId = input.FundId, AssetId = input.AssetId, ConfigId = input.ConfigId,
                    BusinessDate = x.TradeDate, TradeDate = x.TradeDate, CurrentBalance = x.CurrentBalance, HgAsset = x.HgAsset,
                    TotalUnitDividends = x.TotalUnitDividends, TotalValue = x.TotalValue, NetValue = x.NetValue, Nav = x.Nav,
                    ProcessStatus = status, ErrorInfo = errorInfo
                });
                output.FundOut.Add(new jy_ofund_out
                {
                    TradeDate = x.TradeDate, BatchId = batchId, ProcessStatus = status, ErrorNo = errorNo, ErrorInfo = errorInfo
                });
            }
            Log(input.ImportFile, "资金", batchId, input.FundIn.Count, output.FundOut.Count(o => o.ErrorNo == 0));
            return output;
        }

        /// <summary>
        /// 删除产品、资产单元、日期下 Keyword 所列种类（1 成交、2 持仓、3 资金）的已导入数据
        /// </summary>
        private LSOUTPUT_查询外部接口_历史重复数据删除 DeleteHistory(LSINPUT_查询外部接口_历史重复数据删除 input)
        {
            foreach (jy_odelete_in x in input.DeleteInList)
            {
                string[] kinds = (x.Keyword ?? "").Split(';');
                if (kinds.Contains("1"))
                {
                    _deals.RemoveAll(o => o.FundId == x.FundId && o.AssetId == x.AssetId && o.DealDate == x.TradeDate);
                }
                if (kinds.Contains("2"))
                {
                    _positions.RemoveAll(o => o.FundId == x.FundId && o.AssetId == x.AssetId && o.TradeDate == x.TradeDate);
                }
                if (kinds.Contains("3"))
                {
                    _capitals.RemoveAll(o => o.FundId == x.FundId && o.AssetId == x.AssetId && o.TradeDate == x.TradeDate);
                }
            }
            return new LSOUTPUT_查询外部接口_历史重复数据删除 { ErrorNo = 0, ErrorInfo = "" };
        }

        private LSOUTPUT_财务批处理周边_批处理流程状态获取 GetQsState(LSINPUT_财务批处理周边_批处理流程状态获取 input)
        {
            IEnumerable<int> funds = string.IsNullOrEmpty(input.FundIdList)
                ? _relations.Select(o => o.FundId)
                : input.FundIdList.Split(',').Select(o => int.Parse(o.Trim()));
            return new LSOUTPUT_财务批处理周边_批处理流程状态获取 { ErrorNo = funds.Any(_liquidatingFunds.Contains) ? 1 : 0 };
        }
    }
}
