namespace O.Menu.Manage.HistoryImport
{
    partial class HistoryLogView
    {
        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.grdLog = new O.BizControl.GridControls.OGridControl();
            this.grdvLog = new O.BizControl.GridControls.OGridView();
            ((System.ComponentModel.ISupportInitialize)(this.grdLog)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdvLog)).BeginInit();
            this.SuspendLayout();
            // 
            // grdLog
            // 
            this.grdLog.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grdLog.HeaderLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(68)))), ((int)(((byte)(68)))), ((int)(((byte)(68)))));
            this.grdLog.Location = new System.Drawing.Point(0, 0);
            this.grdLog.MainView = this.grdvLog;
            this.grdLog.Name = "grdLog";
            this.grdLog.Size = new System.Drawing.Size(841, 525);
            this.grdLog.TabIndex = 1;
            this.grdLog.UseDisabledStatePainter = false;
            this.grdLog.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.grdvLog});
            this.grdLog.RefreshData += new System.EventHandler<System.EventArgs>(this.grdLog_RefreshData);
            // 
            // grdvLog
            // 
            this.grdvLog.GridControl = this.grdLog;
            this.grdvLog.GridViewName = "grdvLog";
            this.grdvLog.Name = "grdvLog";
            this.grdvLog.OptionsView.ShowFilterPanelMode = DevExpress.XtraGrid.Views.Base.ShowFilterPanelMode.Never;
            this.grdvLog.RefreshDataAction = null;
            // 
            // HistoryLogView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.grdLog);
            this.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.Name = "HistoryLogView";
            this.Size = new System.Drawing.Size(841, 525);
            ((System.ComponentModel.ISupportInitialize)(this.grdLog)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdvLog)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private BizControl.GridControls.OGridControl grdLog;
        private BizControl.GridControls.OGridView grdvLog;
    }
}
