/*
 * Adapts one history-import log query result into a display row for a grid, whose column headers,
 * widths and visibility come from the attributes on each property. The constructor copies the
 * counts and identifiers unchanged and turns the system date and time into display strings.
 */
using O.Common.Public;
using O.BizControl.GridControls;
using System.ComponentModel;
using O.Common.LogicServiceOP;

namespace O.Menu.Manage.HistoryImport
{
    public class HistoryLogViewModel
    {
        #region Constructor

        /// <summary>
        /// Copies every field from the query output; no other member writes these properties.
        /// </summary>
        public HistoryLogViewModel(LSOUTPUT_历史数据导入_导入日志查询 entity)
        {
            this.SerialNo = entity.SerialNo;
            this.CompanyId = entity.CompanyId;
            this.OperatorNo = entity.OperatorNo;
            this.RowCount = entity.RowCount;
            this.SuccessCount = entity.SuccessCount;
            // SysDate and SysTime hold the strings returned by NumberHelper.DisplayFormat with the
            // short-date and time formats, so these two are strings while the counts stay int.
            this.SysDate = NumberHelper.DisplayFormat(entity.SysDate, NumberDisplayFormat.ShortDate, "");
            this.SysTime = NumberHelper.DisplayFormat(entity.SysTime, NumberDisplayFormat.Time, "");
            this.ImportFile = entity.ImportFile;
            this.Remark = entity.Remark;
        }

        #endregion

        /// <summary>
        /// ColumnWidth, DisplayName and Browsable on each property set the grid column's width,
        /// header and whether it is shown.
        /// </summary>
        [ColumnWidth(80)]
        [DisplayName("流水号")]
        [Browsable(true)]
        public int SerialNo { get; set; }

        [DisplayName("公司序号")]
        [ColumnWidth(80)]
        [Browsable(true)]
        public int CompanyId { get; set; }

        [ColumnWidth(80)]
        [DisplayName("操作员序号")]
        [Browsable(true)]
        public int OperatorNo { get; set; }

        [DisplayName("记录数")]
        [ColumnWidth(80)]
        [Browsable(true)]
        public int RowCount { get; set; }

        /// <summary>
        /// RowCount and SuccessCount sit next to each other so both totals can be read together.
        /// </summary>
        [DisplayName("成功导入条数")]
        [ColumnWidth(100)]
        [Browsable(true)]
        public int SuccessCount { get; set; }

        [DisplayName("系统日期")]
        [ColumnWidth(100)]
        [Browsable(true)]
        public string SysDate { get; set; }

        [DisplayName("系统时间")]
        [ColumnWidth(80)]
        [Browsable(true)]
        public string SysTime { get; set; }

        [DisplayName("对应导入路径")]
        [ColumnWidth(400)]
        [Browsable(true)]
        public string ImportFile { get; set; }

        [DisplayName("备注")]
        [ColumnWidth(400)]
        [Browsable(true)]
        public string Remark { get; set; }
    }
}
