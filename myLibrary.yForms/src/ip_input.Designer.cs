namespace myLibrary.yForms
{
    partial class ip_input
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
            this.txtBox_ip = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // txtBox_ip
            // 
            this.txtBox_ip.Dock = System.Windows.Forms.DockStyle.Top;
            this.txtBox_ip.MaxLength = 15;
            this.txtBox_ip.Name = "txtBox_ip";
            this.txtBox_ip.TabIndex = 0;
            // 
            // ip_input
            // 
            this.Controls.Add(this.txtBox_ip);
            this.Name = "ip_input";
            this.Size = new System.Drawing.Size(140, 31);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.TextBox txtBox_ip;
    }
}
