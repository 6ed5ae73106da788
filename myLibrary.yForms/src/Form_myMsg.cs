using System;
using System.Windows.Forms;

namespace myLibrary.yForms
{
    /// <summary>
    /// Message and confirm box: ShowDialog returns OK for OK and Cancel otherwise.
    /// </summary>
    public partial class Form_myMsg : Form
    {
        public Form_myMsg()
        {
            InitializeComponent();
        }

        public void show_msg(String msg)
        {
            txtBox_msg.Text = msg;
        }
    }
}
