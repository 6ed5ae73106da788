namespace DormeVan
{
    partial class Dlg_log_tcp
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
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.txtBox_ip = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.txtBox_port = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.txtBox_log = new System.Windows.Forms.TextBox();
            this.btn_log_browse = new System.Windows.Forms.Button();
            this.btn_OK = new System.Windows.Forms.Button();
            this.btn_cancel = new System.Windows.Forms.Button();
            this.saveFileDlg_log = new System.Windows.Forms.SaveFileDialog();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.txtBox_ip);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.txtBox_port);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.txtBox_log);
            this.groupBox1.Controls.Add(this.btn_log_browse);
            this.groupBox1.Location = new System.Drawing.Point(12, -1);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(345, 215);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(6, 25);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(90, 25);
            this.label1.TabIndex = 0;
            this.label1.Text = "Device IP:";
            // 
            // txtBox_ip
            // 
            this.txtBox_ip.Location = new System.Drawing.Point(150, 22);
            this.txtBox_ip.Name = "txtBox_ip";
            this.txtBox_ip.Size = new System.Drawing.Size(168, 32);
            this.txtBox_ip.TabIndex = 1;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(6, 65);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(125, 25);
            this.label2.TabIndex = 2;
            this.label2.Text = "Console Port:";
            // 
            // txtBox_port
            // 
            this.txtBox_port.Location = new System.Drawing.Point(150, 62);
            this.txtBox_port.Name = "txtBox_port";
            this.txtBox_port.Size = new System.Drawing.Size(168, 32);
            this.txtBox_port.TabIndex = 3;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(6, 105);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(90, 25);
            this.label3.TabIndex = 4;
            this.label3.Text = "Log File:";
            // 
            // txtBox_log
            // 
            this.txtBox_log.Location = new System.Drawing.Point(25, 135);
            this.txtBox_log.Name = "txtBox_log";
            this.txtBox_log.Size = new System.Drawing.Size(293, 32);
            this.txtBox_log.TabIndex = 5;
            // 
            // btn_log_browse
            // 
            this.btn_log_browse.Location = new System.Drawing.Point(215, 175);
            this.btn_log_browse.Name = "btn_log_browse";
            this.btn_log_browse.Size = new System.Drawing.Size(103, 32);
            this.btn_log_browse.TabIndex = 6;
            this.btn_log_browse.Text = "Browse...";
            this.btn_log_browse.UseVisualStyleBackColor = true;
            this.btn_log_browse.Click += new System.EventHandler(this.btn_log_browse_Click);
            // 
            // btn_OK
            // 
            this.btn_OK.Location = new System.Drawing.Point(191, 222);
            this.btn_OK.Name = "btn_OK";
            this.btn_OK.Size = new System.Drawing.Size(80, 32);
            this.btn_OK.TabIndex = 1;
            this.btn_OK.Text = "OK";
            this.btn_OK.UseVisualStyleBackColor = true;
            this.btn_OK.Click += new System.EventHandler(this.btn_OK_Click);
            // 
            // btn_cancel
            // 
            this.btn_cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btn_cancel.Location = new System.Drawing.Point(277, 222);
            this.btn_cancel.Name = "btn_cancel";
            this.btn_cancel.Size = new System.Drawing.Size(80, 32);
            this.btn_cancel.TabIndex = 2;
            this.btn_cancel.Text = "Cancel";
            this.btn_cancel.UseVisualStyleBackColor = true;
            // 
            // Dlg_log_tcp
            // 
            this.AcceptButton = this.btn_OK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(11F, 25F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btn_cancel;
            this.ClientSize = new System.Drawing.Size(370, 264);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.btn_OK);
            this.Controls.Add(this.btn_cancel);
            this.Font = new System.Drawing.Font("Segoe UI Symbol", 11.25F);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Dlg_log_tcp";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "TCP Console";
            this.Load += new System.EventHandler(this.Dlg_log_tcp_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtBox_ip;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox txtBox_port;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox txtBox_log;
        private System.Windows.Forms.Button btn_log_browse;
        private System.Windows.Forms.Button btn_OK;
        private System.Windows.Forms.Button btn_cancel;
        private System.Windows.Forms.SaveFileDialog saveFileDlg_log;
    }
}
