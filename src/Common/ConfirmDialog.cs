using O.BizControl.GridControls;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace O.Menu.Manage.Common
{
    /// <summary>
    /// 列出若干项（列由 T 的属性特性决定）并请用户确认：确定返回 DialogResult.OK，取消返回 Cancel
    /// </summary>
    public class ConfirmDialog<T> : Form
    {
        private readonly List<T> _items;
        private readonly Label _lblMessage;

        public ConfirmDialog(List<T> items, string title)
        {
            _items = items;
            var grid = new OGridControl();
            var view = new OGridView();
            grid.MainView = view;
            view.GridControl = grid;
            grid.Dock = DockStyle.Fill;
            grid.DataSource = items;
            _lblMessage = new Label { Dock = DockStyle.Top, Height = 32, TextAlign = System.Drawing.ContentAlignment.MiddleLeft };
            var btnOk = new Button { Text = "确定", DialogResult = DialogResult.OK, Width = 80, Height = 28 };
            var btnCancel = new Button { Text = "取消", DialogResult = DialogResult.Cancel, Width = 80, Height = 28 };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 40, FlowDirection = FlowDirection.RightToLeft };
            buttons.Controls.Add(btnCancel);
            buttons.Controls.Add(btnOk);
            Controls.Add(grid);
            Controls.Add(_lblMessage);
            Controls.Add(buttons);
            AcceptButton = btnOk;
            CancelButton = btnCancel;
            Text = title;
            Size = new System.Drawing.Size(800, 420);
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            ShowInTaskbar = false;
        }

        /// <summary>
        /// 提示的种类，"Tip" 显示为“提示”
        /// </summary>
        public string Active { get; set; }

        /// <summary>
        /// 所列项的名词，如“文件”
        /// </summary>
        public string Noun { get; set; }

        /// <summary>
        /// 量词，如“个”
        /// </summary>
        public string Unit { get; set; }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // 例：提示：3个文件读取出错，确定继续？
            _lblMessage.Text = string.Format("{0}：{1}{2}{3}读取出错，确定继续？",
                Active == "Tip" ? "提示" : Active, _items.Count, Unit, Noun);
        }
    }
}
