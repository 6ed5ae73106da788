/*
 * Entry point: turns on visual styles and makes GDI text rendering the default, then runs the
 * message loop until Form_Main closes.
 */
using System;
using System.Windows.Forms;

namespace DormeVan
{
    static class Program
    {
        /// <summary>
        /// 應用程式的主要進入點。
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
