// Stand-in for O.Common.Public.Consts (the host's shared business-layer constants, not available here):
// the folder names and file-name suffixes of the history-data import.
namespace O.Common.Public.Consts
{
    /// <summary>
    /// 业务层常量
    /// </summary>
    public static class BusinessLayerConsts
    {
        /// <summary>
        /// HistoryData 下存放待导入源数据的文件夹
        /// </summary>
        public const string CNSHisOrgDirName = "原始数据";

        /// <summary>
        /// 现货子文件夹（名称含 ApplicationConst.GetManageEnumName(AssetType.FJGL)，其文件的账户类型为 '1'）
        /// </summary>
        public const string CNSHisDealSpotDirName = "现货";

        /// <summary>
        /// 期货子文件夹
        /// </summary>
        public const string CNSHisDealFutureDirName = "期货";

        /// <summary>
        /// 文件名后缀：全部成功
        /// </summary>
        public const string CNSHisSuc = "_成功";

        /// <summary>
        /// 文件名后缀：部分成功
        /// </summary>
        public const string CNSHisPartSuc = "_部分成功";

        /// <summary>
        /// 文件名后缀：失败
        /// </summary>
        public const string CNSHisFail = "_失败";

        /// <summary>
        /// 备份文件夹，位于现货/期货文件夹旁（产品级则在产品文件夹内）
        /// </summary>
        public const string CNSHisBackUpDirName = "历史数据导入BackUp";
    }
}
