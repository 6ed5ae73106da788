namespace DormeVan
{
    partial class Dlg_log_file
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
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.btn_log_browse = new System.Windows.Forms.Button();
            this.txtBox_log = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.btn_log_clear = new System.Windows.Forms.Button();
            this.btn_log_dwn = new System.Windows.Forms.Button();
            this.saveFileDlg_log = new System.Windows.Forms.SaveFileDialog();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.btn_log_browse);
            this.groupBox1.Controls.Add(this.txtBox_log);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Location = new System.Drawing.Point(12, -1);
            this.groupBox1.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.groupBox1.Size = new System.Drawing.Size(345, 149);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            // 
            // btn_log_browse
            // 
            this.btn_log_browse.Location = new System.Drawing.Point(215, 101);
            this.btn_log_browse.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.btn_log_browse.Name = "btn_log_browse";
            this.btn_log_browse.Size = new System.Drawing.Size(103, 32);
            this.btn_log_browse.TabIndex = 2;
            this.btn_log_browse.Text = "Browse...";
            this.btn_log_browse.UseVisualStyleBackColor = true;
            this.btn_log_browse.Click += new System.EventHandler(this.btn_log_browse_Click);
            // 
            // txtBox_log
            // 
            this.txtBox_log.Location = new System.Drawing.Point(25, 55);
            this.txtBox_log.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.txtBox_log.Name = "txtBox_log";
            this.txtBox_log.Size = new System.Drawing.Size(293, 32);
            this.txtBox_log.TabIndex = 1;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(3, 16);
            this.label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(140, 25);
            this.label1.TabIndex = 0;
            this.label1.Text = "Save log to file:";
            // 
            // btn_log_clear
            // 
            this.btn_log_clear.Location = new System.Drawing.Point(65, 156);
            this.btn_log_clear.Name = "btn_log_clear";
            this.btn_log_clear.Size = new System.Drawing.Size(143, 35);
            this.btn_log_clear.TabIndex = 3;
            this.btn_log_clear.Text = "Clear All Log";
            this.btn_log_clear.UseVisualStyleBackColor = true;
            this.btn_log_clear.Click += new System.EventHandler(this.btn_log_clear_Click);
            // 
            // btn_log_dwn
            // 
            this.btn_log_dwn.Location = new System.Drawing.Point(214, 156);
            this.btn_log_dwn.Name = "btn_log_dwn";
            this.btn_log_dwn.Size = new System.Drawing.Size(143, 35);
            this.btn_log_dwn.TabIndex = 4;
            this.btn_log_dwn.Text = "Save Log";
            this.btn_log_dwn.UseVisualStyleBackColor = true;
            this.btn_log_dwn.Click += new System.EventHandler(this.btn_log_dwn_Click);
            // 
            // Dlg_log_file
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(11F, 25F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(378, 203);
            this.Controls.Add(this.btn_log_dwn);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.btn_log_clear);
            this.Font = new System.Drawing.Font("Segoe UI Symbol", 11.25F);
            this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Dlg_log_file";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Log File";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button btn_log_browse;
        private System.Windows.Forms.TextBox txtBox_log;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btn_log_clear;
        private System.Windows.Forms.Button btn_log_dwn;
        private System.Windows.Forms.SaveFileDialog saveFileDlg_log;
    }
}
