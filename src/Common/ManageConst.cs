using System;
using System.Threading;

namespace O.Menu.Manage.Common
{
    /// <summary>
    /// 管理端公共常量
    /// </summary>
    public static class ManageConst
    {
        /// <summary>
        /// 开放式基金模板的成交编号标记：模板中成交编号的列名写成它（文件中无此列）时，导入时逐条生成成交编号
        /// </summary>
        public const string OpenFund = "D";

        /// <summary>
        /// 资金余额字段名（模板 WordName）
        /// </summary>
        public const string CurrentBalance = "CurrentBalance";

        /// <summary>
        /// 人民币币种代码
        /// </summary>
        public const string RMB = "CNY";

        // 以启动时刻的毫秒数为起点，重启后生成的编号不与上次重复
        private static long _primaryKey = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;

        /// <summary>
        /// 生成一个新的唯一编号（线程安全）
        /// </summary>
        public static long GetCurrentPrimaryKey()
        {
            return Interlocked.Increment(ref _primaryKey);
        }
    }
}
