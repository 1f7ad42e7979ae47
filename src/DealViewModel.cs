using System;
using System.Xml.Serialization;
using System.Windows.Forms;
using O.BizControl.GridControls;

namespace O.Menu.Manage.HistoryImport
{
    /// <summary>
    /// 成交数据显示模型
    /// </summary>
    public class DealViewModel
    {
        /// <summary>
        /// Backing value for ImportTime. It is stamped in the constructor, and the setter is there
        /// so that XmlSerializer writes the stamp and puts it back when a record is reloaded.
        /// </summary>
        string _importTime;//导入时间

        /// <summary>
        /// This public parameterless constructor is the only one, and XmlSerializer needs one to
        /// rebuild instances. Because of that, every path that creates a record runs the stamping
        /// below. This includes rows read back from XML and rows built one by one during an import.
        /// Records built in one loop can show times a few seconds apart, since each object takes
        /// its own reading of the clock.
        /// </summary>
        public DealViewModel()
        {
            // The stamp is local machine time with no date part. ToLongTimeString formats it with
            // the current thread culture's long time pattern, so the text differs between culture
            // settings. For example, 14:05:09 may show as "14:05:09" or "2:05:09 PM". Records
            // created on different days cannot be told apart by this value alone. The value is
            // stored as a formatted string rather than a DateTime, so sorting the column in the
            // grid compares text, not clock order. When a record is deserialized, this line runs
            // first and the stamp read from the XML then replaces it, so the time of the first
            // import is kept.
            this._importTime = DateTime.Now.ToLongTimeString();
        }

        /// <summary>
        /// 基金id
        /// </summary>
        [XmlAttribute]
        [System.ComponentModel.Browsable(false)]
        public int FundId { get; set; }

        /// <summary>
        /// 资产单元id
        /// </summary>
        [XmlAttribute]
        [System.ComponentModel.Browsable(false)]
        public int AssetId { get; set; }

        /// <summary>
        /// 模版id
        /// </summary>
        [XmlAttribute]
        [System.ComponentModel.Browsable(false)]
        public int TemplateId { get; set; }

        /// <summary>
        /// 业务日期
        /// </summary>
        [XmlAttribute]
        [System.ComponentModel.DisplayName("业务日期")]
        [System.ComponentModel.Browsable(true)]
        [ColumnWidth(80)]
        public string BusinessDate { get; set; }

        /// <summary>
        /// 成交编号
        /// </summary>
        [XmlAttribute]
        [System.ComponentModel.DisplayName("成交编号")]
        [System.ComponentModel.Browsable(true)]
        [ColumnWidth(80)]
        public string DealNo { get; set; }

        /// <summary>
        /// 账号标识
        /// </summary>
        [XmlAttribute]
        [System.ComponentModel.DisplayName("账号标识")]
        [System.ComponentModel.Browsable(true)]
        [ColumnWidth(120)]
        public string CapitalAccountNo { get; set; }

        /// <summary>
        /// 账户标识类型
        /// </summary>
        [XmlAttribute]
        [System.ComponentModel.Browsable(false)]
        public char CapitalAccountType { get; set; }

        /// <summary>
        /// 股东账号
        /// </summary>
        [XmlAttribute]
        [System.ComponentModel.DisplayName("股东账号")]
        [System.ComponentModel.Browsable(true)]
        [ColumnWidth(100)]
        public string StockholderId { get; set; }

        /// <summary>
        /// 处理状态
        /// </summary>
        [XmlAttribute]
        [System.ComponentModel.DisplayName("处理状态")]
        [System.ComponentModel.Browsable(true)]
        [ColumnWidth(80)]
        public char ProcessStatus { get; set; }

        /// <summary>
        /// 证券代码
        /// </summary>
        [XmlAttribute]
        [System.ComponentModel.DisplayName("证券代码")]
        [System.ComponentModel.Browsable(true)]
        [ColumnWidth(80)]
        [ColumnColor(O.Common.Skin.OSkinManager.ColorSetEnum.BrightLightGreen, O.Common.Skin.OSkinManager.ColorSetEnum.White, O.Common.Skin.OSkinManager.ColorSetEnum.White, O.Common.Skin.OSkinManager.ColorSetEnum.White)] 
        public string ReportCode { get; set; }

        /// <summary>
        /// 证券名称
        /// </summary>
        [XmlAttribute]
        [System.ComponentModel.Browsable(false)]
        public string StockName { get; set; }

        /// <summary>
        /// 委托方向
        /// </summary>
        [XmlAttribute]
        [System.ComponentModel.DisplayName("委托方向")]
        [System.ComponentModel.Browsable(true)]
        [ColumnWidth(80)]
        public string EntrustDirection { get; set; }

        /// <summary>
        /// 买卖方向
        /// </summary>
        [XmlAttribute]
        [System.ComponentModel.DisplayName("买卖方向")]
        [System.ComponentModel.Browsable(true)]
        [ColumnWidth(80)]
        public string BsDirection { get; set; }

        /// <summary>
        /// 开仓方向
        /// </summary>
        [XmlAttribute]
        [System.ComponentModel.DisplayName("开仓方向")]
        [System.ComponentModel.Browsable(true)]
        [ColumnWidth(80)]
        public string EntrustOc { get; set; }

        /// <summary>
        /// 成交价格
        /// </summary>
        [XmlAttribute]
        [System.ComponentModel.DisplayName("成交价格")]
        [System.ComponentModel.Browsable(true)]
        [ColumnWidth(80)]
        [ColumnColor(O.Common.Skin.OSkinManager.ColorSetEnum.BrightYellow, O.Common.Skin.OSkinManager.ColorSetEnum.White, O.Common.Skin.OSkinManager.ColorSetEnum.White, O.Common.Skin.OSkinManager.ColorSetEnum.White)] 
        [ColumnFont()] 
        public string DealPrice { get; set; }

        /// <summary>
        /// 成交数量
        /// </summary>
        [XmlAttribute]
        [System.ComponentModel.DisplayName("成交数量")]
        [System.ComponentModel.Browsable(true)]
        [ColumnWidth(80)]
        [ColumnColor(O.Common.Skin.OSkinManager.ColorSetEnum.Blue, O.Common.Skin.OSkinManager.ColorSetEnum.White, O.Common.Skin.OSkinManager.ColorSetEnum.White, O.Common.Skin.OSkinManager.ColorSetEnum.White)] 
        [ColumnFont()] 
        public string DealAmount { get; set; }

        /// <summary>
        /// 成交日期
        /// </summary>
        [XmlAttribute]
        [System.ComponentModel.DisplayName("成交日期")]
        [System.ComponentModel.Browsable(false)]
        [ColumnWidth(80)]
        public string DealDate { get; set; }

        /// <summary>
        /// 成交时间
        /// </summary>
        [XmlAttribute]
        [System.ComponentModel.DisplayName("成交时间")]
        [System.ComponentModel.Browsable(true)]
        [ColumnWidth(80)]
        public string DealTime { get; set; }

        /// <summary>
        /// 导入时间
        /// </summary>
        [XmlAttribute]
        [System.ComponentModel.DisplayName("导入时间")]
        [System.ComponentModel.Browsable(true)]
        [ColumnWidth(80)]
        public string ImportTime { get { return _importTime; } set { _importTime = value; } }

        /// <summary>
        /// 市场名称
        /// </summary>
        [XmlAttribute]
        [System.ComponentModel.DisplayName("交易市场")]
        [System.ComponentModel.Browsable(true)]
        [ColumnWidth(80)]
        public string MarketName { get; set; }

        /// <summary>
        /// 错误码
        /// </summary>
        [XmlAttribute]
        [System.ComponentModel.Browsable(false)]
        public int ErrorNo { get; set; }



        /// <summary>
        /// 佣金
        /// </summary>
        [XmlAttribute]
        [System.ComponentModel.DisplayName("佣金")]
        [System.ComponentModel.Browsable(true)]
        [ColumnWidth(80)]
        [ColumnColor(O.Common.Skin.OSkinManager.ColorSetEnum.BrightOrange, O.Common.Skin.OSkinManager.ColorSetEnum.White, O.Common.Skin.OSkinManager.ColorSetEnum.White, O.Common.Skin.OSkinManager.ColorSetEnum.White)] 
        [ColumnFont()] 
        public string Commission { get; set; }

        /// <summary>
        /// 印花税
        /// </summary>
        [XmlAttribute]
        [System.ComponentModel.DisplayName("印花税")]
        [System.ComponentModel.Browsable(true)]
        [ColumnWidth(80)]
        [ColumnColor(O.Common.Skin.OSkinManager.ColorSetEnum.BrightOrange, O.Common.Skin.OSkinManager.ColorSetEnum.White, O.Common.Skin.OSkinManager.ColorSetEnum.White, O.Common.Skin.OSkinManager.ColorSetEnum.White)] 
        [ColumnFont()] 
        public string StampDuty { get; set; }

        /// <summary>
        /// 过户费
        /// </summary>
        [XmlAttribute]
        [System.ComponentModel.DisplayName("过户费")]
        [System.ComponentModel.Browsable(true)]
        [ColumnWidth(80)]
        [ColumnColor(O.Common.Skin.OSkinManager.ColorSetEnum.BrightOrange, O.Common.Skin.OSkinManager.ColorSetEnum.White, O.Common.Skin.OSkinManager.ColorSetEnum.White, O.Common.Skin.OSkinManager.ColorSetEnum.White)] 
        [ColumnFont()] 
        public string TransferFee { get; set; }

        /// <summary>
        /// 经手费
        /// </summary>
        [XmlAttribute]
        [System.ComponentModel.DisplayName("经手费")]
        [System.ComponentModel.Browsable(true)]
        [ColumnWidth(80)]
        [ColumnColor(O.Common.Skin.OSkinManager.ColorSetEnum.BrightOrange, O.Common.Skin.OSkinManager.ColorSetEnum.White, O.Common.Skin.OSkinManager.ColorSetEnum.White, O.Common.Skin.OSkinManager.ColorSetEnum.White)] 
        [ColumnFont()] 
        public string HandlingFee { get; set; }

        /// <summary>
        /// 证管费
        /// </summary>
        [XmlAttribute]
        [System.ComponentModel.DisplayName("证管费")]
        [System.ComponentModel.Browsable(true)]
        [ColumnWidth(80)]
        [ColumnColor(O.Common.Skin.OSkinManager.ColorSetEnum.BrightOrange, O.Common.Skin.OSkinManager.ColorSetEnum.White, O.Common.Skin.OSkinManager.ColorSetEnum.White, O.Common.Skin.OSkinManager.ColorSetEnum.White)] 
        [ColumnFont()] 
        public string ManagementFee { get; set; }

        /// <summary>
        /// 代收规费
        /// </summary>
        [XmlAttribute]
        [System.ComponentModel.DisplayName("代收规费")]
        [System.ComponentModel.Browsable(true)]
        [ColumnWidth(80)]
        [ColumnColor(O.Common.Skin.OSkinManager.ColorSetEnum.BrightOrange, O.Common.Skin.OSkinManager.ColorSetEnum.White, O.Common.Skin.OSkinManager.ColorSetEnum.White, O.Common.Skin.OSkinManager.ColorSetEnum.White)] 
        [ColumnFont()] 
        public string CollectingFee { get; set; }

        /// <summary>
        /// 投资类型
        /// </summary>
        [XmlAttribute]
        [System.ComponentModel.DisplayName("投资类型")]
        [System.ComponentModel.Browsable(true)]
        [ColumnWidth(80)]
        public string InvestType { get; set; }

        /// <summary>
        /// 结算费
        /// </summary>
        [XmlAttribute]
        [System.ComponentModel.DisplayName("结算费")]
        [System.ComponentModel.Browsable(true)]
        [ColumnWidth(80)]
        [ColumnColor(O.Common.Skin.OSkinManager.ColorSetEnum.BrightOrange, O.Common.Skin.OSkinManager.ColorSetEnum.White, O.Common.Skin.OSkinManager.ColorSetEnum.White, O.Common.Skin.OSkinManager.ColorSetEnum.White)] 
        [ColumnFont()] 
        public string SettlementFee { get; set; }

        /// <summary>
        /// 交割费
        /// </summary>
        [XmlAttribute]
        [System.ComponentModel.DisplayName("交割费")]
        [System.ComponentModel.Browsable(true)]
        [ColumnWidth(80)]
        [ColumnColor(O.Common.Skin.OSkinManager.ColorSetEnum.BrightOrange, O.Common.Skin.OSkinManager.ColorSetEnum.White, O.Common.Skin.OSkinManager.ColorSetEnum.White, O.Common.Skin.OSkinManager.ColorSetEnum.White)] 
        [ColumnFont()] 
        public string DeliveryFee { get; set; }

        /// <summary>
        /// 记录处理备注
        /// </summary>
        [XmlAttribute]
        [System.ComponentModel.DisplayName("备注")]
        [System.ComponentModel.Browsable(true)]
        [ColumnWidth(300)] 
        [ColumnColor(O.Common.Skin.OSkinManager.ColorSetEnum.BrightBlue, O.Common.Skin.OSkinManager.ColorSetEnum.White, O.Common.Skin.OSkinManager.ColorSetEnum.White, O.Common.Skin.OSkinManager.ColorSetEnum.White)] 
        public string ErrorInfo { get; set; }

        /// <summary>
        /// 文件路径
        /// </summary>
        [XmlAttribute]
        [System.ComponentModel.Browsable(false)]
        public string FilePath { get; set; }
    }
}
