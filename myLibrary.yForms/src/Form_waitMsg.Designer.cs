namespace myLibrary.yForms
{
    partial class Form_waitMsg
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
            this.components = new System.ComponentModel.Container();
            this.lbl_msg = new System.Windows.Forms.Label();
            this.progressBar_wait = new System.Windows.Forms.ProgressBar();
            this.btn_cancel = new System.Windows.Forms.Button();
            this.timer_update = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // lbl_msg
            // 
            this.lbl_msg.Location = new System.Drawing.Point(12, 9);
            this.lbl_msg.Name = "lbl_msg";
            this.lbl_msg.Size = new System.Drawing.Size(360, 40);
            this.lbl_msg.TabIndex = 0;
            this.lbl_msg.Text = "Please wait...";
            // 
            // progressBar_wait
            // 
            this.progressBar_wait.Location = new System.Drawing.Point(12, 52);
            this.progressBar_wait.Name = "progressBar_wait";
            this.progressBar_wait.Size = new System.Drawing.Size(360, 23);
            this.progressBar_wait.TabIndex = 1;
            // 
            // btn_cancel
            // 
            this.btn_cancel.Location = new System.Drawing.Point(297, 85);
            this.btn_cancel.Name = "btn_cancel";
            this.btn_cancel.Size = new System.Drawing.Size(75, 25);
            this.btn_cancel.TabIndex = 2;
            this.btn_cancel.Text = "Cancel";
            this.btn_cancel.Click += new System.EventHandler(this.btn_cancel_Click);
            // 
            // timer_update
            // 
            this.timer_update.Interval = 100;
            this.timer_update.Tick += new System.EventHandler(this.timer_update_Tick);
            // 
            // Form_waitMsg
            // 
            this.ClientSize = new System.Drawing.Size(384, 120);
            this.ControlBox = false;
            this.Controls.Add(this.lbl_msg);
            this.Controls.Add(this.progressBar_wait);
            this.Controls.Add(this.btn_cancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "Form_waitMsg";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Please wait";
            this.Load += new System.EventHandler(this.Form_waitMsg_Load);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Label lbl_msg;
        private System.Windows.Forms.ProgressBar progressBar_wait;
        private System.Windows.Forms.Button btn_cancel;
        private System.Windows.Forms.Timer timer_update;
    }
}
