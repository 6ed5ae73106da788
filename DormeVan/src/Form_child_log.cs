/*
 * Child window that holds a TCP console connection, shows each text chunk it receives and passes
 * the same text to the connection's log file. A worker thread polls the connection every 300 ms
 * and reconnects through a modal wait dialog when the link drops. It ends when _run_flag is
 * cleared or stop aborts it. Every UI change, from any thread, goes through generic_update_UI,
 * which marshals onto the UI thread and hands a UI_TYPE code and its argument to func_update_UI.
 * The start button's tooltip, Stop or Start, is what a toolbar click reads to choose between
 * stopping and starting.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using myLibrary.yTool;
using myLibrary.yForms;

namespace DormeVan
{
    public class Form_child_log : Form
    {
        /// <summary>
        /// Codes passed as the int type to generic_update_UI; declaration order gives SHOW_MSG_BOX
        /// 0 through RECV_TXT 5.
        /// </summary>
        public enum UI_TYPE
        {
            SHOW_MSG_BOX = 0,
            SYS_INIT,
            BUTTON_START,
            BUTTON_EN,
            STATUS_MSG,
            RECV_TXT,
        }

        private delegate void delegate_db_op();
        private delegate void callback_update_UI(int type, object argv);
        private callback_update_UI handle_update_ui;

        private console_tcp cns_tcp;
        private System.Threading.Thread db_operate_thread;
        private System.Threading.Thread exec_start_thread;

        private dg_exec_proc exec_process;
        private delegate int dg_exec_proc();

        private myLibrary.yForms.Form_myMsg myMsgBox = new Form_myMsg();

        /// <summary>
        /// The start button begins with the Stop picture. The toolbar stays disabled until
        /// system_init, run on its own thread, posts SYS_INIT; connecting waits for the Shown
        /// event.
        /// </summary>
        public Form_child_log(string dev_ip, string cport, string log_file)
        {
            InitializeComponent();
            handle_update_ui = func_update_UI;
            toolStrip_main.Enabled = false;
            tStripBtn_start.Image = imageList_startBtn.Images[1];

            cns_tcp = new console_tcp(dev_ip, cport, log_file);

            this.db_operate_thread = new System.Threading.Thread(this.system_init);
            this.db_operate_thread.Start();

        }

        private void system_init()
        {
            try
            {
                generic_update_UI((int)UI_TYPE.SYS_INIT, 0);

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                try
                {
                    this.Close();
                }
                catch { }
            }
        }

        /// <summary>
        /// Invoke is synchronous, so a worker calling this waits until the UI thread has applied
        /// the change, including any message box the user must close.
        /// </summary>
        private void generic_update_UI(int type, object argv)
        {
            try
            {
                if (this.InvokeRequired == true)
                {
                    this.Invoke(handle_update_ui, new object[] { type, argv });
                }
                else
                {
                    func_update_UI(type, argv);
                }
            }
            catch (Exception ex)
            {
                // Invoke fails only once the window is gone, so the text goes to the console.
                Console.WriteLine("generic_update_UI Exception: " + ex.Message + "\r\n");
            }

        }

        /// <summary>
        /// argv must match the type: bool for BUTTON_START and BUTTON_EN, string for STATUS_MSG,
        /// SHOW_MSG_BOX and RECV_TXT, and it is ignored for SYS_INIT. A wrong type throws
        /// InvalidCastException, which is caught and shown in a message box. Unknown codes do
        /// nothing.
        /// </summary>
        private void func_update_UI(int type, object argv)
        {
            try
            {
                if (type == (int)UI_TYPE.SYS_INIT)
                {
                    toolStrip_main.Enabled = true;
                }
                else if (type == (int)UI_TYPE.BUTTON_START)
                {
                    bool flag = (bool)argv;
                    if (flag == true)
                    {
                        // true means running: the button shows image 1 and reads Stop, which
                        // tStripBtn_start_Click checks to decide what a click does.
                        tStripBtn_start.Image = imageList_startBtn.Images[1];
                        tStripBtn_start.ToolTipText = "Stop";
                    }
                    else
                    {
                        tStripBtn_start.Image = imageList_startBtn.Images[0];
                        tStripBtn_start.ToolTipText = "Start";
                    }
                }
                else if (type == (int)UI_TYPE.BUTTON_EN)
                {
                    bool flag = (bool)argv;
                    toolStrip_main.Enabled = flag;
                }
                else if (type == (int)UI_TYPE.STATUS_MSG)
                {
                    string dispStr = (string)argv;
                    tSStatusLabel.Text = dispStr;
                }
                else if (type == (int)UI_TYPE.SHOW_MSG_BOX)
                {
                    string dispStr = (string)argv;
                    myMsgBox.show_msg(dispStr);
                    myMsgBox.ShowDialog();
                }
                else if (type == (int)UI_TYPE.RECV_TXT)
                {
                    string dispStr = (string)argv;
                    // Each chunk goes both to the screen and to the log file held by cns_tcp, on
                    // the UI thread.
                    textBox_recv.AppendText(dispStr);
                    cns_tcp.write_log(dispStr);
                }
            }
            catch (Exception ex)
            {
                generic_update_UI((int)UI_TYPE.SHOW_MSG_BOX, "func_update_UI Exception: " + ex.Message + "\r\n");
            }
        }

        /// <summary>
        /// Returns 0 when the wait dialog reports success and -1 otherwise; exceptions come back
        /// wrapped with this method's name. The toolbar stays disabled while the modal Form_waitMsg
        /// runs against cns_tcp.
        /// </summary>
        public int connect_tcp_console()
        {
            try
            {
                generic_update_UI((int)UI_TYPE.BUTTON_START, true);
                generic_update_UI((int)UI_TYPE.STATUS_MSG, "Connecting...");
                generic_update_UI((int)UI_TYPE.BUTTON_EN, false);
                Form_waitMsg dlg_waitCn = new Form_waitMsg(this.cns_tcp);
                dlg_waitCn.ShowDialog();

                generic_update_UI((int)UI_TYPE.BUTTON_EN, true);

                // Success needs "Finished" after the first character. "Connect Finished" gives
                // index 8 and passes; a missing word gives -1 and a string starting with
                // "Finished" gives 0, and both count as failures.
                if (dlg_waitCn.result_str.IndexOf("Finished") <= 0)
                {
                    generic_update_UI((int)UI_TYPE.BUTTON_START, false);
                    generic_update_UI((int)UI_TYPE.STATUS_MSG, "Connect Failed");
                    generic_update_UI((int)UI_TYPE.SHOW_MSG_BOX, dlg_waitCn.result_str);
                    return (-1);
                }
                else
                {
                    generic_update_UI((int)UI_TYPE.BUTTON_START, true);
                    generic_update_UI((int)UI_TYPE.STATUS_MSG, "Connect OK");
                }

                return 0;
            }
            catch (Exception ex)
            {
                throw new Exception("connect_tcp_console:" + ex.Message);
            }
        }

        public void start_thread()
        {
            exec_start_thread = new System.Threading.Thread(start);
            exec_start_thread.Start();
        }

        bool _run_flag;
        /// <summary>
        /// Runs on exec_start_thread. The finally block stops the connection however the loop ends,
        /// including the ThreadAbortException raised by stop, which is swallowed.
        /// </summary>
        private void start()
        {
            try
            {
                byte[] rbuf = new byte[1024];
                int rlen;

                _run_flag = true;
                while (_run_flag)
                {
                    // The 300 ms pause paces both reconnect attempts and reads.
                    System.Threading.Thread.Sleep(300);
                    if (cns_tcp.cnn_flag == false)
                    {
                        // The result is not checked; while cnn_flag stays false, the next pass
                        // tries again.
                        connect_tcp_console();
                        continue;
                    }

                    // Reads up to 1024 bytes. A positive count is shown, a negative one marks the
                    // link down so the next pass reconnects, and zero just waits for the next
                    // pass.
                    rlen = cns_tcp.recv_process(rbuf, rbuf.Length);
                    if (rlen > 0)
                    {
                        Console.WriteLine("recv: " + rlen);
                        this.show_recvdata(rbuf, rlen);
                    }
                    else if (rlen < 0)
                    {
                        cns_tcp.cnn_flag = false;
                        cns_tcp.stop_process();
                        generic_update_UI((int)UI_TYPE.STATUS_MSG, "Disconnected");
                    }
                }
                Console.WriteLine("log stopped");
            }
            catch (System.Threading.ThreadAbortException)
            {
            }
            catch (System.Exception ex)
            {
                Console.WriteLine("start:" + ex.Message);
            }
            finally
            {
                cns_tcp.stop_process();
            }
        }

        private void show_recvdata(byte[] rbuf, int rlen)
        {
            try
            {
                // Only the first rlen bytes are converted, so leftover bytes from earlier reads in
                // the reused buffer are never shown.
                string s = myConvert.byte2str(rbuf, 0, rlen);
                Console.WriteLine("show: " + s.Length);

                generic_update_UI((int)UI_TYPE.RECV_TXT, s);
            }
            catch (Exception ex)
            {
                generic_update_UI((int)UI_TYPE.SHOW_MSG_BOX, "show_recvdata Exception: " + ex.Message + "\r\n");
            }
        }

        /// <summary>
        /// Sets the UI to Start and Stopped first, closes the connection, then clears _run_flag so
        /// the loop can exit on its own. Finally it aborts the worker if it is still alive, which
        /// ends it without waiting for the next loop check.
        /// </summary>
        public void stop()
        {
            try
            {
                this.generic_update_UI((int)UI_TYPE.BUTTON_START, false);
                this.generic_update_UI((int)UI_TYPE.STATUS_MSG, "Stopped");
                this.cns_tcp.stop_process();

                _run_flag = false;

                if (exec_start_thread != null && exec_start_thread.IsAlive == true)
                {
                    exec_start_thread.Abort();
                }
            }
            catch (Exception ex)
            {
                this.generic_update_UI((int)UI_TYPE.SHOW_MSG_BOX, "Form_child stop Exception: " + ex.Message + "\r\n");
            }
        }

        #region UI Event

        private void tStripBtn_start_Click(object sender, EventArgs e)
        {
            try
            {
                // A Stop tooltip means a worker is active. Starting launches the worker even when
                // connect fails, because its loop keeps retrying.
                if (tStripBtn_start.ToolTipText.Equals("Stop") == true)
                {
                    this.stop();
                }
                else
                {
                    this.connect_tcp_console();
                    this.start_thread();
                }
            }
            catch (Exception ex)
            {
                this.generic_update_UI((int)UI_TYPE.SHOW_MSG_BOX, "tStripBtn_start Exception: " + ex.Message + "\r\n");
            }
        }

        /// <summary>
        /// Connects and starts the worker once the window is first displayed; a failed connect
        /// still starts the retrying worker.
        /// </summary>
        private void Form_child_log_Shown(object sender, EventArgs e)
        {
            try
            {
                this.connect_tcp_console();
                this.start_thread();
            }
            catch (Exception ex)
            {
                this.generic_update_UI((int)UI_TYPE.SHOW_MSG_BOX, "Form_child_log_Shown Exception: " + ex.Message + "\r\n");
            }
        }

        private void tStripBtn_clear_Click(object sender, EventArgs e)
        {
            try
            {
                textBox_recv.Clear();
            }
            catch (Exception ex)
            {
                this.generic_update_UI((int)UI_TYPE.SHOW_MSG_BOX, "tStripBtn_clear_Click Exception: " + ex.Message + "\r\n");
            }
        }

        /// <summary>
        /// Stops the worker and the connection before the window closes.
        /// </summary>
        private void Form_child_log_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                stop();
            }
            catch (Exception ex)
            {
                this.generic_update_UI((int)UI_TYPE.SHOW_MSG_BOX, "Form_child_log_FormClosing Exception: " + ex.Message + "\r\n");
            }
        }

        #endregion

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ToolStrip toolStrip_main;
        private System.Windows.Forms.ToolStripButton tStripBtn_start;
        private System.Windows.Forms.ImageList imageList_startBtn;
        private System.Windows.Forms.ToolStripButton tStripBtn_clear;
        private System.Windows.Forms.TextBox textBox_recv;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel tSStatusLabel;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Image list index 0 is the Start picture and index 1 the Stop picture, the two indices
        /// func_update_UI switches between. Shown and FormClosing are wired here to connect on
        /// display and stop on close.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form_child_log));
            this.toolStrip_main = new System.Windows.Forms.ToolStrip();
            this.tStripBtn_start = new System.Windows.Forms.ToolStripButton();
            this.tStripBtn_clear = new System.Windows.Forms.ToolStripButton();
            this.imageList_startBtn = new System.Windows.Forms.ImageList(this.components);
            this.textBox_recv = new System.Windows.Forms.TextBox();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.tSStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStrip_main.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip_main
            // 
            this.toolStrip_main.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tStripBtn_start,
            this.tStripBtn_clear});
            this.toolStrip_main.Location = new System.Drawing.Point(0, 0);
            this.toolStrip_main.Name = "toolStrip_main";
            this.toolStrip_main.Size = new System.Drawing.Size(490, 25);
            this.toolStrip_main.TabIndex = 0;
            this.toolStrip_main.Text = "toolStrip1";
            // 
            // tStripBtn_start
            // 
            this.tStripBtn_start.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tStripBtn_start.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tStripBtn_start.Name = "tStripBtn_start";
            this.tStripBtn_start.Size = new System.Drawing.Size(23, 22);
            this.tStripBtn_start.Text = "Stop";
            this.tStripBtn_start.Click += new System.EventHandler(this.tStripBtn_start_Click);
            // 
            // tStripBtn_clear
            // 
            this.tStripBtn_clear.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tStripBtn_clear.Image = ((System.Drawing.Image)(resources.GetObject("tStripBtn_clear.Image")));
            this.tStripBtn_clear.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tStripBtn_clear.Name = "tStripBtn_clear";
            this.tStripBtn_clear.Size = new System.Drawing.Size(23, 22);
            this.tStripBtn_clear.Text = "Clear";
            this.tStripBtn_clear.Click += new System.EventHandler(this.tStripBtn_clear_Click);
            // 
            // imageList_startBtn
            // 
            this.imageList_startBtn.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList_startBtn.ImageStream")));
            this.imageList_startBtn.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList_startBtn.Images.SetKeyName(0, "start_32x32.png");
            this.imageList_startBtn.Images.SetKeyName(1, "error_32x32.png");
            // 
            // textBox_recv
            // 
            this.textBox_recv.BackColor = System.Drawing.SystemColors.ButtonHighlight;
            this.textBox_recv.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBox_recv.Location = new System.Drawing.Point(0, 25);
            this.textBox_recv.Multiline = true;
            this.textBox_recv.Name = "textBox_recv";
            this.textBox_recv.ReadOnly = true;
            this.textBox_recv.Size = new System.Drawing.Size(490, 244);
            this.textBox_recv.TabIndex = 1;
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tSStatusLabel});
            this.statusStrip1.Location = new System.Drawing.Point(0, 239);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(490, 30);
            this.statusStrip1.TabIndex = 2;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // tSStatusLabel
            // 
            this.tSStatusLabel.Name = "tSStatusLabel";
            this.tSStatusLabel.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.tSStatusLabel.Size = new System.Drawing.Size(135, 25);
            this.tSStatusLabel.Text = "Connecting...";
            // 
            // Form_child_log
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(490, 269);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.textBox_recv);
            this.Controls.Add(this.toolStrip_main);
            this.Name = "Form_child_log";
            this.ShowIcon = false;
            this.Text = "TCP Console Log";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form_child_log_FormClosing);
            this.Shown += new System.EventHandler(this.Form_child_log_Shown);
            this.toolStrip_main.ResumeLayout(false);
            this.toolStrip_main.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
