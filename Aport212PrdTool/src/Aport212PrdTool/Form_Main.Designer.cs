namespace Aport212PrdTool
{
    partial class Form_Main
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form_Main));
            this.splitContainer_main = new System.Windows.Forms.SplitContainer();
            this.splitContainer_tbl = new System.Windows.Forms.SplitContainer();
            this.dGridView_task = new System.Windows.Forms.DataGridView();
            this.Column1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column2 = new System.Windows.Forms.DataGridViewImageColumn();
            this.Column4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.panel_log = new System.Windows.Forms.Panel();
            this.txtBox_log = new System.Windows.Forms.TextBox();
            this.toolStrip_log = new System.Windows.Forms.ToolStrip();
            this.toolStripBtn_clear = new System.Windows.Forms.ToolStripButton();
            this.toolStripBtn_save = new System.Windows.Forms.ToolStripButton();
            this.btn_set = new System.Windows.Forms.Button();
            this.btn_run = new System.Windows.Forms.Button();
            this.imageList_run = new System.Windows.Forms.ImageList(this.components);
            this.update_timer = new System.Windows.Forms.Timer(this.components);
            this.imageList_task = new System.Windows.Forms.ImageList(this.components);
            this.splitContainer_main.Panel1.SuspendLayout();
            this.splitContainer_main.Panel2.SuspendLayout();
            this.splitContainer_main.SuspendLayout();
            this.splitContainer_tbl.Panel1.SuspendLayout();
            this.splitContainer_tbl.Panel2.SuspendLayout();
            this.splitContainer_tbl.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dGridView_task)).BeginInit();
            this.panel_log.SuspendLayout();
            this.toolStrip_log.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer_main
            // 
            this.splitContainer_main.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.splitContainer_main.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer_main.Location = new System.Drawing.Point(0, 0);
            this.splitContainer_main.Name = "splitContainer_main";
            // 
            // splitContainer_main.Panel1
            // 
            this.splitContainer_main.Panel1.Controls.Add(this.splitContainer_tbl);
            // 
            // splitContainer_main.Panel2
            // 
            this.splitContainer_main.Panel2.Controls.Add(this.btn_set);
            this.splitContainer_main.Panel2.Controls.Add(this.btn_run);
            this.splitContainer_main.Size = new System.Drawing.Size(693, 488);
            this.splitContainer_main.SplitterDistance = 573;
            this.splitContainer_main.SplitterWidth = 2;
            this.splitContainer_main.TabIndex = 0;
            // 
            // splitContainer_tbl
            // 
            this.splitContainer_tbl.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.splitContainer_tbl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer_tbl.Location = new System.Drawing.Point(0, 0);
            this.splitContainer_tbl.Name = "splitContainer_tbl";
            this.splitContainer_tbl.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer_tbl.Panel1
            // 
            this.splitContainer_tbl.Panel1.Controls.Add(this.dGridView_task);
            // 
            // splitContainer_tbl.Panel2
            // 
            this.splitContainer_tbl.Panel2.Controls.Add(this.panel_log);
            this.splitContainer_tbl.Size = new System.Drawing.Size(573, 488);
            this.splitContainer_tbl.SplitterDistance = 349;
            this.splitContainer_tbl.SplitterWidth = 2;
            this.splitContainer_tbl.TabIndex = 0;
            // 
            // dGridView_task
            // 
            this.dGridView_task.AllowUserToAddRows = false;
            this.dGridView_task.AllowUserToDeleteRows = false;
            this.dGridView_task.BackgroundColor = System.Drawing.SystemColors.ButtonFace;
            this.dGridView_task.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.dGridView_task.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.Sunken;
            this.dGridView_task.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dGridView_task.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Column1,
            this.Column2,
            this.Column4,
            this.Column3});
            this.dGridView_task.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dGridView_task.Location = new System.Drawing.Point(0, 0);
            this.dGridView_task.MultiSelect = false;
            this.dGridView_task.Name = "dGridView_task";
            this.dGridView_task.ReadOnly = true;
            this.dGridView_task.RowHeadersVisible = false;
            this.dGridView_task.RowTemplate.Height = 27;
            this.dGridView_task.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dGridView_task.Size = new System.Drawing.Size(569, 345);
            this.dGridView_task.TabIndex = 0;
            this.dGridView_task.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dGridView_task_CellDoubleClick);
            // 
            // Column1
            // 
            this.Column1.HeaderText = "Task";
            this.Column1.Name = "Column1";
            this.Column1.ReadOnly = true;
            // 
            // Column2
            // 
            this.Column2.HeaderText = "Status";
            this.Column2.Name = "Column2";
            this.Column2.ReadOnly = true;
            this.Column2.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.Column2.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Column2.Width = 80;
            // 
            // Column4
            // 
            this.Column4.HeaderText = "Item";
            this.Column4.Name = "Column4";
            this.Column4.ReadOnly = true;
            this.Column4.Width = 200;
            // 
            // Column3
            // 
            this.Column3.HeaderText = "Progress";
            this.Column3.Name = "Column3";
            this.Column3.ReadOnly = true;
            this.Column3.Width = 160;
            // 
            // panel_log
            // 
            this.panel_log.Controls.Add(this.txtBox_log);
            this.panel_log.Controls.Add(this.toolStrip_log);
            this.panel_log.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel_log.Location = new System.Drawing.Point(0, 0);
            this.panel_log.Name = "panel_log";
            this.panel_log.Size = new System.Drawing.Size(569, 133);
            this.panel_log.TabIndex = 0;
            // 
            // txtBox_log
            // 
            this.txtBox_log.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtBox_log.Location = new System.Drawing.Point(0, 29);
            this.txtBox_log.Multiline = true;
            this.txtBox_log.Name = "txtBox_log";
            this.txtBox_log.ReadOnly = true;
            this.txtBox_log.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txtBox_log.Size = new System.Drawing.Size(569, 104);
            this.txtBox_log.TabIndex = 1;
            // 
            // toolStrip_log
            // 
            this.toolStrip_log.BackColor = System.Drawing.SystemColors.GradientActiveCaption;
            this.toolStrip_log.ImageScalingSize = new System.Drawing.Size(22, 22);
            this.toolStrip_log.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripBtn_clear,
            this.toolStripBtn_save});
            this.toolStrip_log.Location = new System.Drawing.Point(0, 0);
            this.toolStrip_log.Name = "toolStrip_log";
            this.toolStrip_log.Size = new System.Drawing.Size(569, 29);
            this.toolStrip_log.TabIndex = 0;
            this.toolStrip_log.Text = "toolStrip1";
            // 
            // toolStripBtn_clear
            // 
            this.toolStripBtn_clear.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripBtn_clear.Image = ((System.Drawing.Image)(resources.GetObject("toolStripBtn_clear.Image")));
            this.toolStripBtn_clear.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripBtn_clear.Name = "toolStripBtn_clear";
            this.toolStripBtn_clear.Size = new System.Drawing.Size(26, 26);
            this.toolStripBtn_clear.Text = "toolStripButton1";
            // 
            // toolStripBtn_save
            // 
            this.toolStripBtn_save.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripBtn_save.Image = ((System.Drawing.Image)(resources.GetObject("toolStripBtn_save.Image")));
            this.toolStripBtn_save.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripBtn_save.Name = "toolStripBtn_save";
            this.toolStripBtn_save.Size = new System.Drawing.Size(26, 26);
            this.toolStripBtn_save.Text = "toolStripButton1";
            // 
            // btn_set
            // 
            this.btn_set.Image = ((System.Drawing.Image)(resources.GetObject("btn_set.Image")));
            this.btn_set.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btn_set.Location = new System.Drawing.Point(10, 351);
            this.btn_set.Name = "btn_set";
            this.btn_set.Size = new System.Drawing.Size(94, 94);
            this.btn_set.TabIndex = 1;
            this.btn_set.Text = "Settings";
            this.btn_set.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.btn_set.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btn_set.UseVisualStyleBackColor = true;
            this.btn_set.Click += new System.EventHandler(this.btn_set_Click);
            // 
            // btn_run
            // 
            this.btn_run.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btn_run.ImageIndex = 1;
            this.btn_run.ImageList = this.imageList_run;
            this.btn_run.Location = new System.Drawing.Point(10, 48);
            this.btn_run.Name = "btn_run";
            this.btn_run.Size = new System.Drawing.Size(94, 94);
            this.btn_run.TabIndex = 0;
            this.btn_run.Text = "Stop";
            this.btn_run.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.btn_run.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btn_run.UseVisualStyleBackColor = true;
            this.btn_run.Click += new System.EventHandler(this.btn_run_Click);
            // 
            // imageList_run
            // 
            this.imageList_run.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList_run.ImageStream")));
            this.imageList_run.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList_run.Images.SetKeyName(0, "lockstart_64x64.png");
            this.imageList_run.Images.SetKeyName(1, "lockstart_red_64x64.png");
            // 
            // update_timer
            // 
            this.update_timer.Interval = 1000;
            this.update_timer.Tick += new System.EventHandler(this.update_timer_Tick);
            // 
            // imageList_task
            // 
            this.imageList_task.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList_task.ImageStream")));
            this.imageList_task.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList_task.Images.SetKeyName(0, "Clear_64x64.png");
            this.imageList_task.Images.SetKeyName(1, "arrow_right.png");
            this.imageList_task.Images.SetKeyName(2, "right_32x32.png");
            this.imageList_task.Images.SetKeyName(3, "error_32x32.png");
            // 
            // Form_Main
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(693, 488);
            this.Controls.Add(this.splitContainer_main);
            this.Font = new System.Drawing.Font("Segoe UI Symbol", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "Form_Main";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "SAM4E Product Tool";
            this.splitContainer_main.Panel1.ResumeLayout(false);
            this.splitContainer_main.Panel2.ResumeLayout(false);
            this.splitContainer_main.ResumeLayout(false);
            this.splitContainer_tbl.Panel1.ResumeLayout(false);
            this.splitContainer_tbl.Panel2.ResumeLayout(false);
            this.splitContainer_tbl.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dGridView_task)).EndInit();
            this.panel_log.ResumeLayout(false);
            this.panel_log.PerformLayout();
            this.toolStrip_log.ResumeLayout(false);
            this.toolStrip_log.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.SplitContainer splitContainer_main;
        private System.Windows.Forms.SplitContainer splitContainer_tbl;
        private System.Windows.Forms.DataGridView dGridView_task;
        private System.Windows.Forms.Panel panel_log;
        private System.Windows.Forms.ToolStrip toolStrip_log;
        private System.Windows.Forms.ToolStripButton toolStripBtn_clear;
        private System.Windows.Forms.ToolStripButton toolStripBtn_save;
        private System.Windows.Forms.Button btn_run;
        private System.Windows.Forms.ImageList imageList_run;
        private System.Windows.Forms.TextBox txtBox_log;
        private System.Windows.Forms.Timer update_timer;
        private System.Windows.Forms.ImageList imageList_task;
        private System.Windows.Forms.Button btn_set;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column1;
        private System.Windows.Forms.DataGridViewImageColumn Column2;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column4;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column3;

    }
}
