/*
 * Runs an MDI window whose children are TCP console log windows. One App_Settings is loaded once
 * in the constructor and handed to the connection dialog. After the dialog, that same object
 * supplies the device address, console port and log file for each new child. Closing is refused
 * while any child is open, and errors from opening a console are shown in a message box.
 */
using System;
using System.Windows.Forms;

using myLibrary.yForms;
namespace DormeVan
{
    public partial class Form_LogParent : Form
    {
        Form_myMsg myMsgBox = new Form_myMsg();

        App_Settings app_cfg = new App_Settings();

        public Form_LogParent()
        {
            InitializeComponent();
            app_cfg.get_cfg();
        }

        private void tCPConsoleToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                Dlg_log_tcp dlgLogTcp = new Dlg_log_tcp();
                // The dialog gets this same settings object, so the values it holds afterwards are
                // the ones read below for the child window.
                dlgLogTcp.app_cfg = app_cfg;

                if (dlgLogTcp.ShowDialog() == DialogResult.OK)
                {
                    Form_child_log logChild = new Form_child_log(app_cfg.device_ip, app_cfg.console_port, app_cfg.log_file);
                    logChild.MdiParent = this;
                    logChild.Show();
                }
                dlgLogTcp.Dispose();
            }
            catch (Exception ex)
            {
                // The error ends here: the user sees it and the Log window stays open.
                myMsgBox.show_msg("TCP Console Click:" + ex.Message);
                myMsgBox.ShowDialog();
            }
        }

        private void cascadeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            LayoutMdi(MdiLayout.Cascade);
        }

        private void horizontalToolStripMenuItem_Click(object sender, EventArgs e)
        {
            LayoutMdi(MdiLayout.TileHorizontal);
        }

        private void verticalToolStripMenuItem_Click(object sender, EventArgs e)
        {
            LayoutMdi(MdiLayout.TileVertical);
        }

        private void Form_LogParent_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Cancelling keeps the parent and all its children open until the user has closed each
            // console window.
            if (MdiChildren.Length > 0)
            {
                myMsgBox.show_msg("Please close console forms first.");
                myMsgBox.ShowDialog();
                e.Cancel = true;
            }
        }
    }


}
