namespace O.Menu.Manage.Common
{
    /// <summary>
    ///     导入转换助手：GetFundId、GetAssetId、GetBusinessDate、AppendSuffix 继承自 ImportHelperBase
    /// </summary>
    public class DataImportConvertHelper : ImportHelperBase
    {
        /// <summary>
        ///     从文件夹名取基金名称
        /// </summary>
        public static string GetFundName(string folderName)
        {
            return SplitFolderName(folderName)[1];
        }

        /// <summary>
        ///     从文件夹名取资产名称，产品级文件夹为空
        /// </summary>
        public static string GetAssetName(string folderName)
        {
            return SplitFolderName(folderName)[3];
        }
    }
}
