using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using O.BizControl.GridControls;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace O.Menu.Manage.Common
{
    /// <summary>
    /// 明细表格：上方一条显示导入路径和条数，下方是表格；加载中时提示盖住表格。
    /// CustomColumnDisplayText 和 RowCellStyle 逐个单元格引发，sender 是该行的行对象。
    /// </summary>
    public class DataGrid : UserControl
    {
        private readonly OGridControl _grid;
        private readonly OGridView _view;
        private readonly Panel _strip;
        private readonly Label _lblCount;
        private readonly Label _lblLoading;
        private List<string> _hiddleColumns;
        private string _importPath;
        private bool _pathVisible = true;
        private int _totalCount;
        private int _successCount;

        public DataGrid()
        {
            _grid = new OGridControl();
            _view = new OGridView();
            _grid.MainView = _view;
            _view.GridControl = _grid;
            _grid.Dock = DockStyle.Fill;
            _view.CustomColumnDisplayText += (s, e) =>
            {
                if (CustomColumnDisplayText != null)
                {
                    CustomColumnDisplayText(_view.GetRow(e.ListSourceRowIndex), e);
                }
            };
            _view.RowCellStyle += (s, e) =>
            {
                if (RowCellStyle != null)
                {
                    RowCellStyle(_view.GetRow(e.RowHandle), e);
                }
            };
            _lblLoading = new Label
            {
                Dock = DockStyle.Fill,
                Text = "正在加载数据，请稍候……",
                TextAlign = ContentAlignment.MiddleCenter,
                BackColor = SystemColors.Window,
                Visible = false
            };
            _grid.Controls.Add(_lblLoading);
            _lblCount = new Label { Dock = DockStyle.Right, AutoSize = true, Padding = new Padding(0, 6, 0, 0) };
            _strip = new Panel { Dock = DockStyle.Top, Height = 26 };
            _strip.Controls.Add(_lblCount);
            // 路径自己画在一行里：长路径不换行，超出的部分被右侧条数盖住
            _strip.Paint += (s, e) =>
            {
                if (_pathVisible)
                {
                    e.Graphics.DrawString("导入路径：" + _importPath, Font, SystemBrushes.ControlText, 2, 5);
                }
            };
            Controls.Add(_grid);
            Controls.Add(_strip);
            // 不随所在页的深色背景
            BackColor = SystemColors.Control;
            ShowCount();
        }

        public event EventHandler<CustomColumnDisplayTextEventArgs> CustomColumnDisplayText;

        public event EventHandler<RowCellStyleEventArgs> RowCellStyle;

        /// <summary>
        /// 绑定的 List&lt;T&gt;；在原处修改后调用 RefreshData
        /// </summary>
        public object DataSource
        {
            get { return _grid.DataSource; }
            set
            {
                _grid.DataSource = value;
                HideColumns();
            }
        }

        public string GridViewName
        {
            get { return _view.GridViewName; }
            set { _view.GridViewName = value; }
        }

        /// <summary>
        /// 不显示的列（属性名）；null 表示全部显示
        /// </summary>
        public List<string> HiddleColumns
        {
            get { return _hiddleColumns; }
            set
            {
                _hiddleColumns = value;
                HideColumns();
            }
        }

        public string ImportPath
        {
            get { return _importPath; }
            set
            {
                _importPath = value;
                _strip.Invalidate();
            }
        }

        public bool PathVisible
        {
            get { return _pathVisible; }
            set
            {
                _pathVisible = value;
                _strip.Invalidate();
            }
        }

        public int TotalCount
        {
            get { return _totalCount; }
            set
            {
                _totalCount = value;
                ShowCount();
            }
        }

        public int SuccessCount
        {
            get { return _successCount; }
            set
            {
                _successCount = value;
                ShowCount();
            }
        }

        /// <summary>
        /// 重新读取数据源列表
        /// </summary>
        public void RefreshData()
        {
            _grid.RefreshDataSource();
        }

        public void ShowLoadingPanel()
        {
            _lblLoading.Visible = true;
            _lblLoading.BringToFront();
        }

        public void HideLoadingPanel()
        {
            _lblLoading.Visible = false;
        }

        private void HideColumns()
        {
            foreach (var column in _view.Columns)
            {
                column.Visible = _hiddleColumns == null || !_hiddleColumns.Contains(column.FieldName);
            }
        }

        private void ShowCount()
        {
            _lblCount.Text = string.Format("总数：{0}　成功：{1}", _totalCount, _successCount);
        }
    }
}
