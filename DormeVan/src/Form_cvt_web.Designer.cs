namespace DormeVan
{
    partial class Form_cvt_web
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
            this.groupBox_cvt = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.txtBox_src = new System.Windows.Forms.TextBox();
            this.btn_src_browse = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.txtBox_out = new System.Windows.Forms.TextBox();
            this.btn_out_browse = new System.Windows.Forms.Button();
            this.btn_convert = new System.Windows.Forms.Button();
            this.groupBox_upload = new System.Windows.Forms.GroupBox();
            this.label3 = new System.Windows.Forms.Label();
            this.txtBox_upload = new System.Windows.Forms.TextBox();
            this.btn_upload_browse = new System.Windows.Forms.Button();
            this.btn_upload = new System.Windows.Forms.Button();
            this.folderBrowserDlg_src = new System.Windows.Forms.FolderBrowserDialog();
            this.saveFileDlg_out = new System.Windows.Forms.SaveFileDialog();
            this.openFileDlg_upload = new System.Windows.Forms.OpenFileDialog();
            this.groupBox_cvt.SuspendLayout();
            this.groupBox_upload.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox_cvt
            // 
            this.groupBox_cvt.Controls.Add(this.label1);
            this.groupBox_cvt.Controls.Add(this.txtBox_src);
            this.groupBox_cvt.Controls.Add(this.btn_src_browse);
            this.groupBox_cvt.Controls.Add(this.label2);
            this.groupBox_cvt.Controls.Add(this.txtBox_out);
            this.groupBox_cvt.Controls.Add(this.btn_out_browse);
            this.groupBox_cvt.Controls.Add(this.btn_convert);
            this.groupBox_cvt.Location = new System.Drawing.Point(12, 5);
            this.groupBox_cvt.Name = "groupBox_cvt";
            this.groupBox_cvt.Size = new System.Drawing.Size(460, 200);
            this.groupBox_cvt.TabIndex = 0;
            this.groupBox_cvt.TabStop = false;
            this.groupBox_cvt.Text = "Convert Web Data";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(6, 28);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(130, 25);
            this.label1.TabIndex = 0;
            this.label1.Text = "Source folder:";
            // 
            // txtBox_src
            // 
            this.txtBox_src.Location = new System.Drawing.Point(10, 56);
            this.txtBox_src.Name = "txtBox_src";
            this.txtBox_src.Size = new System.Drawing.Size(330, 32);
            this.txtBox_src.TabIndex = 1;
            // 
            // btn_src_browse
            // 
            this.btn_src_browse.Location = new System.Drawing.Point(346, 56);
            this.btn_src_browse.Name = "btn_src_browse";
            this.btn_src_browse.Size = new System.Drawing.Size(103, 32);
            this.btn_src_browse.TabIndex = 2;
            this.btn_src_browse.Text = "Browse...";
            this.btn_src_browse.UseVisualStyleBackColor = true;
            this.btn_src_browse.Click += new System.EventHandler(this.btn_src_browse_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(6, 96);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(110, 25);
            this.label2.TabIndex = 3;
            this.label2.Text = "Output file:";
            // 
            // txtBox_out
            // 
            this.txtBox_out.Location = new System.Drawing.Point(10, 124);
            this.txtBox_out.Name = "txtBox_out";
            this.txtBox_out.Size = new System.Drawing.Size(330, 32);
            this.txtBox_out.TabIndex = 4;
            // 
            // btn_out_browse
            // 
            this.btn_out_browse.Location = new System.Drawing.Point(346, 124);
            this.btn_out_browse.Name = "btn_out_browse";
            this.btn_out_browse.Size = new System.Drawing.Size(103, 32);
            this.btn_out_browse.TabIndex = 5;
            this.btn_out_browse.Text = "Browse...";
            this.btn_out_browse.UseVisualStyleBackColor = true;
            this.btn_out_browse.Click += new System.EventHandler(this.btn_out_browse_Click);
            // 
            // btn_convert
            // 
            this.btn_convert.Location = new System.Drawing.Point(346, 162);
            this.btn_convert.Name = "btn_convert";
            this.btn_convert.Size = new System.Drawing.Size(103, 32);
            this.btn_convert.TabIndex = 6;
            this.btn_convert.Text = "Convert";
            this.btn_convert.UseVisualStyleBackColor = true;
            this.btn_convert.Click += new System.EventHandler(this.btn_convert_Click);
            // 
            // groupBox_upload
            // 
            this.groupBox_upload.Controls.Add(this.label3);
            this.groupBox_upload.Controls.Add(this.txtBox_upload);
            this.groupBox_upload.Controls.Add(this.btn_upload_browse);
            this.groupBox_upload.Controls.Add(this.btn_upload);
            this.groupBox_upload.Location = new System.Drawing.Point(12, 211);
            this.groupBox_upload.Name = "groupBox_upload";
            this.groupBox_upload.Size = new System.Drawing.Size(460, 132);
            this.groupBox_upload.TabIndex = 1;
            this.groupBox_upload.TabStop = false;
            this.groupBox_upload.Text = "Upload to Device";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(6, 28);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(110, 25);
            this.label3.TabIndex = 0;
            this.label3.Text = "Upload file:";
            // 
            // txtBox_upload
            // 
            this.txtBox_upload.Location = new System.Drawing.Point(10, 56);
            this.txtBox_upload.Name = "txtBox_upload";
            this.txtBox_upload.Size = new System.Drawing.Size(330, 32);
            this.txtBox_upload.TabIndex = 1;
            // 
            // btn_upload_browse
            // 
            this.btn_upload_browse.Location = new System.Drawing.Point(346, 56);
            this.btn_upload_browse.Name = "btn_upload_browse";
            this.btn_upload_browse.Size = new System.Drawing.Size(103, 32);
            this.btn_upload_browse.TabIndex = 2;
            this.btn_upload_browse.Text = "Browse...";
            this.btn_upload_browse.UseVisualStyleBackColor = true;
            this.btn_upload_browse.Click += new System.EventHandler(this.btn_upload_browse_Click);
            // 
            // btn_upload
            // 
            this.btn_upload.Location = new System.Drawing.Point(346, 94);
            this.btn_upload.Name = "btn_upload";
            this.btn_upload.Size = new System.Drawing.Size(103, 32);
            this.btn_upload.TabIndex = 3;
            this.btn_upload.Text = "Upload";
            this.btn_upload.UseVisualStyleBackColor = true;
            this.btn_upload.Click += new System.EventHandler(this.btn_upload_Click);
            // 
            // saveFileDlg_out
            // 
            this.saveFileDlg_out.Filter = "Brivevia Firmware (*.aff)|*.aff|All files (*.*)|*.*";
            // 
            // openFileDlg_upload
            // 
            this.openFileDlg_upload.Filter = "Brivevia Firmware (*.aff)|*.aff|All files (*.*)|*.*";
            // 
            // Form_cvt_web
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(11F, 25F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(484, 352);
            this.Controls.Add(this.groupBox_cvt);
            this.Controls.Add(this.groupBox_upload);
            this.Font = new System.Drawing.Font("Segoe UI Symbol", 11.25F);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "Form_cvt_web";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Web Data";
            this.Load += new System.EventHandler(this.Form_cvt_web_Load);
            this.groupBox_cvt.ResumeLayout(false);
            this.groupBox_cvt.PerformLayout();
            this.groupBox_upload.ResumeLayout(false);
            this.groupBox_upload.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox_cvt;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtBox_src;
        private System.Windows.Forms.Button btn_src_browse;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox txtBox_out;
        private System.Windows.Forms.Button btn_out_browse;
        private System.Windows.Forms.Button btn_convert;
        private System.Windows.Forms.GroupBox groupBox_upload;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox txtBox_upload;
        private System.Windows.Forms.Button btn_upload_browse;
        private System.Windows.Forms.Button btn_upload;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDlg_src;
        private System.Windows.Forms.SaveFileDialog saveFileDlg_out;
        private System.Windows.Forms.OpenFileDialog openFileDlg_upload;
    }
}
