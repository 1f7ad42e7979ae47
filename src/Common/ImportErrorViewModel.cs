/*
 * Describes one row of the import error confirmation grid: the fund and asset a failed file or
 * folder belongs to, what went wrong, and the file's name and path. Grid columns come from the
 * Browsable, DisplayName and ColumnWidth attributes. The raw ErrorType is hidden, and the grid
 * shows it through the derived ErrorTypeText instead.
 */
using O.BizControl.GridControls;
using System.ComponentModel;

namespace O.Menu.Manage.Common
{
    /// <summary>
    /// 导入时一个出错的文件或目录（错误确认窗口的一行）
    /// </summary>
    public class ImportErrorViewModel
    {
        [Browsable(true)]
        [DisplayName("基金名称")]
        [ColumnWidth(120)]
        public string FundName { get; set; }

        [Browsable(true)]
        [DisplayName("资产单元")]
        [ColumnWidth(120)]
        public string AssetName { get; set; }

        /// <summary>
        /// Hidden from the grid. Set it to choose which text ErrorTypeText shows.
        /// </summary>
        [Browsable(false)]
        public ErrorType ErrorType { get; set; }

        /// <summary>
        /// 错误类型的文字
        /// </summary>
        [Browsable(true)]
        [DisplayName("错误类型")]
        [ColumnWidth(80)]
        public string ErrorTypeText
        {
            // Any value other than EmptyDataError, FileError included, reads as a file error.
            get { return ErrorType == ErrorType.EmptyDataError ? "无有效数据" : "文件错误"; }
        }

        [Browsable(true)]
        [DisplayName("错误信息")]
        [ColumnWidth(250)]
        public string ErrorInfo { get; set; }

        [Browsable(true)]
        [DisplayName("文件名")]
        [ColumnWidth(150)]
        public string FileName { get; set; }

        [Browsable(true)]
        [DisplayName("文件路径")]
        [ColumnWidth(300)]
        public string FilePath { get; set; }
    }

    /// <summary>
    /// 导入错误类型
    /// </summary>
    public enum ErrorType
    {
        /// <summary>
        /// 目录或文件不存在、为空或读不出
        /// </summary>
        FileError,

        /// <summary>
        /// 文件的行全部未通过校验
        /// </summary>
        EmptyDataError
    }
}
