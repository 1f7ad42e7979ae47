/*
 * Holds one row of imported capital history for a fund and asset: identifiers, dates, account
 * fields and balance figures. All of it is serialized as XML attributes and shown through a grid
 * whose columns are set up by the attributes on each property. Properties marked Browsable(true)
 * become visible columns with the given caption, width, number format, colour and font.
 * Browsable(false) ones are serialized and kept on the row but not displayed. Amounts are stored
 * as strings, and most visible amounts have a hidden bool property beside them whose name ends in
 * Flag.
 */
using System.ComponentModel;
using System.Xml.Serialization;
using O.BizControl.GridControls;
using O.Common.Public;
using O.Common.Skin;

namespace O.Menu.Manage.HistoryImport
{
    /// <summary>
    /// A plain data holder with no logic or validation, so any string, including null or
    /// non-numeric text, can be assigned to the amount properties. With XmlSerializer, the char
    /// properties CapitalAccountType and ProcessStatus are written as their numeric character code
    /// rather than as the character itself.
    /// </summary>
    public  class CapitalViewModel
    {
        #region  自动引用
        /// <summary>
        /// These three identifiers are serialized but never shown as grid columns, and they stay 0
        /// when not set.
        /// </summary>
        [XmlAttribute]
        [Browsable(false)]
        public int FundId { get; set; }

        [XmlAttribute]
        [Browsable(false)]
        public int AssetId { get; set; }

        [XmlAttribute]
        [Browsable(false)]
        public int TemplateId { get; set; }
        #endregion

        /// <summary>
        /// 业务日期
        /// </summary>
        [XmlAttribute]
        [Browsable(false)]
        public string BusinessDate { get; set; }
        /// <summary>
        /// 业务日期
        /// </summary>
        [XmlAttribute]
        [Browsable(true)]
        [DisplayName("业务日期")]
        [ColumnWidth(80)]
        public string TradeDate { get; set; }

        /// <summary>
        /// 账号类型
        /// </summary>
        [XmlAttribute]
        [Browsable(false)]
        public char CapitalAccountType { get; set; }

        /// <summary>
        /// 账号标识
        /// </summary>
        [XmlAttribute]
        [Browsable(false)]
        [ColumnWidth(80)]
        [DisplayName("账号标识")]
        public string CapitalAccountNo { get; set; }
        /// <summary>
        /// 处理状态
        /// </summary>
        [XmlAttribute]
        [Browsable(true)]
        [ColumnWidth(80)]
        [DisplayName("处理状态")]
        public char ProcessStatus { get; set; }
        /// <summary>
        /// 当前金额
        /// </summary>
        [XmlAttribute]
        [DisplayName("当前金额")]
        [CellNumberDisplayFormat(NumberDisplayFormat.EmptyZero, "{0:N2}")]
        [Browsable(true)]
        [ColumnWidth(100)]
        [ColumnColor(OSkinManager.ColorSetEnum.EditableValue)]
        [ColumnFont()]
        public string CurrentBalance { get; set; }

        /// <summary>
        /// Hidden companion of CurrentBalance. The same value-plus-Flag pairing repeats for
        /// TotalValue, NetValue, UnitNav, HgAsset and TotalUnitDividends.
        /// </summary>
        [XmlAttribute]
        [Browsable(false)]
        public bool CurrentBalanceFlag { get; set; }


        /// <summary>
        /// EmptyZero with {0:N2} is the grid's display rule for this column. N2 means two decimals
        /// with group separators, so a numeric 1234.5 would read 1,234.50.
        /// </summary>
        [XmlAttribute]
        [DisplayName("总资产")]
        [CellNumberDisplayFormat(NumberDisplayFormat.EmptyZero, "{0:N2}")]
        [Browsable(true)]
        [ColumnWidth(100)]
        [ColumnColor(OSkinManager.ColorSetEnum.EditableValue)]
        [ColumnFont()]
        public string TotalValue { get; set; }

        /// <summary>
        /// Hidden companion of TotalValue, serialized alongside it.
        /// </summary>
        [XmlAttribute]
        [Browsable(false)]
        public bool TotalValueFlag { get; set; }

        /// <summary>
        /// Uses the same two-decimal format and editable colouring as TotalValue.
        /// </summary>
        [XmlAttribute]
        [DisplayName("净资产")]
        [CellNumberDisplayFormat(NumberDisplayFormat.EmptyZero, "{0:N2}")]
        [Browsable(true)]
        [ColumnWidth(100)]
        [ColumnColor(OSkinManager.ColorSetEnum.EditableValue)]
        [ColumnFont()]
        public string NetValue { get; set; }

        /// <summary>
        /// Hidden companion of NetValue, serialized alongside it.
        /// </summary>
        [XmlAttribute]
        [Browsable(false)]
        public bool NetValueFlag { get; set; }
        /// <summary>
        /// 单位净值
        /// </summary>
        [XmlAttribute]
        [DisplayName("单位净值")]
        [CellNumberDisplayFormat(NumberDisplayFormat.EmptyZero, "{0:N3}")]
        [Browsable(true)]
        [ColumnWidth(100)]
        [ColumnColor(OSkinManager.ColorSetEnum.EditableValue)]
        [ColumnFont()]
        public string UnitNav { get; set; }
        /// <summary>
        /// 单位净值
        /// </summary>
        [XmlAttribute]
        [Browsable(false)]
        public bool UnitNavFlag { get; set; }
        /// <summary>
        /// 可用额度
        /// </summary>
        [XmlAttribute]
        [Browsable(false)]
        public string AvailableBalance { get; set; }

        /// <summary>
        /// 币种
        /// </summary>
        [XmlAttribute]
        [Browsable(false)]
        [DisplayName("币种")]
        public string CurrencyType { get; set; }
        /// <summary>
        /// 回购资产
        /// </summary>
        [XmlAttribute]
        [DisplayName("回购资产")]
        [CellNumberDisplayFormat(NumberDisplayFormat.EmptyZero, "{0:N3}")]
        [Browsable(true)]
        [ColumnWidth(200)]
        [ColumnColor(OSkinManager.ColorSetEnum.EditableValue)]
        [ColumnFont()]
        public string HgAsset { get; set; }

        /// <summary>
        /// HgAsset above uses three decimals (N3), like UnitNav, while the other amounts use two.
        /// </summary>
        [XmlAttribute]
        [Browsable(false)]
        public bool HgAssetFlag { get; set; }

        /// <summary>
        /// Its width of 135 fits the longer caption. Its format matches the other two-decimal
        /// amounts.
        /// </summary>
        [XmlAttribute]
        [DisplayName("累计单位分红金额")]
        [CellNumberDisplayFormat(NumberDisplayFormat.EmptyZero, "{0:N2}")]
        [Browsable(true)]
        [ColumnWidth(135)]
        [ColumnColor(OSkinManager.ColorSetEnum.EditableValue)]
        [ColumnFont()]
        public string TotalUnitDividends { get; set; }

        [XmlAttribute]
        [Browsable(false)]
        public bool TotalUnitDividendsFlag { get; set; }

        /// <summary>
        /// Shown under the 备注 caption in the widest column (300). It is coloured with
        /// NoEditableValue, unlike the amount columns, which use EditableValue.
        /// </summary>
        [XmlAttribute]
        [DisplayName("备注")]
        [Browsable(true)]
        [ColumnWidth(300)]
        [ColumnColor(OSkinManager.ColorSetEnum.NoEditableValue)]
        public string ErrorInfo { get; set; }

        /// <summary>
        /// Serialized with the row but not displayed in the grid.
        /// </summary>
        [XmlAttribute]
        [Browsable(false)]
        public string FilePath { get; set; }

    }
}
