using System;
using System.Windows.Forms;

namespace DormeVan
{
    /// <summary>
    /// Asks the device password before a command is sent. After an OK result, the caller reads it
    /// with get_input.
    /// </summary>
    public partial class Dlg_passwd : Form
    {
        /// <summary>
        /// Errors are reported through this callback with type 1 and a message string.
        /// </summary>
        public delegate void change_main_ui(int type, object argv);
        private change_main_ui change_main_ui_callback = null;

        public Dlg_passwd(change_main_ui showCallback)
        {
            InitializeComponent();
            change_main_ui_callback = showCallback;
        }

        public string get_input()
        {
            return this.textBox_passwd.Text;
        }

        private void btn_ok_Click(object sender, EventArgs e)
        {
            // None keeps the dialog open: the device takes at most 8 characters (tcp_cmd
            // passwd_encipher).
            this.DialogResult = DialogResult.None;
            if (this.textBox_passwd.Text.Length > 8)
            {
                change_main_ui_callback(1, "Password: 8 characters at most");
                return;
            }
            this.DialogResult = DialogResult.OK;
        }
    }
}
