/*
 * Modal dialog that edits a ParamModel's auto-import switch and daily import time. The constructor
 * loads the model into the controls, and only the OK handler writes back, packing the time as an
 * HHmmss integer. Cancel closes the dialog through CancelButton and leaves the model unchanged.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace O.Menu.Manage.Common
{
    /// <summary>
    /// 导入参数设置窗口：自动导入开关和导入时间。确定时写入参数对象，取消时不改动。
    /// </summary>
    public class ImportParamForm : Form
    {
        private readonly ParamModel _model;
        private CheckBox chkAutoImport;
        private DateTimePicker dtpImportTime;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="model">要编辑的参数</param>
        /// <param name="title">窗口标题</param>
        /// <param name="flag">The only caller passes false and nothing shows what true would mean; not used.</param>
        public ImportParamForm(ParamModel model, string title, bool flag)
        {
            _model = model;
            InitializeComponent();
            Text = title;
            // The controls exist only after InitializeComponent, so they are filled here. The
            // model itself is not touched until OK.
            chkAutoImport.Checked = model.NeedAutoImport;
            // ImportTime is HHmmss, e.g. 93000 for 09:30:00.
            dtpImportTime.Value = DateTime.Today.Add(new TimeSpan(model.ImportTime / 10000, model.ImportTime / 100 % 100, model.ImportTime % 100));
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // Only the time of day is used; the date part set from DateTime.Today is dropped.
            DateTime time = dtpImportTime.Value;
            _model.NeedAutoImport = chkAutoImport.Checked;
            // Example: 09:30:00 gives 9*10000 + 30*100 + 0 = 93000, the inverse of the split done
            // in the constructor.
            _model.ImportTime = time.Hour * 10000 + time.Minute * 100 + time.Second;
            // Setting DialogResult closes the modal dialog and reports OK.
            DialogResult = DialogResult.OK;
        }

        private void InitializeComponent()
        {
            chkAutoImport = new CheckBox { Text = "自动导入", Location = new Point(20, 20), AutoSize = true };
            var lblTime = new Label { Text = "导入时间：", Location = new Point(20, 56), AutoSize = true };
            dtpImportTime = new DateTimePicker
            {
                Format = DateTimePickerFormat.Custom,
                CustomFormat = "HH:mm:ss",
                ShowUpDown = true,
                Location = new Point(100, 52),
                Width = 120
            };
            // Mono draws no caption that does not fit, and CJK text needs more than the default 23px.
            var btnOk = new Button { Text = "确定", Location = new Point(60, 98), Size = new Size(75, 28) };
            var btnCancel = new Button { Text = "取消", Location = new Point(150, 98), Size = new Size(75, 28), DialogResult = DialogResult.Cancel };
            btnOk.Click += btnOk_Click;

            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(290, 145);
            AcceptButton = btnOk;
            CancelButton = btnCancel;
            Controls.AddRange(new Control[] { chkAutoImport, lblTime, dtpImportTime, btnOk, btnCancel });
        }
    }
}
