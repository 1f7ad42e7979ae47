// Stand-in for O.BizControl.GridControls (the host's grid library, not available here): the
// product's grid over the DevExpress stand-in, and the column attributes its row models carry.
// A property is a column only when marked [Browsable(true)]; [DisplayName] gives the header,
// [ColumnWidth] the width and [CellNumberDisplayFormat] the text. Colours and fonts are kept as
// data.
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using O.Common.Public;
using O.Common.Skin;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;

namespace O.BizControl.GridControls
{
    /// <summary>
    /// 表格；右键菜单“刷新”引发 RefreshData
    /// </summary>
    public class OGridControl : GridControl
    {
        public OGridControl()
        {
            var menu = new ContextMenuStrip();
            menu.Items.Add("刷新", null, (s, e) =>
            {
                if (RefreshData != null)
                {
                    RefreshData(this, EventArgs.Empty);
                }
            });
            Table.ContextMenuStrip = menu;
        }

        public Color HeaderLineColor { get; set; }

        public bool IsDrawBottomLine { get; set; }

        public event EventHandler<EventArgs> RefreshData;
    }

    public class OGridView : GridView
    {
        public string GridViewName { get; set; }

        public Action RefreshDataAction { get; set; }

        /// <summary>
        /// 行模型逐个属性标注 Browsable；未标注的属性（如 BatchId）是内部字段，不显示
        /// </summary>
        protected override GridColumn CreateColumn(PropertyInfo property)
        {
            if (property.GetCustomAttribute<BrowsableAttribute>() == null)
            {
                return null;
            }
            var column = base.CreateColumn(property);
            var width = property.GetCustomAttribute<ColumnWidthAttribute>();
            if (column != null && width != null)
            {
                column.Width = width.Width;
            }
            return column;
        }

        /// <summary>
        /// 数字列按 CellNumberDisplayFormat 的格式显示（EmptyZero：0 显示为空），再交给处理程序
        /// </summary>
        protected override void OnCustomColumnDisplayText(CustomColumnDisplayTextEventArgs e)
        {
            var format = e.Column.Property.GetCustomAttribute<CellNumberDisplayFormatAttribute>();
            decimal number;
            if (format != null && decimal.TryParse(Convert.ToString(e.Value, CultureInfo.InvariantCulture),
                NumberStyles.Float, CultureInfo.InvariantCulture, out number))
            {
                e.DisplayText = number == 0 && format.DisplayFormat == NumberDisplayFormat.EmptyZero
                    ? string.Empty : string.Format(format.Format, number);
            }
            base.OnCustomColumnDisplayText(e);
        }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class ColumnWidthAttribute : Attribute
    {
        public ColumnWidthAttribute(int width)
        {
            Width = width;
        }

        public int Width { get; private set; }
    }

    /// <summary>
    /// 列的颜色（一个，或四个）
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ColumnColorAttribute : Attribute
    {
        public ColumnColorAttribute(params OSkinManager.ColorSetEnum[] colors)
        {
            Colors = colors;
        }

        public OSkinManager.ColorSetEnum[] Colors { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class ColumnFontAttribute : Attribute
    {
        public ColumnFontAttribute(bool bold = false)
        {
            Bold = bold;
        }

        public bool Bold { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class CellNumberDisplayFormatAttribute : Attribute
    {
        public CellNumberDisplayFormatAttribute(NumberDisplayFormat displayFormat, string format)
        {
            DisplayFormat = displayFormat;
            Format = format;
        }

        public CellNumberDisplayFormatAttribute(NumberDisplayFormat displayFormat, string format, RoundMode roundMode)
            : this(displayFormat, format)
        {
            RoundMode = roundMode;
        }

        public NumberDisplayFormat DisplayFormat { get; private set; }

        /// <summary>
        /// 格式串，如 "{0:N2}"
        /// </summary>
        public string Format { get; private set; }

        public RoundMode RoundMode { get; private set; }
    }

    /// <summary>
    /// 按数值与阈值比较取色：大于、小于、等于
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class CellDisplayColorAttribute : Attribute
    {
        public CellDisplayColorAttribute(int threshold, OSkinManager.ColorSetEnum above, OSkinManager.ColorSetEnum below,
            OSkinManager.ColorSetEnum equal)
        {
            Threshold = threshold;
            Above = above;
            Below = below;
            Equal = equal;
        }

        public int Threshold { get; private set; }

        public OSkinManager.ColorSetEnum Above { get; private set; }

        public OSkinManager.ColorSetEnum Below { get; private set; }

        public OSkinManager.ColorSetEnum Equal { get; private set; }
    }
}
