using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using NPOI.SS.UserModel;

namespace O.Menu.Manage.Common
{
    /// <summary>
    /// 导入文件的读取与转换
    /// </summary>
    public static class DataImportConvertHelperEx
    {
        // 可导入的文件后缀
        private static readonly string[] ImportExtensions = { ".csv", ".txt", ".xls", ".xlsx" };
        private static readonly string[] ExcelExtensions = { ".xls", ".xlsx" };
        private static readonly string[] SummaryWords = { "合计", "总计", "汇总" };
        private static readonly string[] DateFormats = { "yyyyMMdd", "yyyy-M-d", "yyyy/M/d", "yyyy.M.d", "yyyy-M-d H:m:s", "yyyy/M/d H:m:s" };

        /// <summary>
        /// 日期文本转 yyyyMMdd 整数："20240302"、"2024-03-02"、"2024/3/2" → 20240302；无法识别时为 0
        /// </summary>
        public static int DateToInt32(string date)
        {
            DateTime value;
            return TryParseDate(date, null, out value) ? value.Year * 10000 + value.Month * 100 + value.Day : 0;
        }

        /// <summary>
        /// 文本是否含合计/总计/汇总
        /// </summary>
        public static bool ContainSummary(string text)
        {
            return !string.IsNullOrEmpty(text) && SummaryWords.Any(text.Contains);
        }

        /// <summary>
        /// 是否汇总行：关键列单元格含合计/总计/汇总
        /// </summary>
        public static bool IsSumRow(IRow row, int keyColumn)
        {
            return ContainSummary(row.GetCell(keyColumn).ReadString(row.Sheet.Workbook));
        }

        /// <summary>
        /// 是否可导入的数据文件（存在且后缀为 csv/txt/xls/xlsx）
        /// </summary>
        public static bool IsValidDataFile(string path)
        {
            return File.Exists(path) && ImportExtensions.Contains(Path.GetExtension(path).ToLower());
        }

        /// <summary>
        /// 是否 NPOI 能打开的 Excel 文件（xls/xlsx）
        /// </summary>
        public static bool FileIsNPOIExcel(string path)
        {
            if (!ExcelExtensions.Contains(Path.GetExtension(path).ToLower()))
            {
                return false;
            }
            try
            {
                using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    return WorkbookFactory.Create(stream) != null;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// 查询文件夹下符合后缀名（csv/txt/xls/xlsx）的文件路径，文件夹不存在时为空
        /// </summary>
        public static List<string> GetCanImportFilesFormDirectory(string dir)
        {
            if (!Directory.Exists(dir))
            {
                return new List<string>();
            }
            return Directory.GetFiles(dir).Where(IsValidDataFile).OrderBy(x => x, StringComparer.Ordinal).ToList();
        }

        /// <summary>
        /// 由 NPOI 不能读的格式转换而来的文件所留下的源文件。本模块不转换文件，所以没有这样的源文件
        /// </summary>
        public static List<string> GetNotNPOIFileName(string filePath)
        {
            return new List<string>();
        }

        /// <summary>
        /// 单元格文本：数字不用科学计数法，日期单元格按 dateFormat（为空时 yyyyMMdd），公式取计算结果
        /// </summary>
        public static string ReadString(ICell cell, IWorkbook workbook, string dateFormat)
        {
            if (cell == null)
            {
                return string.Empty;
            }
            CellType type = cell.CellType;
            if (type == CellType.Formula)
            {
                CellValue value = workbook.GetCreationHelper().CreateFormulaEvaluator().Evaluate(cell);
                switch (value.CellType)
                {
                    case CellType.Numeric:
                        return IsDateCell(cell) ? FormatDate(DateUtil.GetJavaDate(value.NumberValue), dateFormat) : FormatNumber(value.NumberValue);
                    case CellType.String:
                        return value.StringValue;
                    case CellType.Boolean:
                        return value.BooleanValue.ToString().ToUpper();
                    default:
                        return string.Empty;
                }
            }
            switch (type)
            {
                case CellType.Numeric:
                    return IsDateCell(cell) ? FormatDate(cell.DateCellValue.Value, dateFormat) : FormatNumber(cell.NumericCellValue);
                case CellType.String:
                    return cell.StringCellValue;
                case CellType.Boolean:
                    return cell.BooleanCellValue.ToString().ToUpper();
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// 读日期为 yyyyMMdd 文本；文本单元格按模板的日期格式 dateFormat 解析，无法识别的文本原样返回
        /// </summary>
        public static string ReadDate(ICell cell, string dateFormat)
        {
            if (cell == null)
            {
                return string.Empty;
            }
            string text = ReadString(cell, cell.Sheet.Workbook, "yyyyMMdd").Trim();
            DateTime value;
            return TryParseDate(text, dateFormat, out value) ? value.ToString("yyyyMMdd") : text;
        }

        /// <summary>
        /// 读时间为 HH:mm:ss 文本（不受日期格式影响）：时间单元格、HHmmss 数字或时间文本；无法识别的文本原样返回
        /// </summary>
        public static string ReadTime(ICell cell)
        {
            if (cell == null)
            {
                return string.Empty;
            }
            if (cell.CellType == CellType.Numeric && IsDateCell(cell))
            {
                return cell.DateCellValue.Value.ToString("HH:mm:ss");
            }
            if (cell.CellType == CellType.Numeric && cell.NumericCellValue < 1)
            {
                return DateUtil.GetJavaDate(cell.NumericCellValue).ToString("HH:mm:ss");
            }
            string text = ReadString(cell, cell.Sheet.Workbook, null).Trim();
            int number;
            DateTime time;
            if (text.Length <= 6 && int.TryParse(text, NumberStyles.None, CultureInfo.InvariantCulture, out number))
            {
                return string.Format("{0:00}:{1:00}:{2:00}", number / 10000, number / 100 % 100, number % 100);
            }
            if (DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out time))
            {
                return time.ToString("HH:mm:ss");
            }
            return text;
        }

        /// <summary>
        /// 模板中余额字段（balanceKey）的列名是否为 "A+B-C" 这样的加减式
        /// </summary>
        public static bool IsSumAndSubtraction(List<ColumnTemplateParam> paramList, string balanceKey)
        {
            ColumnTemplateParam balance = paramList.Find(x => x.WordName == balanceKey);
            return balance != null && !string.IsNullOrEmpty(balance.OutWordName) && balance.OutWordName.Trim().IndexOfAny(new[] { '+', '-' }) > 0;
        }

        /// <summary>
        /// 把余额字段的加减式拆开：式中每个列名成为一项（WordName 与 OutWordName 都是该列名），代替原余额项
        /// </summary>
        public static List<ColumnTemplateParam> DivideField(List<ColumnTemplateParam> paramList, string balanceKey)
        {
            List<ColumnTemplateParam> result = new List<ColumnTemplateParam>();
            foreach (ColumnTemplateParam param in paramList)
            {
                if (param.WordName != balanceKey)
                {
                    result.Add(param);
                    continue;
                }
                foreach (KeyValuePair<string, int> operand in SplitFormula(param.OutWordName))
                {
                    result.Add(new ColumnTemplateParam
                    {
                        WordName = operand.Key,
                        OutWordName = operand.Key,
                        FileRow = param.FileRow,
                        ColumnIndex = param.ColumnIndex,
                        FileDateformat = param.FileDateformat,
                        ParamType = ParamType.Column
                    });
                }
            }
            return result;
        }

        /// <summary>
        /// 按余额字段的加减式计算该行余额；式中的列在 map 中以列名为键（见 DivideField），空单元格按 0 计
        /// </summary>
        public static string CapitalAviPri(IWorkbook workbook, List<ColumnTemplateParam> paramList, IRow row, Dictionary<string, int> map, string balanceKey)
        {
            ColumnTemplateParam balance = paramList.Find(x => x.WordName == balanceKey);
            decimal sum = 0;
            foreach (KeyValuePair<string, int> operand in SplitFormula(balance.OutWordName))
            {
                if (!map.ContainsKey(operand.Key))
                {
                    throw new Exception(string.Format("文件中没有余额公式 {0} 的列：{1}", balance.OutWordName, operand.Key));
                }
                string text = ReadString(row.GetCell(map[operand.Key]), workbook, null).Trim();
                if (text.Length > 0)
                {
                    sum += operand.Value * decimal.Parse(text, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture);
                }
            }
            return sum.ToString(CultureInfo.InvariantCulture);
        }

        // "A+B-C" → (A, 1), (B, 1), (C, -1)
        private static List<KeyValuePair<string, int>> SplitFormula(string formula)
        {
            List<KeyValuePair<string, int>> operands = new List<KeyValuePair<string, int>>();
            int sign = 1;
            int start = 0;
            for (int i = 0; i <= formula.Length; i++)
            {
                if (i == formula.Length || formula[i] == '+' || formula[i] == '-')
                {
                    string name = formula.Substring(start, i - start).Trim();
                    if (name.Length > 0)
                    {
                        operands.Add(new KeyValuePair<string, int>(name, sign));
                    }
                    sign = i < formula.Length && formula[i] == '-' ? -1 : 1;
                    start = i + 1;
                }
            }
            return operands;
        }

        private static bool TryParseDate(string text, string dateFormat, out DateTime value)
        {
            text = (text ?? string.Empty).Trim();
            return (!string.IsNullOrEmpty(dateFormat) && DateTime.TryParseExact(text, dateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out value))
                || DateTime.TryParseExact(text, DateFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out value);
        }

        private static bool IsDateCell(ICell cell)
        {
            ICellStyle style = cell.CellStyle;
            return style != null && DateUtil.IsADateFormat(style.DataFormat, style.GetDataFormatString());
        }

        private static string FormatDate(DateTime value, string dateFormat)
        {
            return value.ToString(string.IsNullOrEmpty(dateFormat) ? "yyyyMMdd" : dateFormat, CultureInfo.InvariantCulture);
        }

        // 数字转普通写法，不用科学计数法（1.23457E+11 → 123457000000）
        private static string FormatNumber(double value)
        {
            return value.ToString("0.###############", CultureInfo.InvariantCulture);
        }
    }
}
