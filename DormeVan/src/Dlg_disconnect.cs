using System;
using System.Collections;
using System.Windows.Forms;

namespace DormeVan
{
    /// <summary>
    /// Lists the TCP sessions from the device's reply to S:dbgt_tcnn=0 and lets the user pick the
    /// ones to close. The reply holds one field per session, name=localport_remoteip_remoteport,
    /// joined by '&amp;'. Sessions on the command port are this program's own and not listed. After
    /// an OK result, cmd_list holds one whole command line per picked session.
    /// </summary>
    public partial class Dlg_disconnect : Form
    {
        private ArrayList _cmd_list = new ArrayList();
        private ArrayList session_list = new ArrayList();
        public ArrayList cmd_list { get { return _cmd_list; } }

        public Dlg_disconnect(string list_str, string cmd_port)
        {
            InitializeComponent();
            string[] fields = list_str.Trim().Replace("A:", "").Split('&');
            for (int i = 0; i < fields.Length; i++)
            {
                string[] tok = fields[i].Substring(fields[i].IndexOf('=') + 1).Split('_');
                if (tok.Length != 3 || tok[0].Equals(cmd_port))
                    continue;
                session_list.Add(fields[i].Substring(fields[i].IndexOf('=') + 1));
                this.checkedListBox_cnn.Items.Add(tok[1] + ":" + tok[2] + " -> port " + tok[0]);
            }
        }

        private void btn_ok_Click(object sender, EventArgs e)
        {
            _cmd_list.Clear();
            foreach (int idx in this.checkedListBox_cnn.CheckedIndices)
                _cmd_list.Add("S:dbgt_tdcn=" + session_list[idx] + "\r\n");
            // Nothing picked leaves the dialog open.
            this.DialogResult = (_cmd_list.Count > 0) ? DialogResult.OK : DialogResult.None;
        }
    }
}
