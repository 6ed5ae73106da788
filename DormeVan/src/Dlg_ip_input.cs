/*
 * Modal dialog that asks for a remote IP address and closes with OK only when the entered text
 * passes myGeneral.check_ip.
 */
using System;
using System.Windows.Forms;
using myLibrary.yTool;
using myLibrary.yForms;

namespace DormeVan
{
    public partial class Dlg_ip_input : Form
    {
        public Dlg_ip_input()
        {
            InitializeComponent();
        }
        public String ip_add
        {
            get
            {
                return this.ip_input_search.get_ip_str();
            }
        }

        private void btn_ok_Click(object sender, EventArgs e)
        {
            try
            {               
                // Holding DialogResult at None keeps the modal dialog open on invalid input;
                // setting it to OK further down is what closes it.
                this.DialogResult = DialogResult.None;
                String ip_str = this.ip_input_search.get_ip_str();
                // A nonzero result means the address was rejected.
                if (myGeneral.check_ip(ip_str) != 0)
                {
                    Form_myMsg msg_box = new Form_myMsg();
                    msg_box.show_msg("Invalid IP Address");
                    msg_box.ShowDialog();
                    return;
                }
                this.DialogResult = DialogResult.OK;
            }catch(Exception ex)
            {
                throw new Exception("Dlg_ip_input:btn_ok:" + ex.Message);
            }
        }
    }
}
