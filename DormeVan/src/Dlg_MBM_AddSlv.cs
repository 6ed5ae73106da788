/*
 * Dialog that collects a TCP slave's IP address, port and UID range as text. btn_OK_Click checks
 * each field with the myGeneral helpers. Only when all four pass does it close the dialog with
 * DialogResult.OK; otherwise it shows an error in a shared message box and stays open. The caller
 * reads the raw strings through the slv_ properties after ShowDialog returns and must parse them
 * itself.
 */
using System;
using System.Windows.Forms;
using System.Net.Sockets;
using System.IO.Ports;
using myLibrary.yFiles;
using myLibrary.yForms;
using myLibrary.galnoNo;
using myLibrary.yProtocol;
using myLibrary.yTool;

namespace DormeVan
{
    public partial class Dlg_MBM_AddSlv : Form
    {
        /// <summary>
        /// One message form, created in the constructor and shown modally for every validation
        /// error.
        /// </summary>
        private Form_myMsg myMsgBox;
        /// <summary>
        /// Returns the text box contents unparsed; they have passed the checks in btn_OK_Click only
        /// when ShowDialog returned OK.
        /// </summary>
        public string slv_ip
        { 
            get
            {
                return this.textBox_ip.Text;
            }
        }
        public string slv_port
        {
            get
            {
                return this.textBox_port.Text;
            }
        }
        public string slv_uid_min
        {
            get
            {
                return this.textBox_uid_min.Text;
            }
        }
        public string slv_uid_max
        {
            get
            {
                return this.textBox_uid_max.Text;
            }
        }

        public Dlg_MBM_AddSlv()
        {
            InitializeComponent();
            this.myMsgBox = new Form_myMsg();
        }

        private void btn_OK_Click(object sender, EventArgs e)
        {
            try
            {
                // Set first so that every early return leaves the dialog open; only the last line
                // sets OK, which closes the modal form.
                this.DialogResult = DialogResult.None;
                if (myGeneral.check_ip(this.textBox_ip.Text) != 0)
                {
                    this.myMsgBox.show_msg("Invalid IP Address");
                    this.myMsgBox.ShowDialog();
                    return;
                }
                // The port must pass digital_input with bounds 1 and 65535, and both UID fields
                // below with bounds 1 and 255; fields are checked in screen order and the first
                // failure stops the handler.
                if (myGeneral.digital_input(this.textBox_port.Text, 10, 1, 65535) == false)
                {
                    this.myMsgBox.show_msg("Invalid Port");
                    this.myMsgBox.ShowDialog();
                    return;
                }
                if (myGeneral.digital_input(this.textBox_uid_min.Text, 10, 1, 255) == false)
                {
                    this.myMsgBox.show_msg("Invalid UID Min");
                    this.myMsgBox.ShowDialog();
                    return;
                }
                if (myGeneral.digital_input(this.textBox_uid_max.Text, 10, 1, 255) == false)
                {
                    this.myMsgBox.show_msg("Invalid UID Max");
                    this.myMsgBox.ShowDialog();
                    return;
                }
                this.DialogResult = DialogResult.OK;      
            }
            catch (Exception ec)
            {
                // Rethrows with the class and handler name prefixed to the message.
                throw new Exception("Dlg_MBM_AddSlv:btn_OK:" + ec.Message);
            }
        }
    }
}
