namespace myLibrary.yForms
{
    partial class Form_dbg_console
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
            this.txtBox_dbg = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // txtBox_dbg
            // 
            this.txtBox_dbg.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtBox_dbg.Multiline = true;
            this.txtBox_dbg.Name = "txtBox_dbg";
            this.txtBox_dbg.ReadOnly = true;
            this.txtBox_dbg.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txtBox_dbg.TabIndex = 0;
            // 
            // Form_dbg_console
            // 
            this.ClientSize = new System.Drawing.Size(600, 400);
            this.Controls.Add(this.txtBox_dbg);
            this.Name = "Form_dbg_console";
            this.Text = "Debug Console";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.TextBox txtBox_dbg;
    }
}
