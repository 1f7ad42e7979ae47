/*
 * Describes one position row read during history import, used both as a grid row and as an XML
 * record. Every property serializes as an XML attribute, and Browsable decides whether it becomes
 * a grid column, with DisplayName, ColumnWidth, ColumnColor, ColumnFont and number formats shaping
 * the visible ones. Quantities, prices and costs are held as strings rather than numbers. Only
 * PositionType has logic: a blank value is replaced by a default direction.
 */
using System;
using O.BizControl.GridControls;
using O.Common.Skin;
using O.Common.Public;
using System.ComponentModel;
using System.Xml.Serialization;
namespace O.Menu.Manage.HistoryImport
{
    /// <summary>
    /// Hidden properties such as FundId, AssetId, TemplateId, BusinessDate, CapitalAccountNo,
    /// StockName, MortgageAmount, AvailableAmount and FilePath travel with the row but show no
    /// column, and CapitalAccountType keeps a display name yet stays hidden. CurrentCost and
    /// AccumulateProfit use the N3 pattern, which renders 1234.5 as 1,234.500, and ErrorInfo is
    /// shown as the remarks column at width 300.
    /// </summary>
    public class PositionViewModel
    {
        /// <summary>
        /// Backing field for PositionType; it starts as null and the default is applied only on
        /// assignment, so a row whose PositionType is never set returns null rather than the
        /// default.
        /// </summary>
        string _positionType = null;
        /// <summary>
        /// 组合ID
        /// </summary>        
        [XmlAttribute()]
        [Browsable(false)] 
        public int FundId { get; set; }

        /// <summary>
        /// 资产类别
        /// </summary>         
        [XmlAttribute()]
        [Browsable(false)]
        public int AssetId { get; set; }

        /// <summary>
        /// 模板
        /// </summary> 
        [Browsable(false)]
        [XmlAttribute()]
        public int TemplateId { get; set; }

        /// <summary>
        /// 交易日期（yyyy-MM-dd)
        /// </summary> 
        [XmlAttribute()]
        [Browsable(false)]        
        public string BusinessDate { get; set; }

        /// <summary>
        /// 交易日期（yyyy-MM-dd)
        /// </summary> 
        [DisplayName("业务日期")]
        [ColumnWidth(80)]
        [XmlAttribute()]
        [Browsable(true)]    
        public string TradeDate { get; set; }

        /// <summary>
        /// 股东账号
        /// </summary> 
        [DisplayName("股东账号")]
        [ColumnWidth(100)]
        [XmlAttribute()]
        [Browsable(true)]
        public string StockholderId { get; set; }

        /// <summary>
        /// 投资类型
        /// </summary>
        [DisplayName("投资类型")]
        [ColumnWidth(80)]
        [XmlAttribute()]
        [Browsable(true)]
        public string InvestType { get; set; }

        /// <summary>
        /// 资金账号
        /// </summary>         
        [XmlAttribute()]
        [Browsable(false)]
        public string CapitalAccountNo { get; set; }

        /// <summary>
        /// 资金账号类型
        /// </summary> 
        [Browsable(false)]
        [XmlAttribute()]
        [DisplayName("资金账号类型")]
        public char CapitalAccountType { get; set; }

        /// <summary>
        /// 处理状态
        /// </summary>
        [ColumnWidth(80)]
        [XmlAttribute()]
        [Browsable(true)]
        [DisplayName("处理状态")]
        public char ProcessStatus { get; set; }

        /// <summary>
        /// 证券代码
        /// </summary> 
        [XmlAttribute()]
        [Browsable(true)]
        [DisplayName("证券代码")]
        [ColumnWidth(80)]
        [ColumnColor(OSkinManager.ColorSetEnum.Financial_Stock)]
        public string RepordCode { get; set; }

        /// <summary>
        /// 证券名称
        /// </summary> 
        [XmlAttribute()]
        [Browsable(false)]
        public string StockName { get; set; }

        /// <summary>
        /// 质押数量
        /// </summary> 
        [XmlAttribute()]
        [Browsable(false)]
        public string MortgageAmount { get; set; }

        /// <summary>
        /// 交易市场
        /// </summary> 
        [XmlAttribute()]
        [Browsable(true)]
        [DisplayName("交易市场")]
        [ColumnWidth(80)]
        public string MarketName { get; set; }


        /// <summary>
        /// 可用数量
        /// </summary> 
        [XmlAttribute()]
        [Browsable(false)]
        public string AvailableAmount { get; set; }

        /// <summary>
        /// 多空方向
        /// </summary>
        [ColumnWidth(80)]
        [XmlAttribute()]
        [Browsable(true)]
        [DisplayName("多空方向")]
        public string PositionType
        {
            get
            {
                return _positionType;
            }
            // When XML is read, an attribute that is present but empty passes through this setter
            // and gets the default, whereas an absent attribute never calls it and leaves the
            // field null.
            set
            {
                // Null, empty and whitespace-only input are treated alike: null, "" and "  " all
                // store 利多, while any other text is kept exactly as given, without trimming.
                if (String.IsNullOrWhiteSpace(value))
                {
                    value = "利多";
                }
                _positionType = value;
            }
        }


        /// <summary>
        /// 持仓数量
        /// </summary> 
        [DisplayName("持仓数量")]
        [ColumnWidth(80)]
        [XmlAttribute()]
        [Browsable(true)]
        [ColumnColor(OSkinManager.ColorSetEnum.Basic_Amount)]
        [ColumnFont(true)]
        public string CurrentAmount { get; set; }

        /// <summary>
        /// 成本价
        /// </summary> 
        [ColumnWidth(80)]
        [XmlAttribute()]
        [Browsable(true)]
        [DisplayName("成本价")]
        [ColumnColor(OSkinManager.ColorSetEnum.Basic_Price)]
        [ColumnFont(true)]
        public string CostPrice { get; set; }

        /// <summary>
        /// 总成本
        /// </summary> 
        [ColumnWidth(80)]
        [XmlAttribute()]
        [Browsable(true)]
        [DisplayName("总成本")]     
        [ColumnColor(OSkinManager.ColorSetEnum.Basic_Funds)]
        [ColumnFont(true)]
        [CellNumberDisplayFormat(NumberDisplayFormat.Money,"{0:N3}",RoundMode.Normal)]
        public string CurrentCost { get; set; }


        /// <summary>
        /// 累计收益
        /// </summary> 
        [ColumnWidth(80)]
        [XmlAttribute()]
        [Browsable(true)]
        [DisplayName("实现盈亏")]
        [ColumnFont(true)]
        [CellNumberDisplayFormat(NumberDisplayFormat.Money,"{0:N3}",RoundMode.Normal)]
        [CellDisplayColor(0,OSkinManager.ColorSetEnum.StockRise,OSkinManager.ColorSetEnum.StockFall,OSkinManager.ColorSetEnum.StockUnChange)]
        public string AccumulateProfit { get; set; }


        /// <summary>
        /// 全价成本
        /// </summary> 
        [ColumnWidth(80)]
        [XmlAttribute()]
        [DisplayName("全价成本")]
        [Browsable(true)]
        [ColumnColor(OSkinManager.ColorSetEnum.Basic_Price)]
        [ColumnFont(true)]
        public string FullPriceCost { get; set; }

        /// <summary>
        /// 备注
        /// </summary>  
        [XmlAttribute()]
        [Browsable(true)]
        [DisplayName("备注")]
        [ColumnColor(OSkinManager.ColorSetEnum.Basic_Description)]
        [ColumnWidth(300)]
        public string ErrorInfo { get; set; }

        /// <summary>
        /// 文件路径
        /// </summary>  
        [XmlAttribute()]
        [Browsable(false)]
        public string FilePath { get; set; }
    }
}
