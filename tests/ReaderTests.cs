/*
 * Drives HistoryTemplateStatic over deal, position and cash files written to temporary folders and
 * checks the rows it returns for each template. The first test uses the templates that
 * TestHost.Register sets up, in CSV, tab-separated, xls and xlsx form. The second test copies
 * templates 1 and 2 out of ServerData.xml, alters them into templates 11, 12 and 13, saves the
 * result as a new data file and registers a controller over it before reading. Files sit under an
 * asset folder named with fund and asset numbers, with a 现货 or 期货 subfolder, and the expected ids
 * and account types match those names. Because the second test replaces the registered controller,
 * it restores the test host's registration in finally.
 */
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
        /// <summary>
        /// Seven deal column titles shared by the CSV files; the tab-separated files reuse them by
        /// replacing each comma with a tab, and the trade-time cases append one more title.
        /// </summary>
        private const string DealTitles = "成交编号,成交日期,证券代码,委托方向,成交价格,成交数量,市场名称";

        [Fact]
        public void Readers_ShippedTemplates_ReadCsvTxtXlsXlsx_AndRejectUnmatchedFiles()
        {
            TestHost.Register();
            var asset = Path.Combine(TestHost.TempData("readers"), "原始数据", "1_稳健一号_101_股票组合");
            var spot = Path.Combine(asset, "现货");

            // The first deal number is written in scientific notation, and the amount "1,000" is
            // quoted so its comma stays inside one field; the row starting with 合计 is a totals
            // line and is expected to give no deal.
            var deals = HistoryTemplateStatic.GetDealDataList(TestHost.Text(Path.Combine(spot, "deals.csv"), DealTitles,
                "1.23457E+11,20240302,600000,买入,10.5,\"1,000\",上交所", "1002,20240302,000001,卖出,12,200,深交所", "合计,,,,,1200,"), 1);
            // 1.23457E+11 is 1.23457 × 10^11, so the expected deal number is its plain form
            // 123457000000, and the quoted "1,000" comes back without its thousands separator.
            Assert.Equal(new[] { "123457000000", "1002" }, deals.Select(x => x.DealNo));
            Assert.Equal("1000", deals[0].DealAmount);
            // Fund 1 and asset 101 are the numbers in the asset folder name, and the account type
            // is expected to be 1 here, under the 现货 subfolder.
            Assert.All(deals, x => Assert.Equal("1/101/1", x.FundId + "/" + x.AssetId + "/" + x.CapitalAccountType));

            // A blank line is skipped; a short line keeps its missing cells empty.
            var positions = HistoryTemplateStatic.GetPositionDataList(TestHost.Text(Path.Combine(asset, "期货", "positions.txt"),
                "业务日期\t证券代码\t当前数量\t市场名称", "20240302\tIF2403\t2\t中金所", "", "20240302\tIF2404", "合计\t\t2\t"), 1);
            // The blank line and the 合计 totals line give no rows, and IF2404, which has only two
            // cells, comes back with an empty amount rather than being dropped.
            Assert.Equal(new[] { "IF2403/2", "IF2404/" }, positions.Select(x => x.RepordCode + "/" + x.CurrentAmount));
            // This file sits in the 期货 subfolder, and the account type expected is the character
            // '2', against 1 for the 现货 deals above.
            Assert.Equal('2', positions[0].CapitalAccountType);

            // A blank or compact trade time is kept as it is.
            foreach (var times in new[] { TestHost.Text(Path.Combine(spot, "times.csv"), DealTitles + ",成交时间", "1,20240302,600000,买入,10,100,上交所,", "2,20240302,600000,买入,10,100,上交所,093015"),
                TestHost.Text(Path.Combine(spot, "times.txt"), (DealTitles + ",成交时间").Replace(',', '\t'), "1\t20240302\t600000\t买入\t10\t100\t上交所\t", "2\t20240302\t600000\t买入\t10\t100\t上交所\t093015") })
            {
                // The same check runs once for a CSV and once for a tab-separated file; the blank
                // trailing cell stays an empty string and 093015 is not rewritten into another
                // time form.
                Assert.Equal(new[] { "", "093015" }, HistoryTemplateStatic.GetDealDataList(times, 1).Select(x => x.DealTime));
            }

            // A column the template doesn't name stands before the balance and currency.
            var txt = HistoryTemplateStatic.GetFundDataList(TestHost.Text(Path.Combine(spot, "cash.txt"), "业务日期\t备注\t资金余额\t币种", "20240302\tx\t500\t人民币"), 1, 1, 101);
            Assert.Equal("500", txt.Single().CurrentBalance);

            // Template 2: balance column 资金余额; a foreign-currency row is left out.
            var xls = HistoryTemplateStatic.GetFundDataList(TestHost.Excel(Path.Combine(spot, "cash.xls"),
                new object[] { "业务日期", "资金余额", "币种" }, new object[] { 20240302, 1000.5, "人民币" }, new object[] { 20240302, 9, "美元" }), 2, 1, 101);
            // Template 2 reads the 1000.5 balance from the first row; the 美元 row with 9 must be
            // left out, or Single would throw.
            Assert.Equal("20240302/1000.5", xls.Single().BusinessDate + "/" + xls[0].CurrentBalance);

            // Template 3: balance = 现金+存款-冻结.
            var xlsx = HistoryTemplateStatic.GetFundDataList(TestHost.Excel(Path.Combine(spot, "cash.xlsx"),
                new object[] { "业务日期", "现金", "存款", "冻结" }, new object[] { "20240302", 100, 50.5, 30 }), 3, 1, 102);
            // Worked through: 100 + 50.5 − 30 = 120.5, with the business date given here as text
            // rather than a number.
            Assert.Equal("120.5", xlsx.Single().CurrentBalance);

            // Files that don't fit the template give an empty list rather than an exception: one
            // with no known titles, a deal file without 成交价格, and under template 2 an Excel file
            // without 成交编号.
            Assert.Empty(HistoryTemplateStatic.GetDealDataList(TestHost.Text(Path.Combine(spot, "other.csv"), "甲,乙", "1,2"), 1));
            Assert.Empty(HistoryTemplateStatic.GetDealDataList(TestHost.Text(Path.Combine(spot, "noprice.csv"),
                "成交编号,成交日期,证券代码,委托方向,成交数量", "1,20240302,600000,买入,100"), 1));
            // Template 12 below differs from template 2 by a 成交编号 title of D and a split account,
            // and there the same kind of Excel file does give deals.
            Assert.Empty(HistoryTemplateStatic.GetDealDataList(TestHost.Excel(Path.Combine(spot, "nodealno.xls"),
                new object[] { "成交日期", "证券代码", "委托方向", "成交价格", "成交数量" }, new object[] { 20240302, "600000", "买入", 10, 100 }), 2));
        }

        [Fact]
        public void Readers_CustomTemplates_JoinSplitAccount_RelaxDealNoForD_TitlesOnLine2_FormulaBalance()
        {
            // Template 11 = template 1 with the account split over 资金账户 and 子账户 (deals and cash) and no title for 币种;
            // template 12 = template 2 with 成交编号 "D" and the split account.
            var xml = XDocument.Load(Path.Combine(TestHost.Root, "ServerData.xml"));
            // new XElement over an existing element makes a deep copy, so altering the copy leaves
            // template 1 in the document unchanged; each copy gets a new Id before it is added.
            var split = new XElement(xml.Root.Elements("Template").First(x => (string)x.Attribute("Id") == "1"));
            split.SetAttributeValue("Id", 11);
            // The title 资金账户_子账户 names two file columns joined by an underscore, set for both the
            // deal and the capital sections of template 11.
            split.Element("Deal").Elements().First(x => (string)x.Attribute("Word") == "CapitalAccountNo").SetAttributeValue("Title", "资金账户_子账户");
            split.Element("Capital").Elements().First(x => (string)x.Attribute("Word") == "CapitalAccountNo").SetAttributeValue("Title", "资金账户_子账户");
            // The cash files below end their header with an empty title, which must not be taken
            // as the currency column once 币种 has no title.
            split.Element("Capital").Elements().First(x => (string)x.Attribute("Word") == "CurrencyType").SetAttributeValue("Title", "");
            var relaxed = new XElement(xml.Root.Elements("Template").First(x => (string)x.Attribute("Id") == "2"));
            relaxed.SetAttributeValue("Id", 12);
            // Template 2's deal fields are found by the Word values 成交编号 and 资金账户; First throws if
            // either is absent, failing the test at this point.
            relaxed.Element("Deal").Elements().First(x => (string)x.Attribute("Word") == "成交编号").SetAttributeValue("Title", "D");
            relaxed.Element("Deal").Elements().First(x => (string)x.Attribute("Word") == "资金账户").SetAttributeValue("Title", "资金账户_子账户");
            // Template 13 = template 1 with the titles on line 2 and balance = 现金+存款-冻结.
            var later = new XElement(xml.Root.Elements("Template").First(x => (string)x.Attribute("Id") == "1"));
            later.SetAttributeValue("Id", 13);
            // FileRow 2 puts the title row on the second line of the file, so a first line such as
            // 持仓明细 or 资金明细 is read past.
            later.SetAttributeValue("FileRow", 2);
            // The balance title is a formula over three column titles, worked in the files below
            // as 100 + 50.5 − 30 = 120.5.
            later.Element("Capital").Elements().First(x => (string)x.Attribute("Word") == "CurrentBalance").SetAttributeValue("Title", "现金+存款-冻结");
            xml.Root.Add(split, relaxed, later);
            var data = TestHost.TempData("custom");
            var spot = Path.Combine(data, "原始数据", "1_稳健一号_101_股票组合", "现货");
            var dataFile = Path.Combine(data, "ServerData.xml");
            // The file is written first because the controller registered next is given its path,
            // and TemplateCache is refreshed only after that registration.
            xml.Save(dataFile);
            GContext.Register(new LSControllerOP(dataFile));
            TemplateCache.Instance.Refresh();
            try
            {
                var csv = TestHost.Text(Path.Combine(spot, "split.csv"), DealTitles + ",资金账户,子账户", "1001,20240302,600000,买入,10,100,上交所,A,B");
                var txt = TestHost.Text(Path.Combine(spot, "split.txt"), (DealTitles + ",资金账户,子账户").Replace(',', '\t'),
                    "1001\t20240302\t600000\t买入\t10\t100\t上交所\tA\tB");
                // Both the CSV and the tab-separated file join 资金账户 A and 子账户 B into A_B under
                // template 11, while template 1 on the same file takes only the 资金账户 value A.
                Assert.Equal("A_B", HistoryTemplateStatic.GetDealDataList(csv, 11).Single().CapitalAccountNo);
                Assert.Equal("A_B", HistoryTemplateStatic.GetDealDataList(txt, 11).Single().CapitalAccountNo);
                Assert.Equal("A", HistoryTemplateStatic.GetDealDataList(txt, 1).Single().CapitalAccountNo);
                // Cash: 币种 has no title in template 11, so it doesn't take the blank last title.
                foreach (var cash in new[] { TestHost.Text(Path.Combine(spot, "split-cash.csv"), "业务日期,资金余额,资金账户,子账户,", "20240302,100,A,B,x"),
                    TestHost.Text(Path.Combine(spot, "split-cash.txt"), "业务日期\t资金余额\t资金账户\t子账户\t", "20240302\t100\tA\tB\tx") })
                {
                    // Each file must yield exactly one row, balance 100 with account A_B; the x
                    // under the blank last title is not read as the 币种.
                    Assert.Equal("100/A_B", HistoryTemplateStatic.GetFundDataList(cash, 11, 1, 101).Select(x => x.CurrentBalance + "/" + x.CapitalAccountNo).Single());
                }

                var xls = TestHost.Excel(Path.Combine(spot, "nodealno.xls"), new object[] { "成交日期", "证券代码", "委托方向", "成交价格", "成交数量", "资金账户", "子账户" },
                    new object[] { 20240302, "600000", "买入", 10, 100, "A", "B" }, new object[] { 20240302, "600001", "卖出", 11, 200, "A", "C" });
                // Template 12 accepts this Excel file with no 成交编号 column, the same shape template
                // 2 rejected in the first test.
                var deals = HistoryTemplateStatic.GetDealDataList(xls, 12);
                // For this Excel file the two account cells are expected joined by a hyphen, A-B
                // and A-C, where the text files under template 11 gave A_B.
                Assert.Equal(new[] { "600000/A-B", "600001/A-C" }, deals.Select(x => x.ReportCode + "/" + x.CapitalAccountNo));
                // With no deal number column the numbers are still filled in: each parses as a
                // positive long and the two rows differ.
                Assert.True(deals.All(x => long.Parse(x.DealNo) > 0) && deals[0].DealNo != deals[1].DealNo);

                // Template 13: the titles on line 2 are found from the first column, and a blank second cell shifts nothing.
                var positions = HistoryTemplateStatic.GetPositionDataList(TestHost.Text(Path.Combine(spot, "later-positions.txt"), "持仓明细",
                    "业务日期\t证券名称\t证券代码\t当前数量\t市场名称", "20240302\t\tIF2403\t2\t中金所"), 13);
                // The blank 证券名称 cell must not move 证券代码 and 当前数量 one column left, so the code
                // stays IF2403 and the amount 2.
                Assert.Equal("20240302/IF2403/2", positions.Select(x => x.BusinessDate + "/" + x.RepordCode + "/" + x.CurrentAmount).Single());
                foreach (var cash in new[] { TestHost.Text(Path.Combine(spot, "later.csv"), "资金明细", "业务日期,现金,存款,冻结", "20240302,100,50.5,30"),
                    TestHost.Text(Path.Combine(spot, "later.txt"), "资金明细", "业务日期\t现金\t存款\t冻结", "20240302\t100\t50.5\t30") })
                {
                    // Both layouts give 120.5 from 100 + 50.5 − 30 after reading past the 资金明细
                    // line.
                    Assert.Equal("120.5", HistoryTemplateStatic.GetFundDataList(cash, 13, 1, 101).Single().CurrentBalance);
                }
                // 冻结 is missing: the balance can't be computed and the file gives no rows.
                Assert.Empty(HistoryTemplateStatic.GetFundDataList(TestHost.Text(Path.Combine(spot, "nofrozen.csv"), "资金明细", "业务日期,现金,存款", "20240302,100,50"), 13, 1, 101));
                Assert.Empty(HistoryTemplateStatic.GetFundDataList(TestHost.Text(Path.Combine(spot, "nofrozen.txt"), "资金明细", "业务日期\t现金\t存款", "20240302\t100\t50"), 13, 1, 101));
            }
            finally
            {
                // Registers the test host again so the controller over the altered data file does
                // not stay in the shared context after this test.
                TestHost.Register();
            }
        }
    }
}
