using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using O.Common.GlobalContext;
using O.Common.LogicServiceOP;
using O.Common.Public;
using O.Menu.Manage.Common;
using O.Menu.Manage.HistoryImport;
using Xunit;

namespace ImportTests
{
    /// <summary>
    /// The server stand-in through DataService, the folders and the failed-row store.
    /// </summary>
    public class ServiceTests
    {
        [Fact]
        public void DataService_ImportsRowByRow_ReadsBack_DeletesByKind_AndTellsLiquidation()
        {
            TestHost.Register();
            var service = new DataService();
            // Builds deals that differ only in deal number, date and market; the fixed time
            // 09:31:05 and amount 1,000 let the read-back check how they are stored.
            Func<string, string, string, DealViewModel> deal = (no, date, market) => new DealViewModel
            {
                FundId = 1, AssetId = 101, TemplateId = 1, FilePath = "d.csv", DealNo = no, DealDate = date, DealTime = "09:31:05",
                ReportCode = "600000", EntrustDirection = "买入", DealPrice = "10.5", DealAmount = "1,000", MarketName = market
            };
            // "2026-12-11" and "20261211" are the same trade date, so the second deal number is a duplicate.
            var deals = service.ImportDeal(new List<DealViewModel>
                { deal("1", "2026-12-11", "上交所"), deal("1", "20261211", "上交所"), deal("2", "20261211", "火星所"), deal("3", "", "上交所") }, 0);
            // ProcessStatus is one char per row: '1' for the first deal and '2' for the repeated
            // number, the unknown market 火星所 and the empty date.
            Assert.Equal("1222", new string(deals.Select(x => x.ProcessStatus).ToArray()));
            Assert.Equal(0, deals[0].ErrorNo);
            Assert.All(deals.Skip(1), x => Assert.True(x.ErrorNo > 0));
            // All four rows are read back, failed ones included, in import order, and the 火星所 row
            // comes back with an empty market.
            var dealBack = service.GetDealData(1, 101);
            Assert.Equal(new[] { "上交所", "上交所", "", "上交所" }, dealBack.Select(x => x.MarketName));
            // The first deal's date comes back in its dashed form, its time keeps its colons and
            // "1,000" comes back as 1000.
            Assert.Equal("2026-12-11", dealBack[0].DealDate);
            Assert.Equal("09:31:05", dealBack[0].DealTime);
            Assert.Equal("1000", dealBack[0].DealAmount);

            var positions = service.ImportPosition(new List<PositionViewModel>
            {
                new PositionViewModel { FundId = 1, AssetId = 101, BusinessDate = "20261211", RepordCode = "600000", CurrentAmount = "100", MarketName = "深交所" },
                new PositionViewModel { FundId = 1, AssetId = 101, BusinessDate = "20261211", RepordCode = "600001", CurrentAmount = "100", MarketName = "火星所" }
            }, 0);
            // Math.Sign turns each ErrorNo into 0 for success or 1 for any positive error: the 深交所
            // position imports and the 火星所 one fails.
            Assert.Equal(new[] { 0, 1 }, positions.Select(x => Math.Sign(x.ErrorNo)));
            var positionBack = service.GetPositionData(1, 101);
            Assert.Equal("深交所", positionBack[0].MarketName);
            Assert.Equal("600000", positionBack[0].RepordCode);

            var capitals = service.ImportCapital(new List<CapitalViewModel>
            {
                new CapitalViewModel { FundId = 1, AssetId = 101, BusinessDate = "2026/12/11", CurrentBalance = "100.5" },
                new CapitalViewModel { FundId = 1, AssetId = 101, BusinessDate = "", CurrentBalance = "1" }
            }, 0);
            Assert.Equal(new[] { 0, 1 }, capitals.Select(x => Math.Sign(x.ErrorNo)));
            // The slashed date is read back in the dashed form, and the row with an empty date is
            // kept, still empty, even though its import failed.
            Assert.Equal(new[] { "2026-12-11", "" }, service.GetCapitalData(1, 101).Select(x => x.BusinessDate));
            Assert.Equal("100.5", service.GetCapitalData(1, 101)[0].CurrentBalance);

            // Keyword "1;2": deals and positions of that date go, cash stays.
            service.HistoryDelete(new List<jy_odelete_in> { new jy_odelete_in { FundId = 1, AssetId = 101, TradeDate = 20261211, Keyword = "1;2" } });
            // Only deal 3, the one with an empty date, remains, since the others carry the deleted
            // trade date; both cash rows stay because keyword 1;2 leaves cash out.
            Assert.Equal(new[] { "3" }, service.GetDealData(1, 101).Select(x => x.DealNo));
            Assert.Empty(service.GetPositionData(1, 101));
            Assert.Equal(2, service.GetCapitalData(1, 101).Count);

            Assert.Equal(1, service.QsState(new List<int> { 3 }));
            Assert.Equal(0, service.QsState(new List<int> { 1 }));
        }

        [Fact]
        public void Folders_InitializationCreatesThenReports_MoveFileAvoidsClash_FolderNamesRoundTrip()
        {
            TestHost.Register();
            // The relations of fund 1 decide which fund and asset folders Initialization builds.
            var relations = new TemplateService().GetHistoryRelationList(1);
            TestHost.DeleteDir(ImportHelperBase.c_CommonImportDir);

            // Initialization returns false on the call that has to create the folders and true
            // once they exist; asset 102 gets no 期货 folder, and a fund-level folder 1_稳健一号 is made
            // beside the asset folders.
            Assert.False(HistoryImportHelper.Initialization(relations, true));
            var asset = Path.Combine(TestHost.OrgDir, "1_稳健一号_101_股票组合");
            Assert.True(Directory.Exists(Path.Combine(asset, "现货")));
            Assert.True(Directory.Exists(Path.Combine(asset, "期货")));
            Assert.False(Directory.Exists(Path.Combine(TestHost.OrgDir, "1_稳健一号_102_债券组合", "期货")));
            Assert.True(Directory.Exists(Path.Combine(TestHost.OrgDir, "1_稳健一号")));
            Assert.True(HistoryImportHelper.Initialization(relations, false));

            // A rebuild drops an empty folder no relation names any more.
            var stale = Directory.CreateDirectory(Path.Combine(TestHost.OrgDir, "9_旧产品_901_旧组合", "现货")).Parent.FullName;
            // ... and archives what the archive root holds per asset folder into Dummy\Import\<file date>, dated today.
            var archived = TestHost.Text(Path.Combine(ImportHelperBase.c_CommonImportDir, "历史数据导入BackUp", "1_稳健一号", "101_股票组合", "现货", "old.csv"), "old");
            // The last write time set here, not today, names the dated folder under Dummy\Import,
            // while the file name gets today's date as yyyyMMdd before its extension.
            File.SetLastWriteTime(archived, new DateTime(2024, 3, 2));
            // The rebuild removes the empty 9_旧产品 folder, which no relation names, and moves the
            // archived file out of the archive root.
            Assert.True(HistoryImportHelper.Initialization(relations, true));
            Assert.False(Directory.Exists(stale));
            Assert.False(File.Exists(archived));
            Assert.True(File.Exists(Path.Combine(ImportHelperBase.c_CommonImportDir, "Dummy", "Import", "20240302", "1_稳健一号", "101_股票组合", "现货",
                "old" + DateTime.Now.ToString("yyyyMMdd") + ".csv")));

            var backup = Path.Combine(asset, "历史数据导入BackUp");
            TestHost.Text(Path.Combine(backup, "a_成功.csv"), "old");
            var file = TestHost.Text(Path.Combine(asset, "现货", "a_成功.csv"), "new");
            // MoveFile keeps the existing a_成功.csv in the backup folder and gives the moved file a
            // _(1) suffix before the extension.
            HistoryImportHelper.MoveFile(backup, new FileInfo(file));
            Assert.False(File.Exists(file));
            Assert.Equal("old", File.ReadAllText(Path.Combine(backup, "a_成功.csv")).Trim());
            Assert.Equal("new", File.ReadAllText(Path.Combine(backup, "a_成功_(1).csv")).Trim());

            foreach (var view in new[]
            {
                new HisFundAssetViewModel { FundId = 1, FundName = "稳健一号", AssetId = 101, AssetName = "股票组合" },
                new HisFundAssetViewModel { FundId = 1, FundName = "稳健一号", AssetId = -1, AssetName = "" }
            })
            {
                // Each folder name built from a view must parse back into the same fund id, asset
                // id and names; the fund-only view uses AssetId -1 and an empty asset name and
                // must round-trip too.
                var name = ImportHelperBase.GetDirectoryInfo(view, ImportHelperBase.CNS_ImportDirectoryName).Name;
                Assert.Equal(view.FundId, DataImportConvertHelper.GetFundId(name));
                Assert.Equal(view.AssetId, DataImportConvertHelper.GetAssetId(name));
                Assert.Equal(view.FundName, DataImportConvertHelper.GetFundName(name));
                Assert.Equal(view.AssetName, DataImportConvertHelper.GetAssetName(name));
            }
        }

        [Fact]
        public void FailedRows_SavedToDailyXml_AndReadBack()
        {
            TestHost.Register();
            var store = HistoryFailDataService.Instance;
            // Fund 7 and asset 777 mark this row so it can be picked out of a store that may
            // already hold other failed rows.
            var row = new DealViewModel { FundId = 7, AssetId = 777, DealNo = "", ErrorInfo = "成交编号不能为空", ProcessStatus = '2' };
            store.DealErrorList.Add(row);
            try
            {
                // Save writes the store as XML to ErrorData_ plus today's yyyyMMdd in the log
                // folder, and the file is read back through the XML serializer.
                store.Save();
                var file = Path.Combine(GContext.Get<IAppPath>().LogPath, "ErrorData_" + DateTime.Today.ToString("yyyyMMdd") + ".xml");
                var back = FormHelper.XmlDeserializeObject<HistoryFailDataService>(File.ReadAllText(file)).DealErrorList.Single(x => x.AssetId == 777);
                Assert.Equal(7, back.FundId);
                Assert.Equal('2', back.ProcessStatus);
                Assert.Equal("成交编号不能为空", back.ErrorInfo);
            }
            finally
            {
                // The store is a shared singleton, so the row is removed and the store saved
                // again, leaving the day's file without it.
                store.DealErrorList.Remove(row);
                store.Save();
            }
        }
    }
}
