namespace O.Menu.Manage.Common
{
    /// <summary>
    ///     产品/资产单元与模板的关联（AssetId 为 -1 表示产品级，只有现货模板）
    /// </summary>
    public class HistoryTemplateRelation
    {
        public int FundId { get; set; }

        public string FundName { get; set; }

        public int AssetId { get; set; }

        public string AssetName { get; set; }

        /// <summary>
        ///     现货模板id，0 表示无
        /// </summary>
        public int SpotTemplateId { get; set; }

        /// <summary>
        ///     期货模板id，0 表示无
        /// </summary>
        public int FutureTemplateId { get; set; }

        /// <summary>
        ///     生成左侧列表的行
        /// </summary>
        public HisFundAssetViewModel GetFundAssetViewModel()
        {
            return new HisFundAssetViewModel
            {
                FundId = FundId,
                FundName = FundName,
                AssetId = AssetId,
                AssetName = AssetName,
                SpotTemplateId = SpotTemplateId,
                FutureTemplateId = FutureTemplateId
            };
        }
    }
}
