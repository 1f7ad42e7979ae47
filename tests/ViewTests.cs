/*
 * Drives the history-import menu through its WinForms controls, as a user would. TestHost
 * registers the services, reaches private fields and controls by name, writes sample files,
 * deletes folders and pumps messages. Dialogs records each dialog shown and can answer it through
 * a handler, and Menu exposes the plugin, the import view and the fund rows. Most tests call
 * TestHost.Register first and clear the common import directory, so server and folder state start
 * fresh. An import test writes files into an asset's 现货 folder, ticks rows, starts a run and then
 * checks counts, file names and the statuses in the view's private lists.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraTab;
using O.BizControl.GridControls;
using O.Common.GlobalContext;
using O.Common.LogicServiceOP;
using O.Menu.Manage.Common;
using O.Menu.Manage.HistoryImport;
using Xunit;

namespace ImportTests
{
    /// <summary>
    /// The menu in a window, driven as a user drives it.
    /// </summary>
    public class ViewTests
    {
        /// <summary>
        /// Header row for deal files. Every deal line in these tests follows this column order:
        /// deal number, date, security code, direction, price, quantity, market name.
        /// </summary>
        private const string DealTitles = "成交编号,成交日期,证券代码,委托方向,成交价格,成交数量,市场名称";

        /// <summary>
        /// Folder names follow fundId_fundName_assetId_assetName, as in 1_稳健一号_101_股票组合, and deal,
        /// position and cash files are read from the 现货 subfolder.
        /// </summary>
        private static string Spot(string assetFolder)
        {
            return Path.Combine(TestHost.OrgDir, assetFolder, "现货");
        }

        private static void SelectTab(Menu menu, string page)
        {
            // Switches tabs by setting SelectedTabPage on the tab control, as a click on the tab
            // would, so that any handler that reacts to the tab change also runs.
            TestHost.Get<XtraTabControl>(menu.Plugin, "tctlMenu").SelectedTabPage = TestHost.Get<XtraTabPage>(menu.Plugin, page);
        }

        [Fact]
        public void Start_ShowsImportView_FillsList_CreatesFolders_OpensLogTab()
        {
            TestHost.Register();
            // With the import directory gone, the folders checked below can only have been created
            // when the menu starts.
            TestHost.DeleteDir(ImportHelperBase.c_CommonImportDir);
            using (var dialogs = new Dialogs())
            using (var menu = new Menu())
            {
                // The import view must be the only control on the import tab page.
                Assert.Same(menu.View, TestHost.Get<XtraTabPage>(menu.Plugin, "tabPageImport").Controls.Cast<Control>().Single());
                // Rows are written as FundId/AssetId. Fund 1 also has a fund-level row whose asset
                // is -1.
                Assert.Equal(new[] { "1/-1", "1/101", "1/102", "2/201", "3/301" }, menu.Funds.Select(x => x.FundId + "/" + x.AssetId));
                // Each asset gets its 现货 or 期货 folder, and asset 101 also gets a 历史数据导入BackUp
                // folder. Fund 1 gets a plain folder for its -1 row.
                foreach (var dir in new[] { @"1_稳健一号_101_股票组合\现货", @"1_稳健一号_101_股票组合\期货", @"1_稳健一号_101_股票组合\历史数据导入BackUp",
                    @"1_稳健一号_102_债券组合\现货", "1_稳健一号", @"2_成长二号_201_权益组合\期货", @"3_清算三号_301_股票组合\现货" })
                {
                    // The backslashes are swapped for the platform's separator, and dir is passed
                    // as the message, so a failure names the missing folder.
                    Assert.True(Directory.Exists(Path.Combine(TestHost.OrgDir, dir.Replace('\\', Path.DirectorySeparatorChar))), dir);
                }

                SelectTab(menu, "tabPageLog");
                var log = TestHost.Get<HistoryLogView>(menu.Plugin, "_historyLogView");
                Assert.Same(log, TestHost.Get<XtraTabPage>(menu.Plugin, "tabPageLog").Controls.Cast<Control>().Single());
                // The condition is never true, so this pumps for the full 500 ms and gives the log
                // tab time to load and raise any dialog before the check below.
                TestHost.Pump(() => false, 500);
                Assert.Empty(dialogs.Seen);
            }
        }

        [Fact]
        public void ImportRun_ReadsValidatesImports_RenamesArchives_AndShowsStatuses()
        {
            TestHost.Register();
            TestHost.DeleteDir(ImportHelperBase.c_CommonImportDir);
            using (var dialogs = new Dialogs())
            using (var menu = new Menu())
            {
                var spot = Spot("1_稳健一号_101_股票组合");
                TestHost.Text(Path.Combine(spot, "deals.csv"), DealTitles, "1.23457E+11,20240302,600000,买入,10.5,100,上交所",
                    "1002,20240302,000001,卖出,12,200,深交所", "1003,20240302,600001,买入,9,100,火星所", ",20240302,600002,买入,9,100,上交所", "合计,,,,,500,");
                TestHost.Text(Path.Combine(spot, "positions.txt"), "业务日期\t证券代码\t当前数量\t市场名称", "20240302\t600000\t100\t上交所");
                // The second balance has 20 digits, which is too large for a 64-bit integer. In
                // the check below it gets status 2, while 1000.5 gets status 1.
                TestHost.Text(Path.Combine(spot, "cash.csv"), "业务日期,资金余额,资金账户", "20240302,1000.5,A1", "20240302,12345678901234567890,A2");
                // A stored cash failure of fund 2's fund-level entry stays when fund 1's (also asset -1) is imported.
                HistoryFailDataService.Instance.CapitalErrorList.Add(new CapitalViewModel { FundId = 2, AssetId = -1 });
                // Focus picks row 1/101 as the shown row. Tick marks it together with fund 1's -1
                // row, so both are imported in one run.
                var row = menu.Row(1, 101);
                menu.Focus(row);
                menu.Tick(row, menu.Row(1, -1));
                menu.Start();
                // RemoveAll returns 1 only if fund 2's stored entry survived the import of fund
                // 1's -1 row. Removing it also keeps the shared singleton list clean for later
                // tests.
                Assert.Equal(1, HistoryFailDataService.Instance.CapitalErrorList.RemoveAll(x => x.FundId == 2 && x.AssetId == -1));

                // The empty 期货 folder is an error the user confirms; nothing else asks.
                Assert.Equal(new[] { "ConfirmDialog" }, dialogs.Seen);
                // Totals and imported counts for deals, positions and cash, in that order.
                Assert.Equal("3/3 1/1 1/1", string.Format("{0}/{1} {2}/{3} {4}/{5}", row.DealTotalCount, row.ImportDealCount,
                    row.PositionTotalCount, row.ImportPositionCount, row.CapitalTotalCount, row.ImportCapitalCount));
                // The deal file stays in the 现货 folder, renamed with 部分成功, and nothing else is
                // left there. The position and cash files move to the backup folder with 成功 added
                // to their names.
                Assert.Equal(new[] { "deals_部分成功.csv" }, Directory.GetFiles(spot).Select(Path.GetFileName));
                var backup = Path.Combine(Path.GetDirectoryName(spot), "历史数据导入BackUp");
                // Sorting by name makes the check independent of the order the file system lists
                // files in.
                Assert.Equal(new[] { "cash_成功.csv", "positions_成功.txt" }, Directory.GetFiles(backup).Select(Path.GetFileName).OrderBy(x => x));

                // These private lists fill in the background, so Pump waits until they reach the
                // expected sizes before the contents are checked.
                var deals = TestHost.Get<List<DealViewModel>>(menu.View, "_dealData");
                var cash = TestHost.Get<List<CapitalViewModel>>(menu.View, "_capitalData");
                TestHost.Pump(() => deals.Count == 4 && cash.Count == 2);
                Assert.Equal(new[] { ":2", "1002:1", "1003:2", "123457000000:1" }, deals.Select(x => x.DealNo + ":" + x.ProcessStatus).OrderBy(x => x));
                Assert.Equal(new[] { "1000.5:1", "12345678901234567890:2" }, cash.Select(x => x.CurrentBalance + ":" + x.ProcessStatus).OrderBy(x => x));
                // Single also asserts that exactly one position row was listed. ProcessStatus is
                // compared as a char here.
                Assert.Equal('1', TestHost.Get<List<PositionViewModel>>(menu.View, "_positionData").Single().ProcessStatus);
            }
        }

        [Fact]
        public void ImportRun_DeleteOfEarlierDataFails_ShowsItAndEndsTheRun()
        {
            TestHost.Register();
            TestHost.DeleteDir(ImportHelperBase.c_CommonImportDir);
            // The registered server is kept so that it can be put back after the test makes it
            // unavailable.
            var server = GContext.Get<LSControllerOP>();
            var down = true;
            // On the first 确定 the server goes away, so the delete of earlier data throws.
            using (var dialogs = new Dialogs(form => { if (down && form.GetType().Name.StartsWith("ConfirmDialog")) GContext.Register<LSControllerOP>(null); return DialogResult.OK; }))
            using (var menu = new Menu())
            {
                // TestHost.Text returns the path it wrote, which is used below to check whether
                // the run consumed the file.
                var deals = TestHost.Text(Path.Combine(Spot("1_稳健一号_101_股票组合"), "deals.csv"), DealTitles, "1001,20240302,600000,买入,10,100,上交所");
                menu.Tick(menu.Row(1, 101));
                menu.Start();
                // down is cleared before the server is registered again, so that later
                // confirmations do not unregister it a second time.
                down = false;
                GContext.Register(server);
                // After the failed delete the run has ended, only the confirmation and the error
                // were shown, and the deal file is untouched.
                Assert.False(menu.View.Importing);
                Assert.Equal(2, dialogs.Seen.Count);
                Assert.True(File.Exists(deals));

                // The next run is not ignored.
                menu.Start();
                // The second run consumes the file and imports its single deal.
                Assert.False(File.Exists(deals));
                Assert.Equal(1, menu.Row(1, 101).ImportDealCount);
            }
        }

        [Fact]
        public void Init_AsksFirst_NoLeavesFolders_YesRebuildsThem()
        {
            TestHost.Register();
            var yes = false;
            // Dialogs of a derived form type are answered OK. A plain Form, here the question
            // asked by the init button, is answered Yes or No according to yes.
            using (var dialogs = new Dialogs(form => form.GetType() != typeof(Form) ? DialogResult.OK : yes ? DialogResult.Yes : DialogResult.No))
            using (var menu = new Menu())
            {
                var spot = Spot("1_稳健一号_101_股票组合");
                // The 现货 folder is removed so that a rebuild can be seen.
                TestHost.DeleteDir(spot);
                var init = TestHost.Get<Button>(menu.View, "btnInit");
                init.PerformClick();
                Assert.Equal(new[] { TestHost.Res("DirectoryExist") }, dialogs.Seen);
                Assert.False(Directory.Exists(spot));
                yes = true;
                init.PerformClick();
                // Skip(1) drops the dialog from the first click. The second click asks again and
                // then reports InitSuccess.
                Assert.Equal(new[] { TestHost.Res("DirectoryExist"), TestHost.Res("InitSuccess") }, dialogs.Seen.Skip(1));
                Assert.True(Directory.Exists(spot));
            }
        }

        [Fact]
        public void SelectAll_TicksEveryRow_Invert_FlipsEachRow()
        {
            TestHost.Register();
            using (var menu = new Menu())
            {
                // Using the row order from the startup test, rows 2 and 4 are ticked. Inverting
                // gives rows 1, 3 and 5, and selecting all then ticks all five.
                menu.Tick(menu.Row(1, 101), menu.Row(2, 201));
                TestHost.Get<Button>(menu.View, "btnSelectOther").PerformClick();
                Assert.Equal(new[] { true, false, true, false, true }, menu.Funds.Select(x => x.Selected));
                TestHost.Get<Button>(menu.View, "btnSelectAll").PerformClick();
                Assert.All(menu.Funds, x => Assert.True(x.Selected));
            }
        }

        [Fact]
        public void Stop_WhileSending_LeavesTheNextFileUnsentAndUnrenamed()
        {
            TestHost.Register();
            TestHost.DeleteDir(ImportHelperBase.c_CommonImportDir);
            using (var dialogs = new Dialogs())
            using (var menu = new Menu())
            {
                // The server checks each deal number against every stored row, so the big first file takes seconds to send.
                var spot = Spot("1_稳健一号_101_股票组合");
                // 20000 deal lines plus the header row make up the large first file.
                TestHost.Text(Path.Combine(spot, "a.csv"), new[] { DealTitles }.Concat(Enumerable.Range(1, 20000).Select(i => i + ",20240302,600000,买入,10,100,上交所")).ToArray());
                var next = TestHost.Text(Path.Combine(spot, "b.csv"), DealTitles, "99999,20240302,600000,买入,10,100,上交所");
                var row = menu.Row(1, 101);
                menu.Tick(row);
                var start = TestHost.Get<Button>(menu.View, "btnStart");
                start.PerformClick();
                // Waits up to 60 s for the first deals to arrive, which shows the run is in the
                // middle of sending.
                TestHost.Pump(() => row.ImportDealCount > 0, 60000);
                // While a run is going, the start button's text becomes 停止导入 and a second click
                // stops the run.
                Assert.Equal("停止导入", start.Text);
                start.PerformClick();
                TestHost.Pump(() => !menu.View.Importing, 60000);

                // The confirmation for the run comes first, then the StopImport message.
                Assert.Equal(new[] { "ConfirmDialog", TestHost.Res("StopImport") }, dialogs.Seen);
                Assert.True(File.Exists(next));
                // Queries the server for the deals stored for 1/101 to show that b.csv was never
                // sent, and its file was not renamed either.
                var sent = GContext.Get<LSControllerOP>().LS_历史数据导入_历史成交导入查询.Call(new LSINPUT_历史数据导入_历史成交导入查询 { FundId = 1, AssetId = 101 });
                Assert.DoesNotContain(sent.JyDealimp, x => x.DealNo == "99999");
                Assert.Equal("开始导入", start.Text);
                Assert.True(start.Enabled);
            }
        }

        [Fact]
        public void Closing_IsRefusedWithWarningWhileImporting()
        {
            TestHost.Register();
            using (var dialogs = new Dialogs())
            using (var menu = new Menu())
            {
                // Importing is set directly, without a run. PluginClosing returns true to refuse
                // the close and shows the DonotExitImportRun warning.
                menu.View.Importing = true;
                Assert.True(menu.Plugin.PluginClosing());
                Assert.Equal(new[] { TestHost.Res("DonotExitImportRun") }, dialogs.Seen);
                menu.View.Importing = false;
                Assert.False(menu.Plugin.PluginClosing());
                // Once idle, closing is allowed and no second warning appears.
                Assert.Single(dialogs.Seen);
            }
        }

        [Fact]
        public void Liquidation_FundInLiquidationIsLeftOut_OrNothingStarts()
        {
            TestHost.Register();
            TestHost.DeleteDir(ImportHelperBase.c_CommonImportDir);
            using (var dialogs = new Dialogs())
            using (var menu = new Menu())
            {
                // Fund 3 is the 清算 fund. Started together with fund 1, it triggers QSIsForward
                // formatted with fund id 3. Fund 1 still imports, while fund 3 reads nothing and
                // its file stays.
                var line = "1001,20240302,600000,买入,10,100,上交所";
                TestHost.Text(Path.Combine(Spot("1_稳健一号_101_股票组合"), "deals.csv"), DealTitles, line);
                var qsFile = TestHost.Text(Path.Combine(Spot("3_清算三号_301_股票组合"), "deals.csv"), DealTitles, line);
                menu.Tick(menu.Row(1, 101), menu.Row(3, 301));
                menu.Start();
                Assert.Equal(string.Format(TestHost.Res("QSIsForward"), 3), dialogs.Seen.First());
                Assert.Equal(1, menu.Row(1, 101).DealTotalCount);
                Assert.Equal(0, menu.Row(3, 301).DealTotalCount);
                Assert.True(File.Exists(qsFile));

                dialogs.Seen.Clear();
                // With fund 3's row ticked and started again, QSIsBegin is shown, the run never
                // begins and the button keeps 开始导入.
                menu.Tick(menu.Row(3, 301));
                menu.Start();
                Assert.Equal(new[] { TestHost.Res("QSIsBegin") }, dialogs.Seen);
                Assert.Equal("开始导入", TestHost.Get<Button>(menu.View, "btnStart").Text);
                Assert.True(File.Exists(qsFile));
            }
        }

        [Fact]
        public void Settings_OkSavesToConfigFile_CancelKeepsIt_BadFileGivesDefaults()
        {
            TestHost.Register();
            // The helper reads the same XML file that the settings dialog saves in the config
            // path. Deleting the file first makes the test start from defaults.
            var helper = new ParamSetHelper("HistoryImportParam.xml");
            var file = Path.Combine(GContext.Get<IAppPath>().ConfigPath, "HistoryImportParam.xml");
            File.Delete(file);
            var ok = true;
            // The handler fills the settings form and clicks a button. When ok is true it sets
            // 9:30 and clicks 确定; otherwise it sets 10:00 and clicks 取消. It returns the result set
            // by that click.
            using (new Dialogs(form =>
            {
                TestHost.Get<CheckBox>(form, "chkAutoImport").Checked = ok;
                TestHost.Get<DateTimePicker>(form, "dtpImportTime").Value = DateTime.Today.AddHours(ok ? 9.5 : 10);
                form.Controls.OfType<Button>().Single(b => b.Text == (ok ? "确定" : "取消")).PerformClick();
                return form.DialogResult;
            }))
            using (var menu = new Menu())
            {
                try
                {
                    var setting = TestHost.Get<Button>(menu.View, "btnSetting");
                    setting.PerformClick();
                    // 9.5 hours is stored in HHmmss form as 93000.
                    Assert.Equal("True 93000", helper.Read().NeedAutoImport + " " + helper.Read().ImportTime);
                    var saved = File.ReadAllText(file);
                    ok = false;
                    setting.PerformClick();
                    // Cancel leaves the file byte for byte unchanged and keeps the view's loaded
                    // time at 93000.
                    Assert.Equal(saved, File.ReadAllText(file));
                    Assert.Equal(93000, TestHost.Get<ParamModel>(menu.View, "_historyImportParam").ImportTime);

                    // A truncated XML file reads back as the defaults False and 0 rather than
                    // throwing.
                    File.WriteAllText(file, "<ParamModel><NeedAutoImport>maybe");
                    Assert.Equal("False 0", helper.Read().NeedAutoImport + " " + helper.Read().ImportTime);
                }
                finally
                {
                    // The file is deleted even when an assertion fails, so later tests find no
                    // saved settings. A missing file also reads back as the defaults.
                    File.Delete(file);
                }
                Assert.Equal("False 0", helper.Read().NeedAutoImport + " " + helper.Read().ImportTime);
            }
        }

        [Fact]
        public void AutoImport_StartsAtTheSetTime()
        {
            TestHost.Register();
            using (var dialogs = new Dialogs())
            using (var menu = new Menu())
            {
                // This is the view's live parameter object, so the changes below take effect
                // without going through the settings dialog.
                var param = TestHost.Get<ParamModel>(menu.View, "_historyImportParam");
                param.NeedAutoImport = true;
                // Nothing is ticked, so a started import stops at the SelectAsset tip. The handler polls each
                // second and matches the exact second, so a second it skips is tried again.
                for (var i = 0; i < 3 && dialogs.Seen.Count == 0; i++)
                {
                    // Sets the time one second ahead in HHmmss form. Up to three tries give a
                    // second that is skipped another chance.
                    param.ImportTime = int.Parse(DateTime.Now.AddSeconds(1).ToString("HHmmss"));
                    TestHost.Pump(() => dialogs.Seen.Count > 0, 2500);
                }
                Assert.Equal(TestHost.Res("SelectAsset"), dialogs.Seen.FirstOrDefault());
            }
        }

        [Fact]
        public void ImportLog_ListsTodaysRowsOnly_AndReloadsOnRefresh()
        {
            TestHost.Register();
            var server = GContext.Get<LSControllerOP>();
            // Each log entry has the fixed time 93105, which the view shows as 09:31:05.
            Func<DateTime, string, LSOUTPUT_历史数据导入_导入日志查询> entry = (day, file) => new LSOUTPUT_历史数据导入_导入日志查询
                { SysDate = int.Parse(day.ToString("yyyyMMdd")), SysTime = 93105, ImportFile = file, RowCount = 2, SuccessCount = 1 };
            // Yesterday's entry must not appear, because only today's rows are listed.
            server.AddImportLog(entry(DateTime.Today.AddDays(-1), "old.csv"));
            server.AddImportLog(entry(DateTime.Today, "today.csv"));
            using (var dialogs = new Dialogs())
            using (var menu = new Menu())
            {
                SelectTab(menu, "tabPageLog");
                var log = TestHost.Get<HistoryLogView>(menu.Plugin, "_historyLogView");
                var rows = TestHost.Get<List<HistoryLogViewModel>>(log, "_dataSource");
                TestHost.Pump(() => rows.Count > 0);
                // SysDate is shown as yyyy-MM-dd, and Single proves the old entry was filtered
                // out.
                Assert.Equal("today.csv " + DateTime.Today.ToString("yyyy-MM-dd") + " 09:31:05", rows.Select(x => x.ImportFile + " " + x.SysDate + " " + x.SysTime).Single());

                // This entry is added after the list has loaded, so it can only appear after a
                // refresh.
                server.AddImportLog(entry(DateTime.Today, "again.csv"));
                var grid = TestHost.Get<OGridControl>(log, "grdLog");
                // The refresh command is the first item of the context menu on the grid's inner
                // DataGridView, reached through the auto-property backing field named Table.
                TestHost.Get<DataGridView>(grid, "<Table>k__BackingField").ContextMenuStrip.Items[0].PerformClick();
                TestHost.Pump(() => rows.Count == 2);
                Assert.Equal(new[] { "again.csv", "today.csv" }, rows.Select(x => x.ImportFile).OrderBy(x => x));
                Assert.Empty(dialogs.Seen);
            }
        }
    }
}
