using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using O.BizControl.GridControls;

namespace O.Menu.Manage.Common
{
    /// <summary>
    ///     产品/资产单元列表的行。读取与导入数量按 "基金编号_资产编号" 存在 CountTables 中。
    /// </summary>
    public class HisFundAssetViewModel
    {
        [Browsable(true)]
        [DisplayName("选择")]
        [ColumnWidth(40)]
        public bool Selected { get; set; }

        [Browsable(false)]
        public int FundId { get; set; }

        [Browsable(true)]
        [DisplayName("产品")]
        [ColumnWidth(120)]
        public string FundName { get; set; }

        [Browsable(false)]
        public int AssetId { get; set; }

        [Browsable(true)]
        [DisplayName("资产单元")]
        [ColumnWidth(120)]
        public string AssetName { get; set; }

        [Browsable(false)]
        public int SpotTemplateId { get; set; }

        [Browsable(false)]
        public int FutureTemplateId { get; set; }

        [Browsable(true)]
        [DisplayName("成交读取")]
        [ColumnWidth(70)]
        public int DealTotalCount
        {
            get { return GetCount(ref CountTables.DealReadCounts); }
            set { Table(ref CountTables.DealReadCounts)[Key] = value; }
        }

        [Browsable(true)]
        [DisplayName("成交导入")]
        [ColumnWidth(70)]
        public int ImportDealCount
        {
            get { return GetCount(ref CountTables.DealImportCounts); }
            set { Table(ref CountTables.DealImportCounts)[Key] = value; }
        }

        [Browsable(true)]
        [DisplayName("持仓读取")]
        [ColumnWidth(70)]
        public int PositionTotalCount
        {
            get { return GetCount(ref CountTables.PositionReadCounts); }
            set { Table(ref CountTables.PositionReadCounts)[Key] = value; }
        }

        [Browsable(true)]
        [DisplayName("持仓导入")]
        [ColumnWidth(70)]
        public int ImportPositionCount
        {
            get { return GetCount(ref CountTables.PositionImportCounts); }
            set { Table(ref CountTables.PositionImportCounts)[Key] = value; }
        }

        [Browsable(true)]
        [DisplayName("资金读取")]
        [ColumnWidth(70)]
        public int CapitalTotalCount
        {
            get { return GetCount(ref CountTables.CapitalReadCounts); }
            set { Table(ref CountTables.CapitalReadCounts)[Key] = value; }
        }

        [Browsable(true)]
        [DisplayName("资金导入")]
        [ColumnWidth(70)]
        public int ImportCapitalCount
        {
            get { return GetCount(ref CountTables.CapitalImportCounts); }
            set { Table(ref CountTables.CapitalImportCounts)[Key] = value; }
        }

        /// <summary>
        ///     读取与导入数量清零
        /// </summary>
        public void Reset()
        {
            DealTotalCount = PositionTotalCount = CapitalTotalCount = 0;
            ImportDealCount = ImportPositionCount = ImportCapitalCount = 0;
        }

        /// <summary>
        ///     本行在 dirName 下的导入文件夹
        /// </summary>
        public DirectoryInfo GetDirectoryInfo(string dirName)
        {
            return ImportHelperBase.GetDirectoryInfo(this, dirName);
        }

        private string Key
        {
            get { return FundId + "_" + AssetId; }
        }

        private int GetCount(ref Dictionary<string, int> table)
        {
            int count;
            return Table(ref table).TryGetValue(Key, out count) ? count : 0;
        }

        /// <summary>
        ///     CountTables 的字典在首次使用前创建
        /// </summary>
        private static Dictionary<string, int> Table(ref Dictionary<string, int> table)
        {
            return table ?? (table = new Dictionary<string, int>());
        }
    }
}
