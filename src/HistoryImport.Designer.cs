namespace O.Menu.Manage.HistoryImport
{
    partial class HistoryImport
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.tctlMenu = new O.BizControl.BaseControl.ODevTabControl();
            this.tabPageImport = new DevExpress.XtraTab.XtraTabPage();
            this.tabPageLog = new DevExpress.XtraTab.XtraTabPage();
            ((System.ComponentModel.ISupportInitialize)(this.tctlMenu)).BeginInit();
            this.tctlMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // tctlMenu
            // 
            this.tctlMenu.Cursor = System.Windows.Forms.Cursors.Default;
            this.tctlMenu.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tctlMenu.Location = new System.Drawing.Point(0, 0);
            this.tctlMenu.Name = "tctlMenu";
            this.tctlMenu.SelectedTabPage = this.tabPageImport;
            this.tctlMenu.Size = new System.Drawing.Size(968, 555);
            this.tctlMenu.TabControlName = "HistoryImport";
            this.tctlMenu.TabIndex = 0;
            this.tctlMenu.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this.tabPageImport,
            this.tabPageLog});
            this.tctlMenu.SelectedPageChanged += new DevExpress.XtraTab.TabPageChangedEventHandler(this.tctlMenu_SelectedPageChanged);
            // 
            // tabPageImport
            // 
            this.tabPageImport.Name = "tabPageImport";
            this.tabPageImport.Size = new System.Drawing.Size(968, 514);
            this.tabPageImport.Text = "导入";
            // 
            // tabPageLog
            // 
            this.tabPageLog.Name = "tabPageLog";
            this.tabPageLog.Size = new System.Drawing.Size(968, 514);
            this.tabPageLog.Text = "导入日志";
            // 
            // HistoryImport
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tctlMenu);
            this.Name = "HistoryImport";
            this.Size = new System.Drawing.Size(968, 555);
            ((System.ComponentModel.ISupportInitialize)(this.tctlMenu)).EndInit();
            this.tctlMenu.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private O.BizControl.BaseControl.ODevTabControl tctlMenu;
        private DevExpress.XtraTab.XtraTabPage tabPageImport;
        private DevExpress.XtraTab.XtraTabPage tabPageLog;
    }
}
