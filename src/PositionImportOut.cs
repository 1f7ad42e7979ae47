/*
 * Turns one per-row result of a position import into a grid row that shows the import status and
 * error text for that row. The constructor copies fields from the import output entity, and
 * attributes on the properties set the grid columns. Some properties carry no display attributes
 * and only hold data from the entity.
 */
using O.Common.LogicServiceOP;
using O.Common.GlobalContext;
using O.BizControl.GridControls;
using System.ComponentModel;

namespace O.Menu.Manage.HistoryImport
{
    public class PositionImportOut
    {
        /// <summary>
        /// Backing fields for ErrorNo and BatchId, whose setters only store the value.
        /// </summary>
        private int _errorno;
        private int _batchId;

        /// <summary>
        /// TradeDate, PositionType and CurrentAmount have no display attributes, unlike the columns
        /// below.
        /// </summary>
        public int TradeDate { get; set; }
        public string PositionType { get; set; }
        public double CurrentAmount { get; set; }

        [DisplayName("公司序号")]
        [Browsable(true)]
        [ColumnWidth(80)]
        public int CompanyId { get; set; }
        [Browsable(true)]
        [ColumnWidth(120)]
        [DisplayName("操作员序号")]
        public int OperatorNo { get; set; }
        [Browsable(true)]
        [DisplayName("业务日期")]
        [ColumnWidth(80)]
        public int BusinessDate { get; set; }

        [DisplayName("导入标志")]
        [ColumnWidth(80)]
        [Browsable(true)]
        public char ImportFlag { get; set; }
        [Browsable(true)]
        [ColumnWidth(80)]
        [DisplayName("股东代码")]
        public string StockholderId { get; set; }
        [Browsable(true)]
        [ColumnWidth(80)]
        [DisplayName("证券代码")]
        public string ReportCode { get; set; }
        /// <summary>
        /// Browsable(false) keeps the numeric error code hidden while ErrorInfo is shown.
        /// </summary>
        [ColumnWidth(80)]
        [Browsable(false)]
        [DisplayName("错误代码")]
        public int ErrorNo
        {
            get { return _errorno; }
            set
            {
                _errorno = value;
            }
        }


        [Browsable(true)]
        [DisplayName("错误信息")]
        [ColumnWidth(300)]
        public string ErrorInfo { get; set; }

        /// <summary>
        /// BatchId has no display attributes and is filled from the entity's batch id.
        /// </summary>
        public int BatchId
        {
            get { return _batchId; }
            set
            {

                _batchId = value;
            }
        }

        /// <summary>
        /// CompanyId, OperatorNo and BusinessDate are not set here, so they stay 0 unless assigned
        /// afterwards.
        /// </summary>
        public PositionImportOut(jy_ounitstock_out entity)
        {
            this.ReportCode = entity.ReportCode;
            // The entity's ProcessStatus becomes the row's import flag.
            this.ImportFlag = entity.ProcessStatus;
            this.StockholderId = entity.StockholderId;
            this.ErrorInfo = entity.ErrorInfo;
            this.TradeDate = entity.TradeDate;
            // PositionType takes the entity's PositionTypeNameImp value.
            this.PositionType = entity.PositionTypeNameImp;
            this.CurrentAmount = entity.CurrentAmount;
            this.ErrorNo = entity.ErrorNo;
            this.ErrorInfo = entity.ErrorInfo;
            this.BatchId = entity.BatchId;
        }
    }
}
