using System.IO;
using System.Linq;
using System.Xml.Linq;
using O.Common.GlobalContext;
using O.Common.LogicServiceOP;
using O.Menu.Manage.Common;
using O.Menu.Manage.HistoryImport;
using Xunit;

namespace ImportTests
{
    /// <summary>
    /// Deal, position and cash files through HistoryTemplateStatic, as the import reads them.
    /// </summary>
    public class ReaderTests
    {
        private const string DealTitles = "成交编号,成交日期,证券代码,委托方向,成交价格,成交数量,市场名称";

        [Fact]
        public void Readers_ShippedTemplates_ReadCsvTxtXlsXlsx_AndRejectUnmatchedFiles()
        {
            TestHost.Register();
            var asset = Path.Combine(TestHost.TempData("readers"), "原始数据", "1_稳健一号_101_股票组合");
            var spot = Path.Combine(asset, "现货");

            var deals = HistoryTemplateStatic.GetDealDataList(TestHost.Text(Path.Combine(spot, "deals.csv"), DealTitles,
                "1.23457E+11,20240302,600000,买入,10.5,\"1,000\",上交所", "1002,20240302,000001,卖出,12,200,深交所", "合计,,,,,1200,"), 1);
            Assert.Equal(new[] { "123457000000", "1002" }, deals.Select(x => x.DealNo));
            Assert.Equal("1000", deals[0].DealAmount);
            Assert.All(deals, x => Assert.Equal("1/101/1", x.FundId + "/" + x.AssetId + "/" + x.CapitalAccountType));

            var positions = HistoryTemplateStatic.GetPositionDataList(TestHost.Text(Path.Combine(asset, "期货", "positions.txt"),
                "业务日期\t证券代码\t当前数量\t市场名称", "20240302\tIF2403\t2\t中金所", "合计\t\t2\t"), 1);
            Assert.Equal("IF2403", positions.Single().RepordCode);
            Assert.Equal('2', positions[0].CapitalAccountType);

            // Template 2: balance column 资金余额; a foreign-currency row is left out.
            var xls = HistoryTemplateStatic.GetFundDataList(TestHost.Excel(Path.Combine(spot, "cash.xls"),
                new object[] { "业务日期", "资金余额", "币种" }, new object[] { 20240302, 1000.5, "人民币" }, new object[] { 20240302, 9, "美元" }), 2, 1, 101);
            Assert.Equal("20240302/1000.5", xls.Single().BusinessDate + "/" + xls[0].CurrentBalance);

            // Template 3: balance = 现金+存款-冻结.
            var xlsx = HistoryTemplateStatic.GetFundDataList(TestHost.Excel(Path.Combine(spot, "cash.xlsx"),
                new object[] { "业务日期", "现金", "存款", "冻结" }, new object[] { "20240302", 100, 50.5, 30 }), 3, 1, 102);
            Assert.Equal("120.5", xlsx.Single().CurrentBalance);

            Assert.Empty(HistoryTemplateStatic.GetDealDataList(TestHost.Text(Path.Combine(spot, "other.csv"), "甲,乙", "1,2"), 1));
            Assert.Empty(HistoryTemplateStatic.GetDealDataList(TestHost.Text(Path.Combine(spot, "noprice.csv"),
                "成交编号,成交日期,证券代码,委托方向,成交数量", "1,20240302,600000,买入,100"), 1));
            Assert.Empty(HistoryTemplateStatic.GetDealDataList(TestHost.Excel(Path.Combine(spot, "nodealno.xls"),
                new object[] { "成交日期", "证券代码", "委托方向", "成交价格", "成交数量" }, new object[] { 20240302, "600000", "买入", 10, 100 }), 2));
        }

        [Fact]
        public void Readers_CustomTemplates_JoinSplitAccount_AndRelaxDealNoForD()
        {
            // Template 11 = template 1 with the account split over 资金账户 and 子账户; template 12 = template 2 with 成交编号 "D".
            var xml = XDocument.Load(Path.Combine(TestHost.Root, "ServerData.xml"));
            var split = new XElement(xml.Root.Elements("Template").First(x => (string)x.Attribute("Id") == "1"));
            split.SetAttributeValue("Id", 11);
            split.Element("Deal").Elements().First(x => (string)x.Attribute("Word") == "CapitalAccountNo").SetAttributeValue("Title", "资金账户_子账户");
            var relaxed = new XElement(xml.Root.Elements("Template").First(x => (string)x.Attribute("Id") == "2"));
            relaxed.SetAttributeValue("Id", 12);
            relaxed.Element("Deal").Elements().First(x => (string)x.Attribute("Word") == "成交编号").SetAttributeValue("Title", "D");
            xml.Root.Add(split, relaxed);
            var data = TestHost.TempData("custom");
            var spot = Path.Combine(data, "原始数据", "1_稳健一号_101_股票组合", "现货");
            var dataFile = Path.Combine(data, "ServerData.xml");
            xml.Save(dataFile);
            GContext.Register(new LSControllerOP(dataFile));
            TemplateCache.Instance.Refresh();
            try
            {
                var csv = TestHost.Text(Path.Combine(spot, "split.csv"), DealTitles + ",资金账户,子账户", "1001,20240302,600000,买入,10,100,上交所,A,B");
                var txt = TestHost.Text(Path.Combine(spot, "split.txt"), (DealTitles + ",资金账户,子账户").Replace(',', '\t'),
                    "1001\t20240302\t600000\t买入\t10\t100\t上交所\tA\tB");
                Assert.Equal("A_B", HistoryTemplateStatic.GetDealDataList(csv, 11).Single().CapitalAccountNo);
                Assert.Equal("A_B", HistoryTemplateStatic.GetDealDataList(txt, 11).Single().CapitalAccountNo);
                Assert.Equal("A", HistoryTemplateStatic.GetDealDataList(txt, 1).Single().CapitalAccountNo);

                var xls = TestHost.Excel(Path.Combine(spot, "nodealno.xls"), new object[] { "成交日期", "证券代码", "委托方向", "成交价格", "成交数量" },
                    new object[] { 20240302, "600000", "买入", 10, 100 }, new object[] { 20240302, "600001", "卖出", 11, 200 });
                var deals = HistoryTemplateStatic.GetDealDataList(xls, 12);
                Assert.Equal(new[] { "600000", "600001" }, deals.Select(x => x.ReportCode));
                Assert.True(deals.All(x => long.Parse(x.DealNo) > 0) && deals[0].DealNo != deals[1].DealNo);
            }
            finally
            {
                TestHost.Register();
            }
        }
    }
}
