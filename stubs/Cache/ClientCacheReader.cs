// Stand-in for O.BizCommon.Cache (the client's cache of the server's base data, not available here):
// the market table, read once from the server stand-in.
using System.Collections.Generic;
using O.BizCommon.Cache.ExBizEntity;
using O.Common.LogicServiceOP;

namespace O.BizCommon.Cache.ExBizEntity
{
    /// <summary>
    /// 交易市场
    /// </summary>
    public class MarketEntity
    {
        public int MarketNo { get; set; }
        public string MarketName { get; set; }
    }
}

namespace O.BizCommon.Cache
{
    /// <summary>
    /// 客户端缓存
    /// </summary>
    public interface IClientCacheReader
    {
        MarketCacheTable Market { get; }
    }

    /// <summary>
    /// 交易市场缓存表
    /// </summary>
    public class MarketCacheTable
    {
        private readonly Dictionary<int, MarketEntity> _rows = new Dictionary<int, MarketEntity>();

        internal MarketCacheTable(IEnumerable<LSOUTPUT_基础数据_市场查询> markets)
        {
            foreach (var market in markets)
            {
                _rows[market.MarketNo] = new MarketEntity { MarketNo = market.MarketNo, MarketName = market.MarketName };
            }
        }

        /// <summary>
        /// 按市场编号取市场；未知编号（如服务端因市场不存在而拒绝的行，编号 0）给出名称为空的市场
        /// </summary>
        public MarketEntity GetPK(int marketNo)
        {
            MarketEntity market;
            return _rows.TryGetValue(marketNo, out market) ? market : new MarketEntity { MarketNo = marketNo, MarketName = "" };
        }
    }

    /// <summary>
    /// 客户端缓存：创建时从服务端读取交易市场
    /// </summary>
    public class ClientCacheReader : IClientCacheReader
    {
        public ClientCacheReader(LSControllerOP server)
        {
            Market = new MarketCacheTable(server.LS_基础数据_市场查询.Call());
        }

        public MarketCacheTable Market { get; private set; }
    }
}
