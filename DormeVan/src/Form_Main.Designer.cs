namespace DormeVan
{
    partial class Form_Main
    {
        /// <summary>
        /// 設計工具所需的變數。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清除任何使用中的資源。
        /// </summary>
        /// <param name="disposing">如果應該處置受控資源則為 true，否則為 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form 設計工具產生的程式碼

        /// <summary>
        /// 此為設計工具支援所需的方法 - 請勿使用程式碼編輯器修改
        /// 這個方法的內容。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form_Main));
            this.toolStrip_Main = new System.Windows.Forms.ToolStrip();
            this.tBtn_search = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.tBtn_modbus_test = new System.Windows.Forms.ToolStripButton();
            this.tBtn_modbus_usrtest = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.Btn_bp_unlock = new System.Windows.Forms.ToolStripButton();
            this.Btn_bp_lock = new System.Windows.Forms.ToolStripButton();
            this.tBtn_log = new System.Windows.Forms.ToolStripButton();
            this.toolStrip_Main.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip_Main
            // 
            this.toolStrip_Main.Enabled = false;
            this.toolStrip_Main.ImageScalingSize = new System.Drawing.Size(64, 64);
            this.toolStrip_Main.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tBtn_search,
            this.toolStripSeparator1,
            this.tBtn_modbus_test,
            this.tBtn_modbus_usrtest,
            this.toolStripSeparator2,
            this.tBtn_log,
            this.Btn_bp_unlock,
            this.Btn_bp_lock});
            this.toolStrip_Main.Location = new System.Drawing.Point(0, 0);
            this.toolStrip_Main.Name = "toolStrip_Main";
            this.toolStrip_Main.Size = new System.Drawing.Size(564, 71);
            this.toolStrip_Main.TabIndex = 1;
            this.toolStrip_Main.Text = "toolStrip1";
            this.toolStrip_Main.DoubleClick += new System.EventHandler(this.toolStrip_Main_DoubleClick);
            // 
            // tBtn_search
            // 
            this.tBtn_search.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tBtn_search.Image = ((System.Drawing.Image)(resources.GetObject("tBtn_search.Image")));
            this.tBtn_search.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tBtn_search.Name = "tBtn_search";
            this.tBtn_search.Size = new System.Drawing.Size(68, 68);
            this.tBtn_search.Text = "toolStripButton1";
            this.tBtn_search.ToolTipText = "Search Device";
            this.tBtn_search.Click += new System.EventHandler(this.tBtn_search_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 71);
            // 
            // tBtn_modbus_test
            // 
            this.tBtn_modbus_test.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tBtn_modbus_test.Image = ((System.Drawing.Image)(resources.GetObject("tBtn_modbus_test.Image")));
            this.tBtn_modbus_test.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tBtn_modbus_test.Name = "tBtn_modbus_test";
            this.tBtn_modbus_test.Size = new System.Drawing.Size(68, 68);
            this.tBtn_modbus_test.ToolTipText = "Modbus Test";
            this.tBtn_modbus_test.Click += new System.EventHandler(this.toolStripButton1_Click);
            // 
            // tBtn_modbus_usrtest
            // 
            this.tBtn_modbus_usrtest.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tBtn_modbus_usrtest.Image = ((System.Drawing.Image)(resources.GetObject("tBtn_modbus_usrtest.Image")));
            this.tBtn_modbus_usrtest.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tBtn_modbus_usrtest.Name = "tBtn_modbus_usrtest";
            this.tBtn_modbus_usrtest.Size = new System.Drawing.Size(68, 68);
            this.tBtn_modbus_usrtest.ToolTipText = "Modbus User Define Test";
            this.tBtn_modbus_usrtest.Click += new System.EventHandler(this.tBtn_modbus_usrtest_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 71);
            // 
            // Btn_bp_unlock
            // 
            this.Btn_bp_unlock.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.Btn_bp_unlock.Image = ((System.Drawing.Image)(resources.GetObject("Btn_bp_unlock.Image")));
            this.Btn_bp_unlock.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.Btn_bp_unlock.Name = "Btn_bp_unlock";
            this.Btn_bp_unlock.Size = new System.Drawing.Size(68, 68);
            this.Btn_bp_unlock.Text = "toolStripButton1";
            this.Btn_bp_unlock.Visible = false;
            // 
            // Btn_bp_lock
            // 
            this.Btn_bp_lock.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.Btn_bp_lock.Image = ((System.Drawing.Image)(resources.GetObject("Btn_bp_lock.Image")));
            this.Btn_bp_lock.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.Btn_bp_lock.Name = "Btn_bp_lock";
            this.Btn_bp_lock.Size = new System.Drawing.Size(68, 68);
            this.Btn_bp_lock.Text = "toolStripButton1";
            this.Btn_bp_lock.Visible = false;
            // 
            // tBtn_log
            // 
            this.tBtn_log.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tBtn_log.Image = ((System.Drawing.Image)(resources.GetObject("tBtn_log.Image")));
            this.tBtn_log.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tBtn_log.Name = "tBtn_log";
            this.tBtn_log.Size = new System.Drawing.Size(68, 68);
            this.tBtn_log.Text = "Log";
            this.tBtn_log.Click += new System.EventHandler(this.tBtn_log_Click);
            // 
            // Form_Main
            // 
            this.AllowDrop = true;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.ClientSize = new System.Drawing.Size(564, 401);
            this.Controls.Add(this.toolStrip_Main);
            this.Font = new System.Drawing.Font("Segoe UI Symbol", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.IsMdiContainer = true;
            this.KeyPreview = true;
            this.Name = "Form_Main";
            this.Opacity = 0.9D;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Manager Utility 2.51";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form_Main_FormClosing);
            this.DragEnter += new System.Windows.Forms.DragEventHandler(this.Form_Main_DragEnter);
            this.toolStrip_Main.ResumeLayout(false);
            this.toolStrip_Main.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ToolStrip toolStrip_Main;
        private System.Windows.Forms.ToolStripButton tBtn_search;
        private System.Windows.Forms.ToolStripButton Btn_bp_lock;
        private System.Windows.Forms.ToolStripButton Btn_bp_unlock;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripButton tBtn_modbus_test;
        private System.Windows.Forms.ToolStripButton tBtn_modbus_usrtest;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton tBtn_log;
    }
}
