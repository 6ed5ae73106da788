using System;
using System.Windows.Forms;
using myLibrary.yForms;
using myLibrary.yTool;

namespace DormeVan
{
    /// <summary>
    /// Edits the device IP, console port and log file of a TCP console. app_cfg is set after
    /// construction, so the fields are filled on Load; OK saves them to app_cfg.txt.
    /// </summary>
    public partial class Dlg_log_tcp : Form
    {
        private Form_myMsg myMsgBox = new Form_myMsg();
        public App_Settings app_cfg;

        public Dlg_log_tcp()
        {
            InitializeComponent();
        }

        private void Dlg_log_tcp_Load(object sender, EventArgs e)
        {
            this.txtBox_ip.Text = app_cfg.device_ip;
            this.txtBox_port.Text = app_cfg.console_port;
            this.txtBox_log.Text = app_cfg.log_file;
        }

        private void btn_log_browse_Click(object sender, EventArgs e)
        {
            try
            {
                // A cancelled dialog leaves the current path untouched.
                if (saveFileDlg_log.ShowDialog() != DialogResult.OK) { return; }
                this.txtBox_log.Text = saveFileDlg_log.FileName;
            }
            catch (Exception whyEx)
            {
                throw new Exception("btn_log_browse:" + whyEx.Message);
            }
        }

        /// <summary>
        /// Checks the fields in order and stops at the first bad one, leaving the dialog open.
        /// </summary>
        private void btn_OK_Click(object sender, EventArgs e)
        {
            try
            {
                this.DialogResult = DialogResult.None;
                if (myGeneral.check_ip(this.txtBox_ip.Text) != 0)
                {
                    this.myMsgBox.show_msg("Invalid IP Address");
                    this.myMsgBox.ShowDialog();
                    return;
                }
                if (myGeneral.digital_input(this.txtBox_port.Text, 10, 1, 65535) == false)
                {
                    this.myMsgBox.show_msg("Invalid Port");
                    this.myMsgBox.ShowDialog();
                    return;
                }
                if (!myGeneral.check_output_filename(this.txtBox_log.Text))
                {
                    this.myMsgBox.show_msg("File name is invalid.");
                    this.myMsgBox.ShowDialog();
                    return;
                }
                app_cfg.device_ip = this.txtBox_ip.Text;
                app_cfg.console_port = this.txtBox_port.Text;
                app_cfg.log_file = this.txtBox_log.Text;
                app_cfg.save_cfg();
                this.DialogResult = DialogResult.OK;
            }
            catch (Exception ec)
            {
                throw new Exception("Dlg_log_tcp:btn_OK:" + ec.Message);
            }
        }
    }
}
