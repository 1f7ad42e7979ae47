using O.Common.Public.Consts;

namespace O.Menu.Manage.Common
{
    /// <summary>
    /// 资产类别
    /// </summary>
    public enum AssetType
    {
        /// <summary>
        /// 现货
        /// </summary>
        FJGL
    }

    /// <summary>
    /// 应用常量
    /// </summary>
    public static class ApplicationConst
    {
        /// <summary>
        /// 读取文件日志的标签
        /// </summary>
        public const string LOGTAG = "HistoryImport";

        /// <summary>
        /// 资产类别的管理名称，也是该类文件所在文件夹的名称（FJGL：现货）
        /// </summary>
        public static string GetManageEnumName(AssetType assetType)
        {
            switch (assetType)
            {
                case AssetType.FJGL:
                    return BusinessLayerConsts.CNSHisDealSpotDirName;
                default:
                    return assetType.ToString();
            }
        }
    }
}
