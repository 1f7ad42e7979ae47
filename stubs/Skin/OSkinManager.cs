// Stand-in for O.Common.Skin (the host's skin library, not available here): the named colour
// set, the shared font and the status text colours, plus the global open-animation switch.
using System.Drawing;
using System.Windows.Forms;

namespace O.Common.Skin
{
    public static class OSkinManager
    {
        public enum ColorSetEnum
        {
            EditableValue,
            NoEditableValue,
            BrightLightGreen,
            White,
            BrightYellow,
            Blue,
            BrightOrange,
            BrightBlue,
            Financial_Stock,
            Basic_Amount,
            Basic_Price,
            Basic_Funds,
            Basic_Description,
            StockRise,
            StockFall,
            StockUnChange,
            分隔线
        }

        public static class FontPools
        {
            public static readonly Font MicrosoftYaHei10 = new Font("Microsoft YaHei", 10F);
        }

        public static class ColorAdapter
        {
            public static readonly Color 交易状态文字_正在进行中 = Color.DarkOrange;
            public static readonly Color 交易状态文字_完成 = Color.ForestGreen;
            public static readonly Color 交易状态文字_失败禁止 = Color.Red;
        }
    }

    /// <summary>
    /// 控件打开动画的全局开关；设置期间新建的控件按动画方式显示（此处不播放动画）
    /// </summary>
    public static class OAnimationWinControl
    {
        public static bool IsAnimationShow { get; set; }

        /// <summary>
        /// 控件此刻是否按动画方式显示：开关已打开且控件尚未显示出来
        /// </summary>
        public static bool IsShowAnimation(Control control)
        {
            return IsAnimationShow && !control.IsHandleCreated;
        }
    }
}
