/*
 * Extension-method wrappers that let import code call the shared string and cell helpers fluently.
 * Each one forwards its arguments unchanged to ImportHelperBase, ImportBizCommon or
 * DataImportConvertHelperEx.
 */
using NPOI.SS.UserModel;

namespace O.Menu.Manage.Common
{
    /// <summary>
    /// 导入用扩展方法
    /// </summary>
    public static class ImportExtensions
    {
        /// <summary>
        /// 去掉特殊字符
        /// </summary>
        public static string RemoveSpecialChar(this string value)
        {
            // A null string gives an empty string, as ImportHelperBase.RemoveSpecialChar shows.
            return ImportHelperBase.RemoveSpecialChar(value);
        }

        /// <summary>
        /// 是否人民币
        /// </summary>
        public static bool IsRMB(this string currency)
        {
            return ImportBizCommon.IsRMB(currency);
        }

        /// <summary>
        /// 单元格文本（单元格为 null 时为空串）
        /// </summary>
        public static string ReadString(this ICell cell, IWorkbook workbook)
        {
            return DataImportConvertHelperEx.ReadString(cell, workbook, null);
        }
    }
}
