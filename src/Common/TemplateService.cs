/*
 * Queries the server for a company's links between funds or asset units and templates. Each row is
 * mapped to a HistoryTemplateRelation holding its spot and futures template ids. Nothing is
 * cached, so every call goes to the server.
 */
using System.Collections.Generic;
using System.Linq;
using O.Common.GlobalContext;
using O.Common.LogicServiceOP;

namespace O.Menu.Manage.Common
{
    /// <summary>
    /// 模板服务：产品/资产单元与模板的关联关系
    /// </summary>
    public class TemplateService
    {
        /// <summary>
        /// 查询公司下的历史数据导入关联关系
        /// </summary>
        /// <param name="companyId">公司序号</param>
        public List<HistoryTemplateRelation> GetHistoryRelationList(int companyId)
        {
            return GContext.Get<LSControllerOP>().LS_历史数据导入_历史关联关系查询.Call(companyId)
                .Select(x => new HistoryTemplateRelation
                {
                    FundId = x.FundId,
                    FundName = x.FundName,
                    AssetId = x.AssetId,
                    AssetName = x.AssetName,
                    SpotTemplateId = x.SpotTemplateId,
                    FutureTemplateId = x.FutureTemplateId
                }).ToList();
        }
    }
}
