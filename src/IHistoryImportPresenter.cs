using System.Collections.Generic;
using O.Menu.Manage.Common;

namespace O.Menu.Manage.HistoryImport
{
    /// <summary>
    /// Contract the import screen calls into. It loads, reads and imports per fund and asset, and
    /// can stop a run.
    /// </summary>
    public interface IHistoryImportPresenter
    {
        void InitData();

        /// <summary>
        /// 加载交易数据
        /// </summary>
        /// <param name="fundId">产品ID</param>
        /// <param name="assetId">资产</param>
        void LoadDealData(int fundId, int assetId);

        /// <summary>
        /// 加载仓位数据
        /// </summary>
        /// <param name="fundId">产品</param>
        /// <param name="assetId">资产</param>
        void LoadPositionData(int fundId, int assetId);

        /// <summary>
        /// 加载现金数据
        /// </summary>
        /// <param name="fundId">产品</param>
        void LoadCapitalData(int fundId, int assetId);

        /// <summary>
        /// 读取文件数据
        /// </summary>
        void FileDataToList(List<HisFundAssetViewModel> paramIn, List<HistoryTemplateRelation> relationList, bool[] type);


        /// <summary>
        /// 数据导入
        /// </summary>
        void ImportFileData();

        /// <summary>
        /// 获取清算状态
        /// </summary>
        int GetQsStatus(List<int> fundId);

        /// <summary>
        /// 停止导入
        /// </summary>
        void StopImport();

        void UpdateErrorData();
    }
}
