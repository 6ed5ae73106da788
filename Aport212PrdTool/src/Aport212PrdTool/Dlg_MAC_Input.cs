/*
 * Rejected input keeps the dialog open with its text selected, while an accepted MAC is stored
 * before DialogResult is set, so the caller reads mac_str_input only after an OK result.
 */
using System;
using System.Windows.Forms;

using myLibrary.yTool;
namespace Aport212PrdTool
{
	/// <summary>
	/// Asks the MAC for one port (typed or scanned from a barcode); OK only with a valid MAC, given
	/// back as "XX:XX:XX:XX:XX:XX".
	/// </summary>
	public class Dlg_MAC_Input : Form
	{
		private Label lbl_mac;
		private TextBox txtBox_mac;
		private Button btn_ok;
		private Button btn_cancel;

		private string _mac_str_input;
		/// <summary>
		/// Stays null until an OK with a valid MAC, so a cancelled dialog yields null.
		/// </summary>
		public string mac_str_input { get { return _mac_str_input; } }

		private void InitializeComponent()
		{
            this.lbl_mac = new System.Windows.Forms.Label();
            this.txtBox_mac = new System.Windows.Forms.TextBox();
            this.btn_ok = new System.Windows.Forms.Button();
            this.btn_cancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lbl_mac
            // 
            this.lbl_mac.AutoSize = true;
            this.lbl_mac.Location = new System.Drawing.Point(12, 15);
            this.lbl_mac.Name = "lbl_mac";
            this.lbl_mac.Text = "MAC:";
            // 
            // txtBox_mac
            // 
            this.txtBox_mac.Location = new System.Drawing.Point(60, 12);
            this.txtBox_mac.Name = "txtBox_mac";
            this.txtBox_mac.Size = new System.Drawing.Size(200, 23);
            this.txtBox_mac.TabIndex = 0;
            // 
            // btn_ok
            // 
            this.btn_ok.Location = new System.Drawing.Point(104, 48);
            this.btn_ok.Name = "btn_ok";
            this.btn_ok.Size = new System.Drawing.Size(75, 27);
            this.btn_ok.TabIndex = 1;
            this.btn_ok.Text = "OK";
            this.btn_ok.Click += new System.EventHandler(this.btn_ok_Click);
            // 
            // btn_cancel
            // 
            this.btn_cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btn_cancel.Location = new System.Drawing.Point(185, 48);
            this.btn_cancel.Name = "btn_cancel";
            this.btn_cancel.Size = new System.Drawing.Size(75, 27);
            this.btn_cancel.TabIndex = 2;
            this.btn_cancel.Text = "Cancel";
            // 
            // Dlg_MAC_Input
            // 
            this.AcceptButton = this.btn_ok;
            this.CancelButton = this.btn_cancel;
            this.ClientSize = new System.Drawing.Size(274, 87);
            this.Controls.Add(this.lbl_mac);
            this.Controls.Add(this.txtBox_mac);
            this.Controls.Add(this.btn_ok);
            this.Controls.Add(this.btn_cancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Dlg_MAC_Input";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.ResumeLayout(false);
            this.PerformLayout();
		}
		public Dlg_MAC_Input(string item_name)
		{
			InitializeComponent();
			this.Text = "MAC input: " + item_name;
		}
		private void btn_ok_Click(object sender, EventArgs e)
		{
			try
			{
				string mac_text = this.txtBox_mac.Text.Trim();
				// check_mac_str first: mac_str2byte throws on a two-character part that is not hex.
				byte[] mac = myGeneral.check_mac_str(mac_text, ":") ? myConvert.mac_str2byte(mac_text, ':') : null;
				if (mac == null)
				{
					// Selecting the rejected text lets the next scan or typing replace it.
					this.txtBox_mac.SelectAll();
					return;
				}
				_mac_str_input = myConvert.digital2str(mac, 0, 6, 16, ':', 0);
				this.DialogResult = DialogResult.OK;
			}
			catch (Exception e1) { throw new Exception("Dlg_MAC_Input:btn_ok:" + e1.Message); }
		}
	}
}
