namespace O.Menu.Manage.Common
{
    /// <summary>
    /// 导入参数（保存为 xml）
    /// </summary>
    public class ParamModel
    {
        /// <summary>
        /// 是否在设定时间自动导入
        /// </summary>
        public bool NeedAutoImport { get; set; }

        /// <summary>
        /// 自动导入时间，HHmmss 形式的整数，如 09:30:00 为 93000（与 IAppSession.BizDate.SysTime 相同）
        /// </summary>
        public int ImportTime { get; set; }
    }
}
