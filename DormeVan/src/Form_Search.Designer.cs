namespace DormeVan
{
	partial class Form_Search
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form_Search));
			this.toolStrip_Main = new System.Windows.Forms.ToolStrip();
			this.Btn_broadcast = new System.Windows.Forms.ToolStripButton();
			this.btn_search_by_ip = new System.Windows.Forms.ToolStripButton();
			this.btn_search_stop = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.btn_search_config = new System.Windows.Forms.ToolStripButton();
			this.btn_web_cvt = new System.Windows.Forms.ToolStripButton();
			this.statusStrip_search = new System.Windows.Forms.StatusStrip();
			this.ProgressBar_search = new System.Windows.Forms.ToolStripProgressBar();
			this.splitContainer_search = new System.Windows.Forms.SplitContainer();
			this.splitContainer_table = new System.Windows.Forms.SplitContainer();
			this.dataGridView_devList = new System.Windows.Forms.DataGridView();
			this.textBox_msg = new System.Windows.Forms.TextBox();
			this.msg_box = new System.Windows.Forms.ToolStrip();
			this.btn_msg_clear = new System.Windows.Forms.ToolStripButton();
			this.btn_reset_default = new System.Windows.Forms.ToolStripButton();
			this.toolStrip_Main.SuspendLayout();
			this.statusStrip_search.SuspendLayout();
			this.splitContainer_search.Panel1.SuspendLayout();
			this.splitContainer_search.Panel2.SuspendLayout();
			this.splitContainer_search.SuspendLayout();
			this.splitContainer_table.Panel1.SuspendLayout();
			this.splitContainer_table.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dataGridView_devList)).BeginInit();
			this.msg_box.SuspendLayout();
			this.SuspendLayout();
			// 
			// toolStrip_Main
			// 
			this.toolStrip_Main.Enabled = false;
			this.toolStrip_Main.ImageScalingSize = new System.Drawing.Size(32, 32);
			this.toolStrip_Main.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.Btn_broadcast,
			this.btn_search_by_ip,
			this.btn_search_stop,
			this.toolStripSeparator1,
			this.btn_search_config,
			this.btn_reset_default,
			this.btn_web_cvt});
			this.toolStrip_Main.Location = new System.Drawing.Point(0, 0);
			this.toolStrip_Main.Name = "toolStrip_Main";
			this.toolStrip_Main.Size = new System.Drawing.Size(825, 39);
			this.toolStrip_Main.TabIndex = 0;
			this.toolStrip_Main.Text = "toolStrip1";
			// 
			// Btn_broadcast
			// 
			this.Btn_broadcast.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.Btn_broadcast.Image = ((System.Drawing.Image)(resources.GetObject("Btn_broadcast.Image")));
			this.Btn_broadcast.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.Btn_broadcast.Name = "Btn_broadcast";
			this.Btn_broadcast.Size = new System.Drawing.Size(36, 36);
			this.Btn_broadcast.Text = "toolStripButton2";
			this.Btn_broadcast.ToolTipText = "Broadcast Search";
			this.Btn_broadcast.Click += new System.EventHandler(this.Btn_broadcast_Click);
			// 
			// btn_search_by_ip
			// 
			this.btn_search_by_ip.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.btn_search_by_ip.Image = ((System.Drawing.Image)(resources.GetObject("btn_search_by_ip.Image")));
			this.btn_search_by_ip.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.btn_search_by_ip.Name = "btn_search_by_ip";
			this.btn_search_by_ip.Size = new System.Drawing.Size(36, 36);
			this.btn_search_by_ip.Text = "toolStripButton1";
			this.btn_search_by_ip.ToolTipText = "Search by IP";
			this.btn_search_by_ip.Click += new System.EventHandler(this.btn_search_by_ip_Click);
			// 
			// btn_search_stop
			// 
			this.btn_search_stop.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.btn_search_stop.Image = ((System.Drawing.Image)(resources.GetObject("btn_search_stop.Image")));
			this.btn_search_stop.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.btn_search_stop.Name = "btn_search_stop";
			this.btn_search_stop.Size = new System.Drawing.Size(36, 36);
			this.btn_search_stop.Text = "toolStripButton3";
			this.btn_search_stop.ToolTipText = "Stop Search";
			this.btn_search_stop.Click += new System.EventHandler(this.btn_search_stop_Click);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.Size = new System.Drawing.Size(6, 39);
			// 
			// btn_search_config
			// 
			this.btn_search_config.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.btn_search_config.Enabled = false;
			this.btn_search_config.Image = ((System.Drawing.Image)(resources.GetObject("btn_search_config.Image")));
			this.btn_search_config.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.btn_search_config.Name = "btn_search_config";
			this.btn_search_config.Size = new System.Drawing.Size(36, 36);
			this.btn_search_config.Text = "toolStripButton1";
			this.btn_search_config.ToolTipText = "Configure Device";
			this.btn_search_config.Click += new System.EventHandler(this.btn_search_config_Click);
			// 
			// btn_web_cvt
			// 
			this.btn_web_cvt.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.btn_web_cvt.Enabled = false;
			this.btn_web_cvt.Image = ((System.Drawing.Image)(resources.GetObject("btn_web_cvt.Image")));
			this.btn_web_cvt.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.btn_web_cvt.Name = "btn_web_cvt";
			this.btn_web_cvt.Size = new System.Drawing.Size(36, 36);
			this.btn_web_cvt.Text = "btn_web_cvt";
			this.btn_web_cvt.TextImageRelation = System.Windows.Forms.TextImageRelation.Overlay;
			this.btn_web_cvt.ToolTipText = "Convert Web Data";
			this.btn_web_cvt.Click += new System.EventHandler(this.btn_web_cvt_Click);
			// 
			// statusStrip_search
			// 
			this.statusStrip_search.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.ProgressBar_search});
			this.statusStrip_search.Location = new System.Drawing.Point(0, 400);
			this.statusStrip_search.Name = "statusStrip_search";
			this.statusStrip_search.Size = new System.Drawing.Size(825, 22);
			this.statusStrip_search.TabIndex = 2;
			this.statusStrip_search.Text = "statusStrip1";
			// 
			// ProgressBar_search
			// 
			this.ProgressBar_search.Name = "ProgressBar_search";
			this.ProgressBar_search.Size = new System.Drawing.Size(100, 16);
			this.ProgressBar_search.Step = 3;
			// 
			// splitContainer_search
			// 
			this.splitContainer_search.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainer_search.Location = new System.Drawing.Point(0, 39);
			this.splitContainer_search.Name = "splitContainer_search";
			this.splitContainer_search.Orientation = System.Windows.Forms.Orientation.Horizontal;
			// 
			// splitContainer_search.Panel1
			// 
			this.splitContainer_search.Panel1.Controls.Add(this.splitContainer_table);
			// 
			// splitContainer_search.Panel2
			// 
			this.splitContainer_search.Panel2.Controls.Add(this.textBox_msg);
			this.splitContainer_search.Panel2.Controls.Add(this.msg_box);
			this.splitContainer_search.Size = new System.Drawing.Size(825, 361);
			this.splitContainer_search.SplitterDistance = 270;
			this.splitContainer_search.SplitterWidth = 1;
			this.splitContainer_search.TabIndex = 3;
			// 
			// splitContainer_table
			// 
			this.splitContainer_table.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainer_table.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
			this.splitContainer_table.Location = new System.Drawing.Point(0, 0);
			this.splitContainer_table.Name = "splitContainer_table";
			this.splitContainer_table.Orientation = System.Windows.Forms.Orientation.Horizontal;
			// 
			// splitContainer_table.Panel1
			// 
			this.splitContainer_table.Panel1.Controls.Add(this.dataGridView_devList);
			this.splitContainer_table.Panel2Collapsed = true;
			this.splitContainer_table.Panel2MinSize = 22;
			this.splitContainer_table.Size = new System.Drawing.Size(825, 270);
			this.splitContainer_table.SplitterDistance = 247;
			this.splitContainer_table.SplitterWidth = 1;
			this.splitContainer_table.TabIndex = 0;
			// 
			// dataGridView_devList
			// 
			this.dataGridView_devList.AllowUserToAddRows = false;
			this.dataGridView_devList.AllowUserToDeleteRows = false;
			this.dataGridView_devList.AllowUserToResizeRows = false;
			this.dataGridView_devList.BackgroundColor = System.Drawing.SystemColors.ButtonFace;
			this.dataGridView_devList.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.dataGridView_devList.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.Sunken;
			this.dataGridView_devList.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dataGridView_devList.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dataGridView_devList.Location = new System.Drawing.Point(0, 0);
			this.dataGridView_devList.MultiSelect = false;
			this.dataGridView_devList.Name = "dataGridView_devList";
			this.dataGridView_devList.ReadOnly = true;
			this.dataGridView_devList.RowHeadersVisible = false;
			this.dataGridView_devList.RowTemplate.Height = 26;
			this.dataGridView_devList.RowTemplate.ReadOnly = true;
			this.dataGridView_devList.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.dataGridView_devList.ShowCellToolTips = false;
			this.dataGridView_devList.Size = new System.Drawing.Size(825, 270);
			this.dataGridView_devList.TabIndex = 0;
			this.dataGridView_devList.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView_devList_CellClick);
			this.dataGridView_devList.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView_devList_CellDoubleClick);
			// 
			// textBox_msg
			// 
			this.textBox_msg.Dock = System.Windows.Forms.DockStyle.Fill;
			this.textBox_msg.Location = new System.Drawing.Point(0, 25);
			this.textBox_msg.Multiline = true;
			this.textBox_msg.Name = "textBox_msg";
			this.textBox_msg.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.textBox_msg.Size = new System.Drawing.Size(825, 65);
			this.textBox_msg.TabIndex = 1;
			// 
			// msg_box
			// 
			this.msg_box.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.btn_msg_clear});
			this.msg_box.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
			this.msg_box.Location = new System.Drawing.Point(0, 0);
			this.msg_box.Name = "msg_box";
			this.msg_box.Size = new System.Drawing.Size(825, 25);
			this.msg_box.TabIndex = 0;
			// 
			// btn_msg_clear
			// 
			this.btn_msg_clear.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.btn_msg_clear.Image = ((System.Drawing.Image)(resources.GetObject("btn_msg_clear.Image")));
			this.btn_msg_clear.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.btn_msg_clear.Name = "btn_msg_clear";
			this.btn_msg_clear.Size = new System.Drawing.Size(23, 22);
			this.btn_msg_clear.Text = "toolStripButton1";
			this.btn_msg_clear.ToolTipText = "Clear message window";
			this.btn_msg_clear.Click += new System.EventHandler(this.btn_msg_clear_Click);
			// 
			// btn_reset_default
			// 
			this.btn_reset_default.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.btn_reset_default.Enabled = false;
			this.btn_reset_default.Image = ((System.Drawing.Image)(resources.GetObject("btn_reset_default.Image")));
			this.btn_reset_default.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.btn_reset_default.Name = "btn_reset_default";
			this.btn_reset_default.Size = new System.Drawing.Size(36, 36);
			this.btn_reset_default.Text = "btn_reset_default";
			this.btn_reset_default.ToolTipText = "Reset to Default";
			this.btn_reset_default.Click += new System.EventHandler(this.btn_reset_default_Click);
			// 
			// Form_Search
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.ClientSize = new System.Drawing.Size(825, 422);
			this.Controls.Add(this.splitContainer_search);
			this.Controls.Add(this.statusStrip_search);
			this.Controls.Add(this.toolStrip_Main);
			this.Font = new System.Drawing.Font("Segoe UI Symbol", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "Form_Search";
			this.Opacity = 0.96D;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Devices List";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form_Search_FormClosing);
			this.Shown += new System.EventHandler(this.Form_Search_Shown);
			this.toolStrip_Main.ResumeLayout(false);
			this.toolStrip_Main.PerformLayout();
			this.statusStrip_search.ResumeLayout(false);
			this.statusStrip_search.PerformLayout();
			this.splitContainer_search.Panel1.ResumeLayout(false);
			this.splitContainer_search.Panel2.ResumeLayout(false);
			this.splitContainer_search.Panel2.PerformLayout();
			this.splitContainer_search.ResumeLayout(false);
			this.splitContainer_table.Panel1.ResumeLayout(false);
			this.splitContainer_table.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.dataGridView_devList)).EndInit();
			this.msg_box.ResumeLayout(false);
			this.msg_box.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private System.Windows.Forms.ToolStrip toolStrip_Main;
		private System.Windows.Forms.ToolStripButton btn_search_by_ip;
		private System.Windows.Forms.ToolStripButton Btn_broadcast;
		private System.Windows.Forms.ToolStripButton btn_search_stop;
		private System.Windows.Forms.StatusStrip statusStrip_search;
		private System.Windows.Forms.ToolStripProgressBar ProgressBar_search;
		private System.Windows.Forms.SplitContainer splitContainer_search;
		private System.Windows.Forms.TextBox textBox_msg;
		private System.Windows.Forms.ToolStrip msg_box;
		private System.Windows.Forms.ToolStripButton btn_msg_clear;
		private System.Windows.Forms.SplitContainer splitContainer_table;
		private System.Windows.Forms.DataGridView dataGridView_devList;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.ToolStripButton btn_search_config;
		private System.Windows.Forms.ToolStripButton btn_web_cvt;
		private System.Windows.Forms.ToolStripButton btn_reset_default;
	}
}
