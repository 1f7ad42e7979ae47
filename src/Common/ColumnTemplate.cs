using System.Collections.Generic;

namespace O.Menu.Manage.Common
{
    /// <summary>
    /// 文件列模板：成交、持仓、资金文件的列对应
    /// </summary>
    public class ColumnTemplate
    {
        public int TemplateID { get; set; }

        /// <summary>
        /// 券商序号，-1 表示资金账户类型为 '4'，不导入成交
        /// </summary>
        public int BrokerID { get; set; }

        public List<ColumnTemplateParam> HistoryDealParamList { get; set; }

        public List<ColumnTemplateParam> HistoryPositionParamList { get; set; }

        /// <summary>
        /// 含一个 ParamType.DataFormat 项（日期列），其 FileDateformat 为文件的日期格式
        /// </summary>
        public List<ColumnTemplateParam> HistoryCapitalParamList { get; set; }
    }

    /// <summary>
    /// 模板的一个列参数
    /// </summary>
    public class ColumnTemplateParam
    {
        /// <summary>
        /// 读取程序使用的字段名
        /// </summary>
        public string WordName { get; set; }

        /// <summary>
        /// 文件中的列标题（可为 "A_B" 拆分账号或 "A+B-C" 余额公式）
        /// </summary>
        public string OutWordName { get; set; }

        /// <summary>
        /// 标题所在行，从 1 开始
        /// </summary>
        public int FileRow { get; set; }

        /// <summary>
        /// 列号，从 1 开始
        /// </summary>
        public int ColumnIndex { get; set; }

        /// <summary>
        /// 文件中的日期格式，如 yyyyMMdd
        /// </summary>
        public string FileDateformat { get; set; }

        public ParamType ParamType { get; set; }
    }

    /// <summary>
    /// 模板参数类型
    /// </summary>
    public enum ParamType
    {
        /// <summary>
        /// 列对应
        /// </summary>
        Column = 0,

        /// <summary>
        /// 日期列，带文件的日期格式
        /// </summary>
        DataFormat = 1
    }
}
