// Stand-in for O.Common.Public.NumberHelper, NumberDisplayFormat and RoundMode (host library, not available here):
// formats the int dates (yyyyMMdd) and times (HHmmss) the server returns as display text.
namespace O.Common.Public
{
    /// <summary>
    /// 数值显示格式
    /// </summary>
    public enum NumberDisplayFormat
    {
        EmptyZero,
        Money,
        DateDefault,
        TimeDefault,
        ShortDate,
        Time
    }

    /// <summary>
    /// 舍入方式
    /// </summary>
    public enum RoundMode
    {
        Normal
    }

    public static class NumberHelper
    {
        /// <summary>
        /// 数值转显示文本：日期 20261214 → "2026-12-14"，时间 93105 → "09:31:05"；0 显示为 emptyText
        /// </summary>
        public static string DisplayFormat(int value, NumberDisplayFormat format, string emptyText = "")
        {
            if (value == 0)
            {
                return emptyText;
            }
            switch (format)
            {
                case NumberDisplayFormat.DateDefault:
                case NumberDisplayFormat.ShortDate:
                    return string.Format("{0:0000}-{1:00}-{2:00}", value / 10000, value / 100 % 100, value % 100);
                case NumberDisplayFormat.TimeDefault:
                case NumberDisplayFormat.Time:
                    return string.Format("{0:00}:{1:00}:{2:00}", value / 10000, value / 100 % 100, value % 100);
                default:
                    return value.ToString();
            }
        }
    }
}
