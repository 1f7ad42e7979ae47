/*
 * Declares the callbacks a history-import screen takes: template relations after initialisation,
 * deal, position and capital lists to bind, read and import counts per fund and asset, errors with
 * a count table, and the end of an import.
 */
using System.Collections.Generic;
using O.Menu.Manage.Common;

namespace O.Menu.Manage.HistoryImport
{
    public interface IHistoryImportView : IBaseView
    {
        void InitDataCallback(List<HistoryTemplateRelation> relationList);
        /// <summary>
        /// Three overloads choose the grid content by list element type: deals, positions or
        /// capital.
        /// </summary>
        void DataBinding(List<DealViewModel> dataSource);
        void DataBinding(List<PositionViewModel> dataSource);
        void DataBinding(List<CapitalViewModel> dataSource);

        /// <summary>
        /// Signals that an import run has ended, apart from the per-kind import callbacks.
        /// </summary>
        void ImportEnd();

        /// <summary>
        /// 出错信息
        /// </summary>
        void ShowError(List<ImportErrorViewModel> list, Dictionary<string, int> countDic);

        /// <summary>
        /// 读取交易数据完成
        /// </summary>
        void ReadDealCallback(int fundId, int assetId, int count);

        /// <summary>
        /// 读取仓位数据完成
        /// </summary>
        void ReadPositionCallback(int fundId, int assetId, int count);

        /// <summary>
        /// 读取现金数据完成
        /// </summary>
        void ReadCapitalCallback(int fundId, int assetId, int count);

        /// <summary>
        /// 交易数据导入完成
        /// </summary>
        void ImportDealCallback(int fundId, int assetId, int importCount);

        /// <summary>
        /// 仓位数据导入完成
        /// </summary>
        void ImportPositionCallback(int fundId, int assetId, int importCount);

        /// <summary>
        /// 现金数据导入完成
        /// </summary>
        void ImportCapitalCallback(int fundId, int assetId, int importCount);
    }
}
