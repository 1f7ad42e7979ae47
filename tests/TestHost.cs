using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using O.Common.GlobalContext;
using O.Menu.Manage.Common;
using O.Menu.Manage.HistoryImport;
using Plugin = O.Menu.Manage.HistoryImport.HistoryImport;

namespace ImportTests
{
    /// <summary>
    /// Shared set-up: the host's registrations, UI pumping, input files, private fields and answering dialogs.
    /// </summary>
    internal static class TestHost
    {
        public static readonly string Root = Application.StartupPath;

        /// <summary>HistoryData\原始数据\</summary>
        public static readonly string OrgDir = Path.Combine(ImportHelperBase.c_CommonImportDir, ImportHelperBase.CNS_ImportDirectoryName);

        private static readonly ResourceManager Resources =
            new ResourceManager("O.Menu.Manage.HistoryImport.Properties.Resources", typeof(Plugin).Assembly);

        /// <summary>Registers the host's services as the example does (a fresh server) and reloads the templates.</summary>
        public static void Register()
        {
            HostServices.Register(Root, 1, 1);
            TemplateCache.Instance.Refresh();
        }

        public static string Res(string key)
        {
            return Resources.GetString(key);
        }

        public static void Pump(Func<bool> until, int ms = 15000)
        {
            var sw = Stopwatch.StartNew();
            while (!until() && sw.ElapsedMilliseconds < ms)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        public static T Get<T>(object target, string name)
        {
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                var field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (field != null)
                {
                    return (T)field.GetValue(target);
                }
            }
            throw new MissingFieldException(target.GetType().Name, name);
        }

        public static void DeleteDir(string dir)
        {
            if (Directory.Exists(dir))
            {
                Directory.Delete(dir, true);
            }
        }

        /// <summary>A fresh temp HistoryData folder.</summary>
        public static string TempData(string name)
        {
            var dir = Path.Combine(Path.GetTempPath(), "hi-tests", name, "HistoryData");
            DeleteDir(dir);
            return Directory.CreateDirectory(dir).FullName;
        }

        /// <summary>Text file, UTF-8 without BOM (Encoding.Default under Mono).</summary>
        public static string Text(string path, params string[] lines)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, string.Join("\r\n", lines) + "\r\n", new UTF8Encoding(false));
            return path;
        }

        /// <summary>Excel file (.xls or .xlsx by extension); numbers become numeric cells.</summary>
        public static string Excel(string path, params object[][] rows)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            IWorkbook book = path.EndsWith(".xls") ? (IWorkbook)new HSSFWorkbook() : new XSSFWorkbook();
            var sheet = book.CreateSheet("Sheet1");
            for (var r = 0; r < rows.Length; r++)
            {
                var row = sheet.CreateRow(r);
                for (var c = 0; c < rows[r].Length; c++)
                {
                    var value = rows[r][c];
                    if (value is string)
                    {
                        row.CreateCell(c).SetCellValue((string)value);
                    }
                    else
                    {
                        row.CreateCell(c).SetCellValue(Convert.ToDouble(value));
                    }
                }
            }
            using (var stream = File.Create(path))
            {
                book.Write(stream);
            }
            return path;
        }
    }

    /// <summary>
    /// Answers every modal dialog that opens while the test thread pumps (Mono's MessageBox is a Form in
    /// Application.OpenForms) and records its text: message boxes by their message, others by their type.
    /// Default answer: 是 for yes/no boxes, OK for the rest.
    /// </summary>
    internal sealed class Dialogs : IDisposable
    {
        public readonly List<string> Seen = new List<string>();
        private readonly HashSet<Form> _done = new HashSet<Form>();
        private readonly System.Windows.Forms.Timer _timer = new System.Windows.Forms.Timer { Interval = 50 };

        public Dialogs(Func<Form, DialogResult> answer = null)
        {
            _timer.Tick += (s, e) =>
            {
                foreach (var form in Application.OpenForms.Cast<Form>().Where(f => f.Modal && !_done.Contains(f)).ToList())
                {
                    _done.Add(form);
                    var isBox = form.GetType().Name == "MessageBoxForm";
                    // The yes/no questions are a plain Form holding the message in a Label and 是 as its accept button.
                    var question = form.GetType() == typeof(Form) ? form.Controls.OfType<Label>().FirstOrDefault() : null;
                    Seen.Add(isBox ? TestHost.Get<string>(form, "msgbox_text") : question != null ? question.Text : form.GetType().Name.Split('`')[0]);
                    form.DialogResult = answer != null ? answer(form) : question != null ? DialogResult.Yes : DialogResult.OK;
                }
            };
            _timer.Start();
        }

        public void Dispose()
        {
            _timer.Dispose();
        }
    }

    /// <summary>
    /// The menu docked in a shown Form, as the example host runs it, with the import view loaded.
    /// </summary>
    internal sealed class Menu : IDisposable
    {
        public readonly Form Form = new Form { Size = new Size(1200, 700) };
        public readonly Plugin Plugin;
        public readonly HistoryImportView View;
        public readonly List<HisFundAssetViewModel> Funds;

        private readonly SynchronizationContext _oldContext = SynchronizationContext.Current;

        public Menu()
        {
            // The host's UI thread runs under the WinForms context (xunit installs its own).
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            Plugin = new Plugin { Dock = DockStyle.Fill };
            Form.Controls.Add(Plugin);
            Form.Show();
            View = TestHost.Get<HistoryImportView>(Plugin, "_historyImportView");
            Funds = TestHost.Get<List<HisFundAssetViewModel>>(View, "_fundAssetData");
            TestHost.Pump(() => Funds.Count > 0);
        }

        public HisFundAssetViewModel Row(int fundId, int assetId)
        {
            return Funds.Single(x => x.FundId == fundId && x.AssetId == assetId);
        }

        /// <summary>Ticks the given rows only, as the grid's tick box does, and refreshes the grid.</summary>
        public void Tick(params HisFundAssetViewModel[] rows)
        {
            Funds.ForEach(x => x.Selected = rows.Contains(x));
            TestHost.Get<O.BizControl.GridControls.OGridControl>(View, "grdFundAsset").RefreshDataSource();
        }

        /// <summary>Focuses the row in the fund/asset grid, as a click on it does.</summary>
        public void Focus(HisFundAssetViewModel row)
        {
            var table = TestHost.Get<DataGridView>(TestHost.Get<O.BizControl.GridControls.OGridControl>(View, "grdFundAsset"), "<Table>k__BackingField");
            table.CurrentCell = table[0, Funds.IndexOf(row)];
        }

        /// <summary>Clicks 开始导入 and waits until the run has ended.</summary>
        public void Start()
        {
            TestHost.Get<Button>(View, "btnStart").PerformClick();
            TestHost.Pump(() => !View.Importing, 30000);
        }

        public void Dispose()
        {
            Form.Dispose();
            SynchronizationContext.SetSynchronizationContext(_oldContext);
        }
    }
}
