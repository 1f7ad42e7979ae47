// Stand-in for O.BizControl.BaseControl.OMsgBoxUtility (the host's message boxes, not available
// here): WinForms MessageBox. Call it on the UI thread; the callers marshal.
using System;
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
            return MessageBox.Show(owner, message, "确认", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
        }

        /// <summary>
        /// 警告并询问是/否，选“是”返回 true
        /// </summary>
        public static bool ShowWarningYesNo(IWin32Window owner, string message)
        {
            return MessageBox.Show(owner, message, "警告", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes;
        }
    }
}
