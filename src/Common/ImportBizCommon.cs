using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using O.Menu.Manage.HistoryImport.Properties;

namespace O.Menu.Manage.Common
{
    /// <summary>
    /// 导入业务类型：决定模板字段名用英文（CSV/TXT）还是中文（Excel）
    /// </summary>
    public enum ImportBusinessType
    {
        /// <summary>
        /// 历史成交（CSV，英文字段名）
        /// </summary>
        HistoryDeal,
        /// <summary>
        /// 管理端交易（Excel，中文字段名）
        /// </summary>
        ManageTrade,
        /// <summary>
        /// 历史数据（TXT，英文字段名）
        /// </summary>
        History
    }

    /// <summary>
    /// 导入业务公共方法
    /// </summary>
    public static class ImportBizCommon
    {
        // 必填列，按 1 成交、2 持仓、3 资金；成交的第一列（成交编号）可放宽
        private static readonly Dictionary<int, string[]> MustColumns = new Dictionary<int, string[]>
        {
            { 1, new[] { "DealNo", "ReportCode", "EntrustDirection", "DealPrice", "DealAmount", "DealDate" } },
            { 2, new[] { "ReportCode", "BusinessDate", "CurrentAmount" } },
            { 3, new[] { "BusinessDate", ManageConst.CurrentBalance } },
        };

        private static readonly Dictionary<int, string[]> MustColumnsChinese = new Dictionary<int, string[]>
        {
            { 1, new[] { "成交编号", "证券代码", "委托方向", "成交价格", "成交数量", "成交日期" } },
            { 2, new[] { "证券代码", "业务日期", "当前数量" } },
            { 3, new[] { "业务日期", Resources.CurrentBalance } },
        };

        // 服务端金额字段 numeric(19,4)：整数部分至多 15 位
        private const int MaxIntegerDigits = 15;

        private static readonly string[] RMBNames = { "人民币", "RMB", "CNY" };
        private static readonly string[] LongNames = { "利多", "多", "多头", "多仓", "买", "买入", "L", "LONG", "1" };
        private static readonly string[] ShortNames = { "利空", "空", "空头", "空仓", "卖", "卖出", "S", "SHORT", "2" };

        /// <summary>
        /// 检查必填列是否都已对应到文件列
        /// </summary>
        /// <param name="map">字段名 → 列序号</param>
        /// <param name="kind">1 成交，2 持仓，3 资金</param>
        /// <param name="type">ManageTrade 用中文字段名，其余用英文字段名</param>
        /// <param name="missing">缺少的字段名，逗号分隔</param>
        /// <param name="relaxFirst">为 true 时不要求第一必填列（成交编号）</param>
        public static bool ContainMustColumn(Dictionary<string, int> map, int kind, ImportBusinessType type, ref string missing, bool relaxFirst = false)
        {
            string[] columns = (type == ImportBusinessType.ManageTrade ? MustColumnsChinese : MustColumns)[kind];
            missing = string.Join(",", columns.Skip(relaxFirst ? 1 : 0).Where(x => !map.ContainsKey(x)));
            return missing.Length == 0;
        }

        /// <summary>
        /// 金额校验：为空，或是服务端金额字段放得下的数字
        /// </summary>
        public static bool ValidateBalance(string balance)
        {
            if (string.IsNullOrWhiteSpace(balance))
            {
                return true;
            }
            decimal value;
            if (!decimal.TryParse(balance.Trim(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out value))
            {
                return false;
            }
            return Math.Truncate(Math.Abs(value)).ToString(CultureInfo.InvariantCulture).Length <= MaxIntegerDigits;
        }

        /// <summary>
        /// 是否人民币（人民币/RMB/CNY，不分大小写）
        /// </summary>
        public static bool IsRMB(string currency)
        {
            string text = (currency ?? string.Empty).Trim();
            return RMBNames.Any(x => string.Equals(x, text, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// 投资类型名称：文件中有则用文件的；没有时期货（账户类型 '2'）有交易编码（股东代码）则留空由服务端按交易编码确定，
        /// 否则现货取“交易”，期货取“投机”
        /// </summary>
        public static string GetInvestType(string investType, char capitalAccountType, string stockholderId)
        {
            if (!string.IsNullOrWhiteSpace(investType))
            {
                return investType.Trim();
            }
            if (capitalAccountType != '2')
            {
                return "交易";
            }
            return string.IsNullOrWhiteSpace(stockholderId) ? "投机" : string.Empty;
        }

        /// <summary>
        /// 多空方向名称：多头写法统一为“利多”（空白也是利多），空头写法统一为“利空”，其它原样
        /// </summary>
        public static string GetPositionType(string positionType)
        {
            string text = (positionType ?? string.Empty).Trim();
            if (text.Length == 0 || LongNames.Contains(text.ToUpperInvariant()))
            {
                return "利多";
            }
            return ShortNames.Contains(text.ToUpperInvariant()) ? "利空" : text;
        }
    }
}
