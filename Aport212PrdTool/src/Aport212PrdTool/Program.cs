/*
 * Starts the Windows Forms application: it turns on visual styles and GDI+-free text rendering,
 * then runs the main form on this single-threaded-apartment thread until the form closes.
 */
using System;
using System.Windows.Forms;

namespace Aport212PrdTool
{
    static class Program
    {
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Form_Main());
        }
    }
}
