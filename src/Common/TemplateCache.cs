/*
 * Holds the column templates fetched from the server, keyed by template id, in one process-wide
 * instance. Refresh receives the server's flat rows, one per template field, groups them by
 * template id and then by business type, and swaps the finished dictionary in under a lock. GetPK
 * reads under the same lock. Until the first Refresh, every id gives null.
 */
using System.Collections.Generic;
using O.Common.GlobalContext;
using O.Common.LogicServiceOP;

namespace O.Menu.Manage.Common
{
    /// <summary>
    /// 列模板缓存（单例，线程安全）
    /// </summary>
    public class TemplateCache
    {
        private static readonly TemplateCache _instance = new TemplateCache();

        private readonly object _sync = new object();

        /// <summary>
        /// The dictionary is replaced as a whole and never modified after it is published, so a
        /// reader sees either the old set or the new one.
        /// </summary>
        private Dictionary<int, ColumnTemplate> _templates = new Dictionary<int, ColumnTemplate>();

        private TemplateCache()
        {
        }

        public static TemplateCache Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// 从服务端重新读取全部模板
        /// </summary>
        public void Refresh()
        {
            var templates = new Dictionary<int, ColumnTemplate>();
            foreach (var row in GContext.Get<LSControllerOP>().LS_历史数据导入_模板查询.Call())
            {
                ColumnTemplate template;
                // The first row seen for a template sets its BrokerID; later rows with the same id
                // only add fields.
                if (!templates.TryGetValue(row.TemplateId, out template))
                {
                    template = new ColumnTemplate
                    {
                        TemplateID = row.TemplateId,
                        BrokerID = row.BrokerId,
                        HistoryDealParamList = new List<ColumnTemplateParam>(),
                        HistoryPositionParamList = new List<ColumnTemplateParam>(),
                        HistoryCapitalParamList = new List<ColumnTemplateParam>()
                    };
                    templates.Add(row.TemplateId, template);
                }
                var param = new ColumnTemplateParam
                {
                    WordName = row.WordName,
                    OutWordName = row.OutWordName,
                    FileRow = row.FileRow,
                    ColumnIndex = row.ColumnIndex,
                    FileDateformat = row.FileDateformat,
                    ParamType = (ParamType)row.ParamType
                };
                // 1 成交、2 持仓、3 资金
                switch (row.BusinessType)
                {
                    case 1:
                        template.HistoryDealParamList.Add(param);
                        break;
                    case 2:
                        template.HistoryPositionParamList.Add(param);
                        break;
                    case 3:
                        template.HistoryCapitalParamList.Add(param);
                        break;
                }
            }
            // The new set is built before taking the lock, so the server call does not block
            // readers; the lock covers only the swap.
            lock (_sync)
            {
                _templates = templates;
            }
        }

        /// <summary>
        /// 按模板序号取模板，没有时返回 null
        /// </summary>
        public ColumnTemplate GetPK(int templateId)
        {
            lock (_sync)
            {
                ColumnTemplate template;
                return _templates.TryGetValue(templateId, out template) ? template : null;
            }
        }
    }
}
