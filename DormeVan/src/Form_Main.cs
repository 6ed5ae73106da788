/*
 * Main window of the utility. The constructor sets up the UI-update delegate, keeps two toolbar
 * images, and starts system_init on a worker thread. system_init builds the debug console, the
 * message box and the child forms, checks rd.key, and only then posts SYS_INIT to enable the
 * toolbar, which starts out disabled. Any thread reports through generic_update_UI, which moves
 * the call to the UI thread, where func_update_UI acts on the UI_TYPE value. Toolbar handlers
 * reopen child forms and rebuild any that were closed and disposed. Closing the window is refused
 * while the Modbus or log form is visible.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using myLibrary.yForms;
using myLibrary.yTool;

namespace DormeVan
{
    public partial class Form_Main : Form
    {
        #region Variables
        /// <summary>
        /// Taken from the two hidden toolbar buttons by the constructor, so other code can reach
        /// the lock and unlock icons without holding a Form_Main reference.
        /// </summary>
        public static Image lock_image;
        public static Image unlock_image;
        Form_dbg_console dbg_console;
        Form_myMsg myMsgBox;
        /// <summary>
        /// The shape shared by generic_update_UI and the child forms' show_dbg_msg callbacks: a
        /// UI_TYPE value as an int plus its argument.
        /// </summary>
        delegate void callback_update_UI(int type, Object argv);
        /// <summary>
        /// DBG_WND and SHOW_MSG_BOX expect a String argument; SYS_INIT ignores its argument.
        /// </summary>
        public enum UI_TYPE
        {
            DBG_WND = 0,
            SHOW_MSG_BOX,
            SYS_INIT,
        }
        #endregion
        Form_Search search_form;
        Form_Modbus modbus_form;
        Form_Modbus_User modbus_usr_form;
        Form_LogParent log_parent_form;
        callback_update_UI handle_update_ui;
        private delegate void delegate_db_op();
        private Thread db_operate_thread;
        String dbg_str;
        public Form_Main()
        {
            InitializeComponent();
            // Created before the worker starts, because generic_update_UI passes this delegate to
            // Invoke.
            handle_update_ui = new callback_update_UI(func_update_UI);
            lock_image = Btn_bp_lock.Image;
            unlock_image = Btn_bp_unlock.Image;
            // The window handle is made here, before the worker starts, so its InvokeRequired is
            // true and its Invoke waits for the message loop.
            CreateHandle();
            // Until this thread posts SYS_INIT the toolbar stays disabled, so its buttons can't be
            // clicked before the child-form fields are set.
            db_operate_thread = new Thread(this.system_init);
            db_operate_thread.Start();
        }
        private void system_init()
        {
            try
            {
                
                dbg_console = new Form_dbg_console();
                myMsgBox = new Form_myMsg();
                search_form = new Form_Search(new Form_Search.show_dbg_msg(this.generic_update_UI));
                modbus_form = new Form_Modbus(new Form_Modbus.show_dbg_msg(this.generic_update_UI));
                modbus_usr_form = new Form_Modbus_User(new Form_Modbus_User.show_dbg_msg(this.generic_update_UI));
                // Built on the UI thread: under Mono, menus built on this thread never draw.
                log_parent_form = (Form_LogParent)this.Invoke(new Func<Form_LogParent>(() => new Form_LogParent()));
                // If this or any earlier step throws, SYS_INIT is never sent. The catch then shows
                // the message and tries to close the window, swallowing any error from that
                // attempt.
                myGeneral.check_rd_key("rd.key");
                generic_update_UI((int)(Form_Main.UI_TYPE.SYS_INIT), 0);
            }catch(Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
                try
                {
                    this.Close();
                }catch
                {
                }
            }            
        }
        /// <summary>
        /// Can be called from any thread. From a worker it blocks in Invoke until the UI thread has
        /// run func_update_UI; on the UI thread it calls func_update_UI directly. The child forms
        /// receive this method as their debug-message callback.
        /// </summary>
        private void generic_update_UI(int type, Object argv)
        {
            try
            {
                if (this.InvokeRequired)
                {
                    this.Invoke(handle_update_ui, type, argv);
                }
                else
                {
                    func_update_UI(type, argv);
                }
            }catch(Exception e)
            {
                // Invoke fails only once the window is gone, so the text goes to the console.
                dbg_str = "generic_update_UI Exception: " + e.Message + "\r\n";
                Console.WriteLine(dbg_str);
            }            
        }
        /// <summary>
        /// Runs on the UI thread and acts on type; a value outside UI_TYPE does nothing. Debug text
        /// is dropped while the console window is hidden, and a message box blocks until the user
        /// dismisses it.
        /// </summary>
        private void func_update_UI(int type, Object argv)
        {
            try
            {
                if (type == (int)UI_TYPE.SYS_INIT)
                {
                    toolStrip_Main.Enabled = true;
                }
                else if (type == (int)UI_TYPE.DBG_WND)
                {
                    if (dbg_console.Visible)
                    {
                        String s = (String)argv;
                        dbg_console.AppendText(s);
                    }
                }
                else if (type == (int)UI_TYPE.SHOW_MSG_BOX)
                {
                    String s = (String)argv;
                    myMsgBox.show_msg(s);
                    myMsgBox.ShowDialog();
                }
            }catch(Exception e)
            {
                // The debug window may be what failed (it is null until system_init builds it),
                // so the text goes to the console.
                dbg_str = "func_update_UI Exception: " + e.Message + "\r\n";
                Console.WriteLine(dbg_str);
            }            
        }
        private void Form_Main_DragEnter(object sender, DragEventArgs e)
        {
        }
        
        /// <summary>
        /// Double-clicking the toolbar opens the debug console, building a new one if the old
        /// window was closed and disposed; a console that is already visible is left as it is.
        /// </summary>
        private void toolStrip_Main_DoubleClick(object sender, EventArgs e)
        {
            if (!dbg_console.Visible)
            {
                if (dbg_console.IsDisposed)
                {
                    dbg_console = new Form_dbg_console();
                }
                dbg_console.Show();
            }
        }

        /// <summary>
        /// Closing a shown form disposes it, so a disposed one is rebuilt with the same callback.
        /// Setting TopMost around Show brings the window to the front without leaving it pinned
        /// above others.
        /// </summary>
        private void show_search_form(object sender, EventArgs e)
        {
            try
            {
                if(search_form.IsDisposed)
                {
                    search_form = new Form_Search(new Form_Search.show_dbg_msg(this.generic_update_UI));
                }
                search_form.TopMost = true;
                search_form.Show();
                search_form.TopMost = false;
            } catch(Exception ex)
            {
                dbg_str = "show_search_form Exception: " + ex.Message + "\r\n";
                generic_update_UI((int)UI_TYPE.DBG_WND, dbg_str);
            }
        }

        /// <summary>
        /// The toolbar button and the menu handler below both go through show_search_form.
        /// </summary>
        private void tBtn_search_Click(object sender, EventArgs e)
        {
            show_search_form(sender, e);
        }

        private void searchDeviceToolStripMenuItem_Click(object sender, EventArgs e)
        {
            show_search_form(sender, e);
        }
        private void show_modbus_form(object sender, EventArgs e)
        {
            try
            {
                if (modbus_form.IsDisposed)
                {
                    modbus_form = new Form_Modbus(new Form_Modbus.show_dbg_msg(this.generic_update_UI));
                }
                modbus_form.TopMost = true;
                modbus_form.Show();
                modbus_form.TopMost = false;
            }
            catch (Exception ex)
            {
                dbg_str = "show_modbus_form Exception: " + ex.Message + "\r\n";
                generic_update_UI((int)UI_TYPE.DBG_WND, dbg_str);
            }
        }

        private void modbusTestToolStripMenuItem_Click(object sender, EventArgs e)
        {
            show_modbus_form(sender, e);
        }

        /// <summary>
        /// Wired to tBtn_modbus_test in the designer.
        /// </summary>
        private void toolStripButton1_Click(object sender, EventArgs e)
        {
            show_modbus_form(sender, e);
        }

        private void show_modbus_user_form(object sender, EventArgs e)
        {
            try
            {
                if (modbus_usr_form.IsDisposed)
                {
                    modbus_usr_form = new Form_Modbus_User(new Form_Modbus_User.show_dbg_msg(this.generic_update_UI));
                }
                modbus_usr_form.TopMost = true;
                modbus_usr_form.Show();
                modbus_usr_form.TopMost = false;
            }
            catch (Exception ex)
            {
                dbg_str = "show_modbus_form Exception: " + ex.Message + "\r\n";
                generic_update_UI((int)UI_TYPE.DBG_WND, dbg_str);
            }
        }

        /// <summary>
        /// Both checks run, so with both windows open two message boxes appear one after the other;
        /// setting e.Cancel keeps the application running. The search window and the user-defined
        /// Modbus window do not block closing.
        /// </summary>
        private void Form_Main_FormClosing(object sender, FormClosingEventArgs e)
        {
            if(modbus_form != null && modbus_form.Visible)
            {
                generic_update_UI((int)UI_TYPE.SHOW_MSG_BOX, "Please close Modbus Test Utility.");
                e.Cancel = true;
            }           
            if(log_parent_form != null && log_parent_form.Visible)
            {
                generic_update_UI((int)UI_TYPE.SHOW_MSG_BOX, "Please close Log Utility.");
                e.Cancel = true;
            }
        }

        /// <summary>
        /// show_modbus_user_form already reports its own errors to the debug console; this catch
        /// discards anything that still escapes.
        /// </summary>
        private void tBtn_modbus_usrtest_Click(object sender, EventArgs e)
        {
            try
            {
                show_modbus_user_form(sender, e);
            }
            catch (Exception)
            {
            }
        }

        private void modbusUserDefineTestToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                show_modbus_user_form(sender, e);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Runs on the UI thread, so a rebuilt Form_LogParent is created here directly, unlike the
        /// first one, which system_init builds through Invoke.
        /// </summary>
        private void show_log_form(object sender, EventArgs e)
        {
            try
            {                
                if (log_parent_form.IsDisposed)
                {
                    log_parent_form = new Form_LogParent();
                }
                log_parent_form.TopMost = true;
                log_parent_form.Show();
                log_parent_form.TopMost = false;
            }
            catch (Exception ex)
            {
                dbg_str = "show_search_form Exception: " + ex.Message + "\r\n";
                generic_update_UI((int)UI_TYPE.DBG_WND, dbg_str);
            }
        }

        private void tBtn_log_Click(object sender, EventArgs e)
        {
            try
            {
                show_log_form(sender, e);
            }
            catch (Exception)
            {
            }
        }
    }
}
