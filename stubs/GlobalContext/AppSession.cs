// Stand-in for the host's O.Common.GlobalContext session (IAppSession and its business date, not
// available here): the logged-in company and operator, and the current time.
using System;

namespace O.Common.GlobalContext
{
    /// <summary>
    /// 当前会话
    /// </summary>
    public interface IAppSession
    {
        int CompanyId { get; }
        int OperatorNo { get; }
        BizDate BizDate { get; }
    }

    /// <summary>
    /// 业务日期和时间
    /// </summary>
    public class BizDate
    {
        /// <summary>
        /// 当前时间，HHmmss 形式的整数，如 09:30:00 为 93000
        /// </summary>
        public int SysTime
        {
            get
            {
                DateTime now = DateTime.Now;
                return now.Hour * 10000 + now.Minute * 100 + now.Second;
            }
        }
    }

    /// <summary>
    /// 宿主给出的会话：公司和操作员编号在启动时给定
    /// </summary>
    public class AppSession : IAppSession
    {
        private readonly BizDate _bizDate = new BizDate();

        public AppSession(int companyId, int operatorNo)
        {
            CompanyId = companyId;
            OperatorNo = operatorNo;
        }

        public int CompanyId { get; private set; }
        public int OperatorNo { get; private set; }
        public BizDate BizDate { get { return _bizDate; } }
    }
}
