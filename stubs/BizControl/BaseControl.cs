// Stand-in for O.BizControl.BaseControl (the host's control library, not available here): the
// plug-in menu base, the tab control and the styled WinForms controls the views are built from.
// Style values are kept as data; the controls look like plain WinForms controls.
using DevExpress.XtraTab;
using HSUCF.Core;
using O.Common.Skin;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace O.BizControl.BaseControl
{
    public class OUserControl : UserControl
    {
    }

    /// <summary>
    /// 插件菜单：宿主关闭前经 PluginClosing 询问 OnPluginClosing（可取消），刷新时调用 RefreshData
    /// </summary>
    public class OMenuBase : UserControl
    {
        /// <summary>
        /// 宿主关闭插件前调用；返回 true 表示插件取消了关闭
        /// </summary>
        public bool PluginClosing()
        {
            var e = new PluginOperEventArgs();
            OnPluginClosing(e);
            return e.Cancel;
        }

        protected virtual void OnPluginClosing(PluginOperEventArgs e)
        {
        }

        public virtual void RefreshData()
        {
        }
    }

    public class ODevTabControl : XtraTabControl
    {
        public string TabControlName { get; set; }
    }

    public class OTabControl : TabControl, ISupportInitialize
    {
        public void BeginInit()
        {
            SuspendLayout();
        }

        public void EndInit()
        {
            ResumeLayout();
        }
    }

    public class OPanel : Panel
    {
        public PnlBackColorEnum BackColorStyle { get; set; }
    }

    /// <summary>
    /// 分隔线
    /// </summary>
    public class OSeparateLabel : Label
    {
        public OSeparateLabel()
        {
            AutoSize = false;
            BackColor = Color.Silver;
        }

        public bool UseBorderColorStyle { get; set; }

        public SeparateStyle SeparateStyle { get; set; }
    }

    public class OCheckBox : CheckBox
    {
        public OCheckBoxColorStyle CheckBoxColorStyle { get; set; }
    }

    public class OFlatButton : Button
    {
        public FlatButtonStyleEx ButtonStyleEx { get; set; }
    }

    /// <summary>
    /// 图标按钮；Setting 样式画一个齿轮“⚙”
    /// </summary>
    public class OButton : Button
    {
        public OButtonStyle ButtonStyle { get; set; }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (ButtonStyle == OButtonStyle.Setting)
            {
                // Drawn at a point: Mono draws no text that does not fit a small button.
                var size = e.Graphics.MeasureString("⚙", Font);
                using (var brush = new SolidBrush(ForeColor))
                {
                    e.Graphics.DrawString("⚙", Font, brush, (Width - size.Width) / 2, (Height - size.Height) / 2);
                }
            }
        }
    }

    public class OSplitter : Splitter
    {
        public OSkinManager.ColorSetEnum SplitColorStyle { get; set; }
    }

    public enum PnlBackColorEnum
    {
        Content
    }

    public enum SeparateStyle
    {
        Thick
    }

    public enum OCheckBoxColorStyle
    {
        Normal
    }

    public enum FlatButtonStyleEx
    {
        Default,
        Highlight
    }

    public enum OButtonStyle
    {
        Setting
    }
}
