// Stand-in for DevExpress.XtraGrid (third-party grid library, not available here): a GridControl
// that shows a List<T> through a WinForms DataGridView in virtual mode, one column per public
// property of T, with per-cell display-text and style hooks, a focused row and tick boxes for
// writable bool properties.
using DevExpress.Utils;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace DevExpress.XtraGrid
{
    public class GridControl : UserControl, ISupportInitialize
    {
        private GridView _mainView;
        private object _dataSource;

        public GridControl()
        {
            Table = new DataGridView
            {
                Dock = DockStyle.Fill,
                VirtualMode = true,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                AllowUserToResizeRows = false,
                RowHeadersVisible = false,
                SelectionMode = DataGridViewSelectionMode.FullRowSelect,
                MultiSelect = false,
                BackgroundColor = System.Drawing.SystemColors.Window
            };
            // Rows high enough for a 10pt CJK font: Mono draws nothing in a cell too low for its line.
            Table.RowTemplate.Height = 24;
            Controls.Add(Table);
            ViewCollection = new List<BaseView>();
            EmbeddedNavigator = new ControlNavigator();
        }

        /// <summary>
        /// 实际显示数据的表格
        /// </summary>
        protected internal DataGridView Table { get; private set; }

        public BaseView MainView
        {
            get { return _mainView; }
            set
            {
                // Casts to GridView, so any other view type throws InvalidCastException here,
                // unlike DevExpress, where MainView accepts any BaseView.
                _mainView = (GridView)value;
                _mainView.Attach(Table);
            }
        }

        public List<BaseView> ViewCollection { get; private set; }

        public ControlNavigator EmbeddedNavigator { get; private set; }

        public bool UseDisabledStatePainter { get; set; }

        /// <summary>
        /// 绑定的 List&lt;T&gt;；列由 T 的属性生成
        /// </summary>
        public object DataSource
        {
            get { return _dataSource; }
            set
            {
                _dataSource = value;
                // Only a generic list gets columns, taken from its first type argument; an array,
                // a DataTable or a non-generic list shows nothing, unlike DevExpress, which binds
                // these too. Setting this before MainView throws here.
                _mainView.SetRows(value as IList);
            }
        }

        /// <summary>
        /// 重新读取同一个列表（列表在原处被修改后调用）
        /// </summary>
        public void RefreshDataSource()
        {
            _mainView.RefreshRows();
        }

        public void BeginInit()
        {
            SuspendLayout();
        }

        public void EndInit()
        {
            ResumeLayout();
        }
    }

    /// <summary>
    /// 表格内嵌的导航条（此处不显示，只保留其边距设置）
    /// </summary>
    public class ControlNavigator
    {
        public Padding Margin { get; set; }
    }
}

namespace DevExpress.XtraGrid.Columns
{
    public class GridColumn
    {
        public string FieldName { get; set; }

        public string Caption { get; set; }

        /// <summary>
        /// Copied to the table column only when columns are built, so changing it later does not
        /// resize the column, unlike DevExpress.
        /// </summary>
        public int Width { get; set; }

        public bool Visible
        {
            // Throws until the view has built this column, unlike DevExpress, where a column keeps
            // its own visibility.
            get { return TableColumn.Visible; }
            set { TableColumn.Visible = value; }
        }

        /// <summary>
        /// 列对应的行属性
        /// </summary>
        internal PropertyInfo Property { get; set; }

        internal DataGridViewColumn TableColumn { get; set; }

        /// <summary>
        /// 可由用户勾选（有 setter 的 bool 属性）
        /// </summary>
        internal bool Tick { get; set; }
    }
}

namespace DevExpress.XtraGrid.Views.Base
{
    public enum ShowFilterPanelMode
    {
        Default,
        ShowAlways,
        Never
    }

    public abstract class BaseView : Component
    {
        public string Name { get; set; }

        public GridControl GridControl { get; set; }
    }

    /// <summary>
    /// Carries no row handles, unlike DevExpress, whose arguments give the previous and new focused
    /// row handles; use GetFocusedRow instead.
    /// </summary>
    public class FocusedRowChangedEventArgs : EventArgs
    {
    }

    public delegate void FocusedRowChangedEventHandler(object sender, FocusedRowChangedEventArgs e);

    /// <summary>
    /// 一个单元格的显示文本；处理程序改写 DisplayText
    /// </summary>
    public class CustomColumnDisplayTextEventArgs : EventArgs
    {
        public CustomColumnDisplayTextEventArgs(GridColumn column, object value, int listSourceRowIndex)
        {
            Column = column;
            Value = value;
            ListSourceRowIndex = listSourceRowIndex;
            DisplayText = value == null ? string.Empty : value.ToString();
        }

        public GridColumn Column { get; private set; }

        public object Value { get; private set; }

        public int ListSourceRowIndex { get; private set; }

        public string DisplayText { get; set; }
    }
}

namespace DevExpress.XtraGrid.Views.Grid
{
    /// <summary>
    /// 一个单元格的外观；处理程序设置 Appearance 的字体和前景色
    /// </summary>
    public class RowCellStyleEventArgs : EventArgs
    {
        public RowCellStyleEventArgs(int rowHandle, GridColumn column)
        {
            RowHandle = rowHandle;
            Column = column;
            Appearance = new AppearanceObject();
        }

        public int RowHandle { get; private set; }

        public GridColumn Column { get; private set; }

        public AppearanceObject Appearance { get; private set; }
    }

    public class GridOptionsSelection
    {
        public bool MultiSelect { get; set; }
    }

    public class GridOptionsView
    {
        /// <summary>
        /// 此处没有过滤面板，只保留设置
        /// </summary>
        public ShowFilterPanelMode ShowFilterPanelMode { get; set; }

        public DefaultBoolean ShowHorizontalLines { get; set; }

        public DefaultBoolean ShowVerticalLines { get; set; }
    }

    /// <summary>
    /// The rows are the list items; row handle = list index. Text cells come from
    /// CustomColumnDisplayText, their look from RowCellStyle. FocusedRowChanged is raised whenever
    /// the row object under focus changes: the user moves, or the first row takes focus when data
    /// arrives.
    /// </summary>
    public class GridView : BaseView, ISupportInitialize
    {
        private DataGridView _table;
        private IList _rows;
        private Type _rowType;
        private object _focusedRow;

        public GridView()
        {
            OptionsSelection = new GridOptionsSelection();
            OptionsView = new GridOptionsView();
            Columns = new List<GridColumn>();
        }

        public GridOptionsSelection OptionsSelection { get; private set; }

        public GridOptionsView OptionsView { get; private set; }

        public List<GridColumn> Columns { get; private set; }

        public event FocusedRowChangedEventHandler FocusedRowChanged;

        public event EventHandler<CustomColumnDisplayTextEventArgs> CustomColumnDisplayText;

        public event EventHandler<RowCellStyleEventArgs> RowCellStyle;

        public object GetRow(int rowHandle)
        {
            return _rows != null && rowHandle >= 0 && rowHandle < _rows.Count ? _rows[rowHandle] : null;
        }

        public object GetFocusedRow()
        {
            return _table == null ? null : GetRow(_table.CurrentCellAddress.Y);
        }

        /// <summary>
        /// 选项在 EndInit 时才应用，这里无需暂停任何操作
        /// </summary>
        public void BeginInit()
        {
        }

        /// <summary>
        /// 应用设计器设置的选项
        /// </summary>
        public void EndInit()
        {
            _table.MultiSelect = OptionsSelection.MultiSelect;
            var horizontal = OptionsView.ShowHorizontalLines != DefaultBoolean.False;
            var vertical = OptionsView.ShowVerticalLines != DefaultBoolean.False;
            _table.CellBorderStyle = horizontal && vertical ? DataGridViewCellBorderStyle.Single
                : horizontal ? DataGridViewCellBorderStyle.SingleHorizontal
                : vertical ? DataGridViewCellBorderStyle.SingleVertical : DataGridViewCellBorderStyle.None;
        }

        /// <summary>
        /// 为行类型的一个公共属性建列（[Browsable(false)] 的不建）；返回 null 表示不显示
        /// </summary>
        protected virtual GridColumn CreateColumn(PropertyInfo property)
        {
            var browsable = property.GetCustomAttribute<BrowsableAttribute>();
            if (browsable != null && !browsable.Browsable)
            {
                return null;
            }
            var displayName = property.GetCustomAttribute<DisplayNameAttribute>();
            return new GridColumn
            {
                FieldName = property.Name,
                Caption = displayName != null ? displayName.DisplayName : property.Name,
                Width = 100
            };
        }

        protected virtual void OnCustomColumnDisplayText(CustomColumnDisplayTextEventArgs e)
        {
            if (CustomColumnDisplayText != null)
            {
                CustomColumnDisplayText(this, e);
            }
        }

        internal void Attach(DataGridView table)
        {
            _table = table;
            _table.CellValueNeeded += Table_CellValueNeeded;
            _table.CellFormatting += Table_CellFormatting;
            _table.CellClick += Table_CellClick;
            _table.CurrentCellChanged += (s, e) => CheckFocusedRow();
        }

        internal void SetRows(IList rows)
        {
            _rows = rows;
            var rowType = rows == null ? null : rows.GetType().GetGenericArguments().FirstOrDefault();
            if (rowType != _rowType)
            {
                _rowType = rowType;
                BuildColumns();
            }
            RefreshRows();
        }

        internal void RefreshRows()
        {
            var count = _rows == null || Columns.Count == 0 ? 0 : _rows.Count;
            if (_table.RowCount != count)
            {
                _table.RowCount = count;
            }
            if (count > 0 && _table.CurrentCell == null)
            {
                var first = _table.Columns.GetFirstColumn(DataGridViewElementStates.Visible);
                if (first != null)
                {
                    _table.CurrentCell = _table[first.Index, 0];
                }
            }
            _table.Invalidate();
            CheckFocusedRow();
        }

        private void BuildColumns()
        {
            _table.RowCount = 0;
            _table.Columns.Clear();
            Columns.Clear();
            if (_rowType == null)
            {
                return;
            }
            foreach (var property in _rowType.GetProperties())
            {
                var column = CreateColumn(property);
                if (column == null)
                {
                    continue;
                }
                var tick = property.PropertyType == typeof(bool);
                column.Property = property;
                column.TableColumn = tick ? (DataGridViewColumn)new DataGridViewCheckBoxColumn() : new DataGridViewTextBoxColumn();
                column.TableColumn.Name = column.FieldName;
                column.TableColumn.HeaderText = column.Caption;
                column.TableColumn.Width = column.Width;
                // Every column is unsortable and read-only here, unlike DevExpress, where
                // header-click sorting and cell editing are on by default; only writable bool
                // cells change, when clicked.
                column.TableColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
                column.TableColumn.ReadOnly = true;
                column.Tick = tick && property.CanWrite;
                _table.Columns.Add(column.TableColumn);
                Columns.Add(column);
            }
        }

        private void CheckFocusedRow()
        {
            var row = GetFocusedRow();
            if (row == _focusedRow)
            {
                return;
            }
            _focusedRow = row;
            if (FocusedRowChanged != null)
            {
                FocusedRowChanged(this, new FocusedRowChangedEventArgs());
            }
        }

        private void Table_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            var row = GetRow(e.RowIndex);
            if (row == null)
            {
                return;
            }
            var column = Columns[e.ColumnIndex];
            var value = column.Property.GetValue(row);
            if (value is bool)
            {
                e.Value = value;
                return;
            }
            var args = new CustomColumnDisplayTextEventArgs(column, value, e.RowIndex);
            OnCustomColumnDisplayText(args);
            e.Value = args.DisplayText;
        }

        /// <summary>
        /// 单击可勾选列的格子时切换该行的值
        /// </summary>
        private void Table_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            var row = GetRow(e.RowIndex);
            if (row == null || e.ColumnIndex < 0 || !Columns[e.ColumnIndex].Tick)
            {
                return;
            }
            var property = Columns[e.ColumnIndex].Property;
            property.SetValue(row, !(bool)property.GetValue(row));
            _table.InvalidateCell(e.ColumnIndex, e.RowIndex);
        }

        private void Table_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if (RowCellStyle == null || GetRow(e.RowIndex) == null || e.ColumnIndex < 0)
            {
                return;
            }
            var args = new RowCellStyleEventArgs(e.RowIndex, Columns[e.ColumnIndex]);
            RowCellStyle(this, args);
            if (args.Appearance.Font != null)
            {
                e.CellStyle.Font = args.Appearance.Font;
            }
            // Only the handler's font and fore colour are applied; a back colour set in Appearance
            // is ignored here, unlike DevExpress.
            if (!args.Appearance.ForeColor.IsEmpty)
            {
                e.CellStyle.ForeColor = args.Appearance.ForeColor;
                e.CellStyle.SelectionForeColor = args.Appearance.ForeColor;
            }
        }
    }
}
