/*
 * Wraps one deal-import result row (jy_odeal_out) for display in a grid. The constructor keeps a
 * reference to the entity, and every property is a get-only pass-through that reads the matching
 * entity field on each access. Values therefore follow any later change to the entity, and nothing
 * is cached or converted. Every property is marked Browsable(true) with an 80-wide column and a
 * Chinese header, so all fields, including the error code, appear as grid columns.
 */
using O.BizControl.GridControls;
using O.Common.LogicServiceOP;

namespace O.Menu.Manage.HistoryImport
{
    /// <summary>
    /// 成交引入输出数据
    /// </summary>
    public class DealImportOut
    {
        /// <summary>
        /// The only state the class holds, and every property reads from it.
        /// </summary>
        private jy_odeal_out _entity;

        /// <summary>
        /// The entity is stored without a null check, so a null argument is accepted here and fails
        /// with a NullReferenceException on the first property read.
        /// </summary>
        public DealImportOut(jy_odeal_out entity)
        {
            _entity = entity;
        }

        #region "属性"
        /// <summary>
        /// 成交编号
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DisplayName("成交编号")]
        [ColumnWidthAttribute(80)]
        public string DealNo
        {
            // Each property has only a getter, so columns bound to this type are read-only and
            // edits in the grid cannot change the entity.
            get
            {
                return _entity.DealNo;

            }
        }
        /// <summary>
        /// 股东代码
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DisplayName("股东代码")]
        [ColumnWidthAttribute(80)]
        public string StockholderId
        {
            get
            {
                return _entity.StockholderId;

            }
        }
        /// <summary>
        /// 证券代码
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DisplayName("证券代码")]
        [ColumnWidthAttribute(80)]
        public string ReportCode
        {
            get
            {
                return _entity.ReportCode;

            }
        }
        /// <summary>
        /// 买卖方向
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DisplayName("买卖方向")]
        [ColumnWidthAttribute(80)]
        public string DirectionName
        {
            // The column 买卖方向 is sourced from the entity's BsDirectionName, so the property name
            // and the source field differ.
            get
            {
                return _entity.BsDirectionName;

            }
        }
        /// <summary>
        /// 资金账号
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DisplayName("资金账号")]
        [ColumnWidthAttribute(80)]
        public string CapitalAccountNo
        {
            get
            {
                return _entity.CapitalAccountNo;

            }
        }
        /// <summary>
        /// 成交数量
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DisplayName("成交数量")]
        [ColumnWidthAttribute(80)]
        public double DealAmount
        {
            get
            {
                // The quantity is returned as the entity's raw double, with no rounding or
                // formatting applied here.
                return _entity.DealAmount;

            }
        }
        /// <summary>
        /// 成交价格
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DisplayName("成交价格")]
        [ColumnWidthAttribute(80)]
        public double DealPrice
        {
            get
            {
                return _entity.DealPrice;

            }
        }
        /// <summary>
        /// 成交日期
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DisplayName("成交日期")]
        [ColumnWidthAttribute(80)]
        public int DealDate
        {
            get
            {
                // DealDate and DealTime are returned as the raw ints stored on the entity, with no
                // conversion to DateTime, so any formatting is left to the grid or caller.
                return _entity.DealDate;

            }
        }
        /// <summary>
        /// 成交时间
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DisplayName("成交时间")]
        [ColumnWidthAttribute(80)]
        public int DealTime
        {
            get
            {
                return _entity.DealTime;

            }
        }
        /// <summary>
        /// 委托方向名称
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DisplayName("委托方向名称")]
        [ColumnWidthAttribute(80)]
        public string EntrustDirectionName
        {
            get
            {
                return _entity.EntrustDirectionName;

            }
        }
        /// <summary>
        /// 开平标识名称
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DisplayName("开平标识名称")]
        [ColumnWidthAttribute(80)]
        public string EntrustOcName
        {
            get
            {
                return _entity.EntrustOcName;

            }
        }
        /// <summary>
        /// 投资类型
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DisplayName("投资类型")]
        [ColumnWidthAttribute(80)]
        public string InvestTypename
        {
            get
            {
                return _entity.InvestTypename;

            }
        }
        /// <summary>
        /// 流水批号
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DisplayName("流水批号")]
        [ColumnWidthAttribute(80)]
        public int BatchId
        {
            get
            {
                // This BatchId carries full display attributes, while CapitalImportOut's BatchId
                // has none.
                return _entity.BatchId;

            }
        }
        /// <summary>
        /// 处理状态
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DisplayName("处理状态")]
        [ColumnWidthAttribute(80)]
        public char ProcessStatus
        {
            get
            {
                // The same source field that CapitalImportOut exposes under the name ImportFlag is
                // shown here under its own name.
                return _entity.ProcessStatus;

            }
        }
        /// <summary>
        /// 错误代码
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DisplayName("错误代码")]
        [ColumnWidthAttribute(80)]
        public int ErrorNo
        {
            // ErrorNo is Browsable(true) here and appears as a column, whereas CapitalImportOut
            // hides its ErrorNo with Browsable(false).
            get
            {
                return _entity.ErrorNo;

            }
        }
        /// <summary>
        /// 错误信息
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DisplayName("错误信息")]
        [ColumnWidthAttribute(80)]
        public string ErrorInfo
        {
            get
            {
                // The error text is returned exactly as the entity holds it, so a null there
                // reaches the grid as null rather than an empty string.
                return _entity.ErrorInfo;

            }
        }
        #endregion
    }
}
