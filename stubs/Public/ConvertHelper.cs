// Stand-in for O.Common.Public.ConvertHelper (host library, not available here): tolerant text-to-number,
// time and string conversions used when file text is turned into server fields.
using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace O.Common.Public
{
    public static class ConvertHelper
    {
        private const NumberStyles NumberStyle = NumberStyles.Float | NumberStyles.AllowThousands;

        // 数字文本：可带千分位、小数和指数，如 "1,234.50"、"1.5E+3"
        private static readonly Regex NumberPattern = new Regex(@"^[+-]?(\d{1,3}(,\d{3})+|\d+)(\.\d*)?([eE][+-]?\d+)?$");

        /// <summary>
        /// 文本转 double，空或无法识别时为 0
        /// </summary>
        public static double ToDouble(string value)
        {
            double result;
            return double.TryParse((value ?? string.Empty).Trim(), NumberStyle, CultureInfo.InvariantCulture, out result) ? result : 0;
        }

        /// <summary>
        /// 文本转 int（小数截去），空或无法识别时为 0
        /// </summary>
        public static int ConvertToInt32(string value)
        {
            double result;
            if (!double.TryParse((value ?? string.Empty).Trim(), NumberStyle, CultureInfo.InvariantCulture, out result)
                || result > int.MaxValue || result < int.MinValue)
            {
                return 0;
            }
            return (int)result;
        }

        /// <summary>
        /// 时间文本转 HHmmss 整数："09:31:05" → 93105；已是数字 "93105" 时原样取值；无法识别时为 0
        /// </summary>
        public static int ConvertToInt32FromTime(string value)
        {
            string text = (value ?? string.Empty).Trim();
            int number;
            if (int.TryParse(text, NumberStyles.None, CultureInfo.InvariantCulture, out number))
            {
                return number;
            }
            DateTime time;
            if (DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.None, out time)
                || DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out time))
            {
                return time.Hour * 10000 + time.Minute * 100 + time.Second;
            }
            return 0;
        }

        /// <summary>
        /// 转字符串，null 为空串
        /// </summary>
        public static string ConvertToString(object value)
        {
            return value == null ? string.Empty : value.ToString();
        }

        /// <summary>
        /// 数字文本转普通小数写法："1.5E+3" → "1500"，"1,234.50" → "1234.50"；其它文本原样返回
        /// </summary>
        public static string ConverTODecimal(string value)
        {
            string text = (value ?? string.Empty).Trim();
            decimal number;
            if (!NumberPattern.IsMatch(text) || (text.IndexOfAny(new[] { ',', 'e', 'E' }) < 0)
                || !decimal.TryParse(text, NumberStyle, CultureInfo.InvariantCulture, out number))
            {
                return value;
            }
            return number.ToString(CultureInfo.InvariantCulture);
        }
    }
}
