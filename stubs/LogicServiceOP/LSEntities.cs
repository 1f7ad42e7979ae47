// Stand-in for the entities of O.Common.LogicServiceOP (the back-office server's call inputs,
// outputs and jy_ rows, not available here): plain data classes with the fields the client uses.
using System.Collections.Generic;

namespace O.Common.LogicServiceOP
{
    #region 入参

    public class LSINPUT_历史数据导入_历史成交导入
    {
        public int BatchId { get; set; }
        public int FundId { get; set; }
        public int AssetId { get; set; }
        public int ConfigId { get; set; }
        public string ImportFile { get; set; }
        public List<jy_odeal_in> DealIn { get; private set; } = new List<jy_odeal_in>();
    }

    public class LSINPUT_历史数据导入_历史持仓导入
    {
        public int BatchId { get; set; }
        public int FundId { get; set; }
        public int AssetId { get; set; }
        public int ConfigId { get; set; }
        public string ImportFile { get; set; }
        public List<jy_ounitstock_in> UnitstockIn { get; private set; } = new List<jy_ounitstock_in>();
    }

    public class LSINPUT_历史数据导入_历史资金导入
    {
        public int BatchId { get; set; }
        public int FundId { get; set; }
        public int AssetId { get; set; }
        public int ConfigId { get; set; }
        public string ImportFile { get; set; }
        public List<jy_ofund_in> FundIn { get; private set; } = new List<jy_ofund_in>();
    }

    public class LSINPUT_历史数据导入_历史成交导入查询
    {
        public int FundId { get; set; }
        public int AssetId { get; set; }
    }

    public class LSINPUT_历史数据导入_历史持仓导入查询
    {
        public int FundId { get; set; }
        public int AssetId { get; set; }
    }

    public class LSINPUT_历史数据导入_历史资金导入查询
    {
        public int FundId { get; set; }
        public int AssetId { get; set; }
    }

    public class LSINPUT_查询外部接口_历史重复数据删除
    {
        public List<jy_odelete_in> DeleteInList { get; private set; } = new List<jy_odelete_in>();
    }

    public class LSINPUT_财务批处理周边_批处理流程状态获取
    {
        /// <summary>
        /// 逗号分隔的产品序号，如 "3,7"
        /// </summary>
        public string FundIdList { get; set; }
    }

    #endregion

    #region 出参

    public class LSOUTPUT_历史数据导入_导入日志查询
    {
        public int SerialNo { get; set; }
        public int CompanyId { get; set; }
        public int OperatorNo { get; set; }
        public int RowCount { get; set; }
        public int SuccessCount { get; set; }
        /// <summary>yyyyMMdd</summary>
        public int SysDate { get; set; }
        /// <summary>HHmmss</summary>
        public int SysTime { get; set; }
        public string ImportFile { get; set; }
        public string Remark { get; set; }
    }

    public class LSOUTPUT_历史数据导入_历史成交导入
    {
        public List<jy_odeal_out> DealOut { get; private set; } = new List<jy_odeal_out>();
    }

    public class LSOUTPUT_历史数据导入_历史持仓导入
    {
        public List<jy_ounitstock_out> UnitstockOut { get; private set; } = new List<jy_ounitstock_out>();
    }

    public class LSOUTPUT_历史数据导入_历史资金导入
    {
        public List<jy_ofund_out> FundOut { get; private set; } = new List<jy_ofund_out>();
    }

    public class LSOUTPUT_历史数据导入_历史成交导入查询
    {
        public List<jy_dealimp> JyDealimp { get; set; }
    }

    public class LSOUTPUT_历史数据导入_历史持仓导入查询
    {
        public List<jy_stockimp> JyStockimp { get; set; }
    }

    public class LSOUTPUT_历史数据导入_历史资金导入查询
    {
        public List<jy_fundimp> JyFundimp { get; set; }
    }

    public class LSOUTPUT_查询外部接口_历史重复数据删除
    {
        public int ErrorNo { get; set; }
        public string ErrorInfo { get; set; }
    }

    public class LSOUTPUT_财务批处理周边_批处理流程状态获取
    {
        /// <summary>
        /// 1 表示已开始清算
        /// </summary>
        public int ErrorNo { get; set; }
    }

    /// <summary>
    /// 模板的一个列参数
    /// </summary>
    public class LSOUTPUT_历史数据导入_模板查询
    {
        public int TemplateId { get; set; }
        public int BrokerId { get; set; }
        /// <summary>1 成交、2 持仓、3 资金</summary>
        public int BusinessType { get; set; }
        public string WordName { get; set; }
        public string OutWordName { get; set; }
        public int FileRow { get; set; }
        public int ColumnIndex { get; set; }
        public string FileDateformat { get; set; }
        /// <summary>0 列对应，1 日期格式</summary>
        public int ParamType { get; set; }
    }

    public class LSOUTPUT_历史数据导入_历史关联关系查询
    {
        public int FundId { get; set; }
        public string FundName { get; set; }
        /// <summary>-1 为产品级</summary>
        public int AssetId { get; set; }
        public string AssetName { get; set; }
        public int SpotTemplateId { get; set; }
        public int FutureTemplateId { get; set; }
    }

    public class LSOUTPUT_基础数据_市场查询
    {
        public int MarketNo { get; set; }
        public string MarketName { get; set; }
    }

    #endregion

    #region jy_ 记录

    public class jy_odeal_in
    {
        public string DealNo { get; set; }
        public int DealDate { get; set; }
        public double DealAmount { get; set; }
        public double DealPrice { get; set; }
        public int DealTime { get; set; }
        public string StockholderId { get; set; }
        public string CapitalAccountNo { get; set; }
        public string ReportCode { get; set; }
        public string StockName { get; set; }
        public string EntrustDirectionName { get; set; }
        public string BsDirectionName { get; set; }
        public string EntrustOcName { get; set; }
        public string InvestTypename { get; set; }
        public string MarketName { get; set; }
        public double FeeCommission { get; set; }
        public double FeeYh { get; set; }
        public double FeeGh { get; set; }
        public double FeeJs { get; set; }
        public double FeeZg { get; set; }
        public double FeeQt { get; set; }
        public double FeeJsfw { get; set; }
        public double FeeJg { get; set; }
    }

    public class jy_odeal_out
    {
        public string DealNo { get; set; }
        public string StockholderId { get; set; }
        public string ReportCode { get; set; }
        public string BsDirectionName { get; set; }
        public string CapitalAccountNo { get; set; }
        public string EntrustDirectionName { get; set; }
        public string EntrustOcName { get; set; }
        public string InvestTypename { get; set; }
        public double DealAmount { get; set; }
        public double DealPrice { get; set; }
        public int DealDate { get; set; }
        public int DealTime { get; set; }
        public int BatchId { get; set; }
        /// <summary>'1' 成功，'2' 失败</summary>
        public char ProcessStatus { get; set; }
        public int ErrorNo { get; set; }
        public string ErrorInfo { get; set; }
    }

    public class jy_ounitstock_in
    {
        public int TradeDate { get; set; }
        public string ReportCode { get; set; }
        public string StockName { get; set; }
        public string StockholderId { get; set; }
        public string PositionTypeNameImp { get; set; }
        public string InvestTypename { get; set; }
        public string MarketName { get; set; }
        public double CurrentAmount { get; set; }
        public double CostPrice { get; set; }
        public double CurrentCost { get; set; }
        public double AccumulateProfit { get; set; }
        public double FullPrice { get; set; }
    }

    public class jy_ounitstock_out
    {
        public string ReportCode { get; set; }
        public string StockholderId { get; set; }
        public string PositionTypeNameImp { get; set; }
        public double CurrentAmount { get; set; }
        public int TradeDate { get; set; }
        public int BatchId { get; set; }
        public char ProcessStatus { get; set; }
        public int ErrorNo { get; set; }
        public string ErrorInfo { get; set; }
    }

    public class jy_ofund_in
    {
        public int TradeDate { get; set; }
        public char CapitalAccountType { get; set; }
        public double CurrentBalance { get; set; }
        public double HgAsset { get; set; }
        public double TotalUnitDividends { get; set; }
        public double TotalValue { get; set; }
        public double NetValue { get; set; }
        public double Nav { get; set; }
        public char CapitalImportFlag { get; set; }
        public char HgAssetImportFlag { get; set; }
        public char NavImportFlag { get; set; }
        public char NetValueImportFlag { get; set; }
        public char TotalAssetImportFlag { get; set; }
        public char TotalUnitBonusImportFlag { get; set; }
    }

    public class jy_ofund_out
    {
        public string CapitalAccountNo { get; set; }
        public int TradeDate { get; set; }
        public int BatchId { get; set; }
        public char ProcessStatus { get; set; }
        public int ErrorNo { get; set; }
        public string ErrorInfo { get; set; }
    }

    /// <summary>
    /// 删除条件：产品、资产单元、日期、模板，Keyword 为 ';' 分隔的种类（1 成交、2 持仓、3 资金）
    /// </summary>
    public class jy_odelete_in
    {
        public int FundId { get; set; }
        public int AssetId { get; set; }
        public int TradeDate { get; set; }
        public int ConfigId { get; set; }
        public string Keyword { get; set; }
    }

    /// <summary>
    /// 已导入的成交
    /// </summary>
    public class jy_dealimp
    {
        internal int ConfigId { get; set; }
        public int FundId { get; set; }
        public int AssetId { get; set; }
        public int MarketNo { get; set; }
        public string DealNo { get; set; }
        public int DealDate { get; set; }
        public int DealTime { get; set; }
        public double DealAmount { get; set; }
        public double DealPrice { get; set; }
        public string StockholderId { get; set; }
        public string CapitalAccountNo { get; set; }
        public string ReportCode { get; set; }
        public string EntrustDirectionName { get; set; }
        public string EntrustOcName { get; set; }
        public string BsDirectionName { get; set; }
        public string InvestTypename { get; set; }
        public double FeeCommission { get; set; }
        public double FeeYh { get; set; }
        public double FeeGh { get; set; }
        public double FeeJs { get; set; }
        public double FeeZg { get; set; }
        public double FeeQt { get; set; }
        public double FeeJsfw { get; set; }
        public double FeeJg { get; set; }
        public char ProcessStatus { get; set; }
        public int ErrorNo { get; set; }
        public string ErrorInfo { get; set; }
    }

    /// <summary>
    /// 已导入的持仓
    /// </summary>
    public class jy_stockimp
    {
        internal int ConfigId { get; set; }
        public int FundId { get; set; }
        public int AssetId { get; set; }
        public int MarketNo { get; set; }
        public int BusinessDate { get; set; }
        public int TradeDate { get; set; }
        public string StockholderId { get; set; }
        public string ReportCode { get; set; }
        public string PositionTypeNameImp { get; set; }
        public string InvestTypename { get; set; }
        public double CurrentAmount { get; set; }
        public double CostPrice { get; set; }
        public double CurrentCost { get; set; }
        public double AccumulateProfit { get; set; }
        public double FullPrice { get; set; }
        public char ProcessStatus { get; set; }
        public string ErrorInfo { get; set; }
    }

    /// <summary>
    /// 已导入的资金
    /// </summary>
    public class jy_fundimp
    {
        internal int ConfigId { get; set; }
        public int FundId { get; set; }
        public int AssetId { get; set; }
        public int BusinessDate { get; set; }
        public int TradeDate { get; set; }
        public double CurrentBalance { get; set; }
        public double HgAsset { get; set; }
        public double TotalUnitDividends { get; set; }
        public double TotalValue { get; set; }
        public double NetValue { get; set; }
        public double Nav { get; set; }
        public char ProcessStatus { get; set; }
        public string ErrorInfo { get; set; }
    }

    #endregion
}
