// Stand-in for DevExpress.Utils (third-party UI library, not available here): the tri-state
// option value and the cell appearance that style handlers fill in.
using System.Drawing;

namespace DevExpress.Utils
{
    public enum DefaultBoolean
    {
        Default,
        True,
        False
    }

    /// <summary>
    /// 单元格外观：处理程序设置的字体和前景色（未设置时为 null / Color.Empty）
    /// </summary>
    public class AppearanceObject
    {
        public Font Font { get; set; }

        public Color ForeColor { get; set; }
    }
}
