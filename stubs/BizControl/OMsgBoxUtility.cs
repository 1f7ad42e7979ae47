// Stand-in for O.BizControl.BaseControl.OMsgBoxUtility (the host's message boxes, not available
// here): WinForms MessageBox, and for the yes/no questions a small form of its own, since Mono's
// MessageBox labels its buttons in English and the host asks 是/否. Call it on the UI thread; the
// callers marshal.
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace O.BizControl.BaseControl
{
    public static class OMsgBoxUtility
    {
        public static void ShowTips(IWin32Window owner, string message)
        {
            MessageBox.Show(owner, message, "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        public static void ShowWarning(IWin32Window owner, string message)
        {
            MessageBox.Show(owner, message, "警告", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        /// <summary>
        /// 显示异常信息；showInner 为 true 时逐行附上各层内部异常的信息
        /// </summary>
        public static void ShowException(IWin32Window owner, Exception exception, bool showInner)
        {
            var text = new StringBuilder(exception.Message);
            for (var inner = exception.InnerException; showInner && inner != null; inner = inner.InnerException)
            {
                text.AppendLine().Append(inner.Message);
            }
            MessageBox.Show(owner, text.ToString(), "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// 询问是/否，选“是”返回 true
        /// </summary>
        public static bool ShowConfirmYesNo(IWin32Window owner, string message)
        {
            return AskYesNo(owner, message, "确认");
        }

        /// <summary>
        /// 警告并询问是/否，选“是”返回 true
        /// </summary>
        public static bool ShowWarningYesNo(IWin32Window owner, string message)
        {
            return AskYesNo(owner, message, "警告");
        }

        private static bool AskYesNo(IWin32Window owner, string message, string caption)
        {
            using (var form = new Form { Text = caption, ClientSize = new Size(420, 130), FormBorderStyle = FormBorderStyle.FixedDialog,
                StartPosition = FormStartPosition.CenterParent, MaximizeBox = false, MinimizeBox = false, ShowInTaskbar = false })
            {
                var yes = new Button { Text = "是", DialogResult = DialogResult.Yes, Location = new Point(220, 88), Size = new Size(80, 28) };
                var no = new Button { Text = "否", DialogResult = DialogResult.No, Location = new Point(310, 88), Size = new Size(80, 28) };
                form.Controls.Add(new Label { Text = message, Location = new Point(20, 20), Size = new Size(380, 60) });
                form.Controls.Add(yes);
                form.Controls.Add(no);
                form.AcceptButton = yes;
                form.CancelButton = no;
                return form.ShowDialog(owner) == DialogResult.Yes;
            }
        }
    }
}
