/*
 * Modal dialog in which the user types or browses for a file path. OK or Enter checks the path
 * with myGeneral.check_filename and closes the dialog only when the check passes; otherwise the
 * reason goes to the owner's callback with type code 1. Callers set the filter and title before
 * showing the dialog and read the path with get_select_file afterwards.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using myLibrary.yTool;

namespace DormeVan
{
    public class Dlg_select_file : Form
    {
        public delegate void change_main_ui(int type, object argv);
        private change_main_ui change_main_ui_callback = null;
        private string dbg_str;
        private OpenFileDialog localFileDlg;

        public Dlg_select_file(change_main_ui showCallback)
        {
            InitializeComponent();
            change_main_ui_callback = showCallback;
            localFileDlg = new OpenFileDialog();
        }
        public void set_filter(string s)
        {
            localFileDlg.Filter = s;
        }
        public void set_title(string s)
        {
            label_title.Text = s;
        }
        /// <summary>
        /// Returns the text box as it stands, even after Cancel, so callers should check
        /// DialogResult first.
        /// </summary>
        public string get_select_file()
        {
            return textBox_file_path.Text;
        }

        #region UI Event
        private void btn_brs_Click(object sender, EventArgs e)
        {
            if (localFileDlg.ShowDialog() == DialogResult.OK)
            {
                textBox_file_path.Text = localFileDlg.FileName;
            }
        }

        private void btn_ok_process()
        {
            // Resetting to None keeps the modal dialog open unless the check below succeeds, since
            // any other value closes it.
            DialogResult = DialogResult.None;
            try
            {
                if (myGeneral.check_filename(textBox_file_path.Text) == true)
                {
                    DialogResult = DialogResult.OK;
                }
                else
                {
                    change_main_ui_callback(1, "file invalid");
                }

            }
            catch (Exception ex)
            {
                change_main_ui_callback(1, ex.Message);
            }
        }
        private void btn_ok_Click(object sender, EventArgs e)
        {
            btn_ok_process();
        }

        private void textBox_file_path_KeyPress(object sender, KeyPressEventArgs e)
        {
            // 13 is the carriage return sent by Enter, so Enter acts like OK.
            if (e.KeyChar == 13)
            {
                btn_ok_process();
            }
        }
        #endregion

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label label_title;
        private System.Windows.Forms.TextBox textBox_file_path;
        private System.Windows.Forms.Button btn_brs;
        private System.Windows.Forms.Button btn_ok;
        private System.Windows.Forms.Button btn_cancel;
        private System.Windows.Forms.GroupBox groupBox1;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Cancel carries DialogResult.Cancel and closes without validation. OK has no DialogResult
        /// of its own, so it closes only through btn_ok_process.
        /// </summary>
        private void InitializeComponent()
        {
            this.label_title = new System.Windows.Forms.Label();
            this.textBox_file_path = new System.Windows.Forms.TextBox();
            this.btn_brs = new System.Windows.Forms.Button();
            this.btn_ok = new System.Windows.Forms.Button();
            this.btn_cancel = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label_title
            // 
            this.label_title.AutoSize = true;
            this.label_title.Location = new System.Drawing.Point(6, 16);
            this.label_title.Name = "label_title";
            this.label_title.Size = new System.Drawing.Size(62, 25);
            this.label_title.TabIndex = 0;
            this.label_title.Text = "Select";
            // 
            // textBox_file_path
            // 
            this.textBox_file_path.Location = new System.Drawing.Point(8, 45);
            this.textBox_file_path.Name = "textBox_file_path";
            this.textBox_file_path.Size = new System.Drawing.Size(279, 32);
            this.textBox_file_path.TabIndex = 1;
            this.textBox_file_path.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_file_path_KeyPress);
            // 
            // btn_brs
            // 
            this.btn_brs.Location = new System.Drawing.Point(181, 83);
            this.btn_brs.Name = "btn_brs";
            this.btn_brs.Size = new System.Drawing.Size(106, 30);
            this.btn_brs.TabIndex = 2;
            this.btn_brs.Text = "Browse...";
            this.btn_brs.UseVisualStyleBackColor = true;
            this.btn_brs.Click += new System.EventHandler(this.btn_brs_Click);
            // 
            // btn_ok
            // 
            this.btn_ok.Location = new System.Drawing.Point(134, 123);
            this.btn_ok.Name = "btn_ok";
            this.btn_ok.Size = new System.Drawing.Size(80, 30);
            this.btn_ok.TabIndex = 3;
            this.btn_ok.Text = "OK";
            this.btn_ok.UseVisualStyleBackColor = true;
            this.btn_ok.Click += new System.EventHandler(this.btn_ok_Click);
            // 
            // btn_cancel
            // 
            this.btn_cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btn_cancel.Location = new System.Drawing.Point(220, 123);
            this.btn_cancel.Name = "btn_cancel";
            this.btn_cancel.Size = new System.Drawing.Size(80, 30);
            this.btn_cancel.TabIndex = 4;
            this.btn_cancel.Text = "Cancel";
            this.btn_cancel.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.label_title);
            this.groupBox1.Controls.Add(this.textBox_file_path);
            this.groupBox1.Controls.Add(this.btn_brs);
            this.groupBox1.Location = new System.Drawing.Point(7, -5);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(293, 122);
            this.groupBox1.TabIndex = 5;
            this.groupBox1.TabStop = false;
            // 
            // Dlg_select_file
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(312, 159);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.btn_cancel);
            this.Controls.Add(this.btn_ok);
            this.Font = new System.Drawing.Font("Segoe UI Symbol", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Dlg_select_file";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Select File...";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
