using System;
using System.Globalization;
using System.Windows.Forms;

namespace myLibrary.yForms
{
    /// <summary>
    /// IPv4 address entry.
    /// </summary>
    public partial class ip_input : UserControl
    {
        public ip_input()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returns the dotted address, or "" when the text is empty or no IPv4 address.
        /// </summary>
        public String get_ip_str()
        {
            String[] parts = txtBox_ip.Text.Trim().Split('.');
            if (parts.Length != 4)
            {
                return "";
            }

            int[] val = new int[4];
            for (int i = 0; i < 4; i++)
            {
                if (parts[i].Length == 0 || parts[i].Length > 3 || !int.TryParse(parts[i], NumberStyles.None, null, out val[i]) || val[i] > 255)
                {
                    return "";
                }
            }
            return String.Join(".", val);
        }
    }
}
