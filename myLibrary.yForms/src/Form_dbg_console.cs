/*
 * Collects debug output in a read-only, scrollable text window; AppendText adds each given text to
 * the end of what is shown.
 */
using System;
using System.Windows.Forms;

namespace myLibrary.yForms
{
    /// <summary>
    /// Modeless debug text window.
    /// </summary>
    public partial class Form_dbg_console : Form
    {
        public Form_dbg_console()
        {
            InitializeComponent();
        }

        public void AppendText(String text)
        {
            txtBox_dbg.AppendText(text);
        }
    }
}
