/*
 * Wraps one fund-import result row (jy_ofund_out) for display in a grid. The constructor copies
 * the entity's values into this object once, so later changes to the entity do not show here. The
 * Browsable, DisplayName and ColumnWidth attributes on each property set how it appears as a grid
 * column. CompanyId, OperatorNo and BusinessDate are never filled by the constructor and stay 0
 * unless a caller sets them.
 */
using O.BizControl.GridControls;
using O.Common.LogicServiceOP;

namespace O.Menu.Manage.HistoryImport
{
    /// <summary>
    /// 资金引入输出实体数据
    /// </summary>
    public class CapitalImportOut
    {
        /// <summary>
        /// Backing field for ErrorNo, which is hidden from the grid by Browsable(false) but is
        /// still kept on the object.
        /// </summary>
        private int _errorno;
        private string _errorinfo;
        /// <summary>
        /// Backing field for BatchId, copied from the entity at construction.
        /// </summary>
        private int _batchId;

        /// <summary>
        /// 资金引入输出实体数据构造方法
        /// </summary>
        /// <param name="entity"></param>
        public CapitalImportOut(jy_ofund_out entity)
        {
            _errorinfo = "";
            // Each value is copied from the entity here, so this object is a snapshot and does not
            // keep a reference to the entity.
            this.CapitalAccountNo = entity.CapitalAccountNo;
            this.ErrorInfo = entity.ErrorInfo;
            this.BatchId = entity.BatchId;
            // ImportFlag is filled from the entity's ProcessStatus, so the column labelled 导入标志
            // shows the processing status character.
            this.ImportFlag = entity.ProcessStatus;
            this.TradeDate = entity.TradeDate;
            this.ErrorNo = entity.ErrorNo;


        }

        #region "属性"

        /// <summary>
        /// 公司序号
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [ColumnWidthAttribute(80)]
        [System.ComponentModel.DisplayName("公司序号")]
        public int CompanyId { get; set; }
        /// <summary>
        /// 操作员序号
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [ColumnWidthAttribute(80)]
        [System.ComponentModel.DisplayName("操作员序号")]
        public int OperatorNo { get; set; }
        /// <summary>
        /// 业务日期
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [ColumnWidthAttribute(80)]
        [System.ComponentModel.DisplayName("业务日期")]
        public int BusinessDate { get; set; }
        /// <summary>
        /// 资金账号
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [ColumnWidthAttribute(80)]
        [System.ComponentModel.DisplayName("资金账号")]
        public string CapitalAccountNo { get; set; }

        /// <summary>
        /// 导入标志
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [ColumnWidthAttribute(80)]
        [System.ComponentModel.DisplayName("导入标志")]
        public char ImportFlag { get; set; }

        /// <summary>
        /// 错误代码
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        [ColumnWidthAttribute(80)]
        [System.ComponentModel.DisplayName("错误代码")]
        public int ErrorNo
        {
            get { return this._errorno; }
            set
            {
                if (value == 0)
                    value = 0 - 0;

                this._errorno = value;
            }
        }

        /// <summary>
        /// 错误信息
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [ColumnWidthAttribute(80)]
        [System.ComponentModel.DisplayName("错误信息")]
        public string ErrorInfo
        {
            get { return this._errorinfo; }
            set { this._errorinfo = value; }
        }

        /// <summary>
        /// BatchId and TradeDate carry no display attributes, so a grid uses the plain property
        /// name as the header and applies no set column width.
        /// </summary>
        public int BatchId
        {
            get { return this._batchId; }
            set { this._batchId = value; }
        }

        public int TradeDate { get; set; }

        #endregion
    }
}
