/*
 * Dialog that saves or clears a device's log through log_file_process, using the Device_Settings
 * passed in when it is built. Each button creates a new log_file_process, runs it inside a modal
 * Form_waitMsg, and then shows that form's result_str in a message box.
 */
using System;
using System.Windows.Forms;
using myLibrary.yForms;

namespace DormeVan
{
    public partial class Dlg_log_file : Form
    {
        private Form_myMsg myMsgBox = new Form_myMsg();
        /// <summary>
        /// The same Device_Settings object the caller passed, so both buttons act on the device the
        /// caller chose.
        /// </summary>
        private Device_Settings d_set;
        public Dlg_log_file(ref Device_Settings ds)
        {
            InitializeComponent();
            d_set = ds;
        }

        private void btn_log_browse_Click(object sender, EventArgs e)
        {
            try
            {
                if (saveFileDlg_log.ShowDialog() != DialogResult.OK) { return; }
                this.txtBox_log.Text = saveFileDlg_log.FileName;
            }catch(Exception whyEx)
            {
                throw new Exception("btn_log_browse:" + whyEx.Message);
            }
        }

        private void btn_log_dwn_Click(object sender, EventArgs e)
        {
            try
            { 
                // The path is checked before any log work starts, so a rejected name ends here
                // with only a message.
                if (!myLibrary.yTool.myGeneral.check_output_filename(this.txtBox_log.Text))
                {
                    myMsgBox.show_msg("File name is invalid.");
                    myMsgBox.ShowDialog();
                    return;
                }             
                log_file_process log_proc = new log_file_process(ref d_set);
                log_proc.filename = this.txtBox_log.Text;
                // This button sends cmd_type 0 together with the chosen file; btn_log_clear sends
                // cmd_type 1 and leaves filename unset.
                log_proc.cmd_type = 0;
                Form_waitMsg wait_form = new Form_waitMsg(log_proc);
                // ShowDialog returns only once the wait form closes, and only then is result_str
                // read.
                wait_form.ShowDialog();                
                this.myMsgBox.show_msg(wait_form.result_str);
                this.myMsgBox.ShowDialog();
            }
            catch (Exception whyEx)
            {
                throw new Exception("btn_log_browse:" + whyEx.Message);
            }
        }

        private void btn_log_clear_Click(object sender, EventArgs e)
        {
            try
            {                
                log_file_process log_proc = new log_file_process(ref d_set);               
                log_proc.cmd_type = 1;
                Form_waitMsg wait_form = new Form_waitMsg(log_proc);
                wait_form.ShowDialog();
                this.myMsgBox.show_msg(wait_form.result_str);
                this.myMsgBox.ShowDialog();
            }
            catch (Exception whyEx)
            {
                throw new Exception("btn_log_clear:" + whyEx.Message);
            }
        }
    }
}
