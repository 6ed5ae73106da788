/*
 * Drives a Modbus test window. The user picks TCP, RTU or ASCII, connects, types space-separated
 * hex bytes and sends them, and each received frame is shown as hex and decoded field by field.
 * The constructor builds one protocol object of each kind, and all of them report back through
 * generic_update_UI. btn_connect_Click puts one of them into mb_obj, configures it and runs start
 * on a new thread; start connects and then polls recv_process until stopped. Worker threads report
 * to the window by posting a UI_TYPE code and an argument, which are marshalled to func_update_UI
 * on the UI thread. The flags _cnn_flag and _run_flag are shared by the UI thread and the workers;
 * they tell start whether it is still connecting or already receiving, and stop clears both.
 */
namespace DormeVan
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using myLibrary.galnoNo;
    using myLibrary.yTool;
    using myLibrary.yForms;
    using static DormeVan.publicData;
    using System.IO.Ports;
    using System.Threading;
    using myLibrary.yProtocol;

    public partial class Form_Modbus_User : Form
    {
        /// <summary>
        /// These values are the type codes passed to generic_update_UI. The protocol objects pass
        /// MB_DBG_WND as a plain 0, so the order must not change.
        /// </summary>
        public enum UI_TYPE
        {
            MB_DBG_WND = 0,
            RECV_TXT = 1,
            SEND_BTN = 2,
            CNN_BTN = 3,
            CONNECT = 4,
            DISCNN = 5,
            PRG_BAR = 6,
        }

        /// <summary>
        /// Signature of func_update_UI, so that Control.Invoke can call it through
        /// handle_update_ui.
        /// </summary>
        private delegate void callback_update_UI(int type, Object argv);

        /// <summary>
        /// Matches the protocol's start_process, so start can run it asynchronously with
        /// BeginInvoke and poll for completion.
        /// </summary>
        private delegate int dg_exec_proc();

        /// <summary>
        /// The owner's callback. The codes passed to it are Form_Main.UI_TYPE values such as
        /// DBG_WND and SHOW_MSG_BOX, not this form's UI_TYPE.
        /// </summary>
        public delegate void show_dbg_msg(int type, Object argv);
        private show_dbg_msg show_dbg_msg_callback = null;
        /// <summary>
        /// Scratch text in which most methods build a debug message before posting it.
        /// </summary>
        private string dbg_str = "";

        private callback_update_UI handle_update_ui = null;
        /// <summary>
        /// Debug window that starts hidden. Messages reach it only while it is visible, and a
        /// double-click on the form shows it.
        /// </summary>
        private Form_dbg_console dbg_console = null;

        /// <summary>
        /// Set at Connect to one of the three protocol objects below, and null before the first
        /// Connect. show_recv_wnd and protocol_analyzer compare it by reference to decide how to
        /// split and decode frames.
        /// </summary>
        private Interface_modbus mb_obj = null;
        private Modbus_tcp mb_tcp = null;
        private Modbus_rtu mb_rtu = null;
        private Modbus_ascii mb_ascii = null;
        /// <summary>
        /// Both configuration objects are reused across connects and refilled from the controls on
        /// each Connect.
        /// </summary>
        private TCPClientSettings tcpclient_cfg = new TCPClientSettings("");
        private publicData.COMSettings serial_cfg = new publicData.COMSettings("");

        public Form_Modbus_User(show_dbg_msg showCallback)
        {
            InitializeComponent();

            // Created up front so that func_update_UI can test Visible without checking for null.
            dbg_console = new Form_dbg_console();
            // Held as a delegate so that generic_update_UI can pass it to Invoke.
            handle_update_ui = func_update_UI;
            show_dbg_msg_callback = showCallback;

            /* client and server configure initialize */
            mb_tcp = new Modbus_tcp(generic_update_UI);
            // All three protocols are created once and share generic_update_UI, so their debug
            // text follows the same path as this form's own.
            mb_rtu = new Modbus_rtu(generic_update_UI);
            mb_ascii = new Modbus_ascii(generic_update_UI);
            // Hooked here rather than in the designer file.
            FormClosing += Form_Modbus_User_FormClosing;
        }

        /// <summary>
        /// Entry point from any thread. For example, the worker in start calls it with PRG_BAR and
        /// 0, and this marshals that call to func_update_UI on the UI thread.
        /// </summary>
        private void generic_update_UI(int type, Object argv)
        {
            try
            {
                // InvokeRequired is true on the start and send threads. Invoke blocks until the UI
                // thread has run the update, so each worker waits for its own updates to finish.
                if (this.InvokeRequired)
                {
                    this.Invoke(handle_update_ui, type, argv);
                }
                else
                {
                    func_update_UI(type, argv);
                }
            }
            catch (Exception ex)
            {
                // Invoke fails only once the window is gone, so the text goes to the console.
                dbg_str = "generic_update_UI Exception: " + ex.Message + "\r\n";
                Console.WriteLine(dbg_str);
            }
        }

        /// <summary>
        /// Dispatches on the UI_TYPE code and casts argv to the type that each code expects: a
        /// string for MB_DBG_WND and RECV_TXT, a bool for SEND_BTN and an int for PRG_BAR.
        /// </summary>
        private void func_update_UI(int type, Object argv)
        {
            try
            {
                if (type == (int)UI_TYPE.MB_DBG_WND)
                {
                    // Messages are dropped, not queued, while the console is hidden.
                    if (dbg_console.Visible)
                    {
                        string msg_str = (string)argv;
                        dbg_console.AppendText(msg_str);
                    }
                }
                else if (type == (int)UI_TYPE.RECV_TXT)
                {
                    // The argument is the hex text built by show_recvdata, for example "01 03 02
                    // 00 0A ".
                    String ss = (String)argv;
                    show_recv_wnd(ss);
                    protocol_analyzer(ss);

                    // Selects the last row so that the newest received line is highlighted.
                    int index = dataGridView_recv.Rows.Count - 1;
                    if (index >= 0)
                    {
                        dataGridView_recv.Rows[index].Selected = true;
                    }
                }
                else if (type == (int)UI_TYPE.SEND_BTN)
                {
                    // When Send is re-enabled it also takes the focus.
                    bool flag = (bool)argv;
                    btn_send.Enabled = flag;
                    if (flag)
                    {
                        btn_send.Focus();
                    }
                }
                else if (type == (int)UI_TYPE.CONNECT)
                {
                    // Changing the caption is what makes the next click take the Disconnect path,
                    // because btn_connect_Click compares the Text with "Connect".
                    btn_connect.Text = "Disconnect";
                    progressBar_cnn.Value = 10;
                    btn_send.Enabled = false;
                }
                else if (type == (int)UI_TYPE.DISCNN)
                {
                    btn_connect.Text = "Connect";
                    progressBar_cnn.Value = 0;
                    btn_send.Enabled = true;
                }
                else if (type == (int)UI_TYPE.PRG_BAR)
                {
                    // 0 advances the bar during the connect wait, 1 fills it once connected, and 2
                    // empties it. With Step 3 and Maximum 200, the bar starts at 10 after CONNECT,
                    // rises 3 per tick, clamps at 200, and on the next tick wraps to 0 and steps
                    // to 3.
                    int flag = (int)argv;
                    if (flag == 0)
                    {
                        if (progressBar_cnn.Value >= progressBar_cnn.Maximum)
                        {
                            progressBar_cnn.Value = 0;
                        }
                        progressBar_cnn.PerformStep();
                    }
                    else if (flag == 1)
                    {
                        progressBar_cnn.Value = progressBar_cnn.Maximum;
                    }
                    else if (flag == 2)
                    {
                        progressBar_cnn.Value = 0;
                    }
                }
            }
            catch (Exception ex)
            {
                // The failure text goes back through generic_update_UI as an MB_DBG_WND message.
                dbg_str = "Form_Modbus func_update_UI Exception: " + ex.Message + "\r\n";
                generic_update_UI((int)UI_TYPE.MB_DBG_WND, dbg_str);
            }
        }

        /// <summary>
        /// A double-click on the form shows the debug console. Once the user closes it the console
        /// is disposed, so a new one is created in its place.
        /// </summary>
        private void Form_Modbus_User_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            try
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
            catch (Exception ex)
            {
                throw ex;
            }
        }

        private void Form_Modbus_User_Shown(object sender, EventArgs e)
        {
            // Sets the defaults: Modbus TCP, 115200 baud, NONE parity, 8 data bits and 1 stop bit.
            // Setting Text on the drop-down list selects the matching item, which raises
            // SelectedIndexChanged and lays out the TCP panel.
            comboBox_pro_type.Text = comboBox_pro_type.Items[0].ToString();
            cmbBox_baud.Text = cmbBox_baud.Items[3].ToString();
            cmbBox_parity.Text = cmbBox_parity.Items[0].ToString();
            cmbBox_databits.Text = cmbBox_databits.Items[3].ToString();
            cmbBox_stopbits.Text = cmbBox_stopbits.Items[0].ToString();
        }

        //show receive data form
        void show_recv_wnd(String s)
        {
            // Only TCP output is split into rows. Each byte takes three characters ("XX "), so the
            // first row of 24 characters holds 8 bytes and each later row holds 20 bytes.
            if (mb_obj == mb_tcp)
            {
                dbg_str = "s.Length: " + s.Length;
                generic_update_UI((int)UI_TYPE.MB_DBG_WND, dbg_str);
                /* in non-typical cases handle sticking packages */
                if (s.Length > 24)
                {
                    // Example: a 30-byte frame is 90 characters, which gives rows of characters
                    // 0–23, 24–83 and 84–89. The analyzer still receives the whole string unsplit.
                    dataGridView_recv.Rows.Add(s.Substring(0, 24));
                    for (int i = 24; i < s.Length; )
                    {
                        int len = 60;
                        if ((i + len) > s.Length)
                        {
                            len = s.Length - i;
                        }
                        dbg_str = "i: " + i + ", len: " + len;
                        generic_update_UI((int)UI_TYPE.MB_DBG_WND, dbg_str);
                        dataGridView_recv.Rows.Add(s.Substring(i, len));
                        i += len;
                    }
                    return;
                }
            }
            dataGridView_recv.Rows.Add(s);
        }

        private void comboBox_pro_type_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Index 0 is TCP; indexes 1 and 2 are the serial protocols, which share one panel.
            if (comboBox_pro_type.SelectedIndex == 0)
            {
                panel_tcp.Visible = true;
                panel_serial.Visible = false;
                panel_tcp.Location = new Point(10, 35);
            }
            else
            {
                // The port list is rebuilt on every change to a serial type, so ports plugged in
                // since the last change appear. The first port found is preselected.
                cmbBox_com.Items.Clear();
                try
                {
                    string[] portnames = SerialPort.GetPortNames();
                    for (int i = 0; i < portnames.Length; i++)
                    {
                        cmbBox_com.Items.Add(portnames[i]);
                    }
                    if (portnames.Length > 0)
                    {
                        cmbBox_com.Text = cmbBox_com.Items[0].ToString();
                    }
                }
                catch (Exception ex)
                {
                    dbg_str = "GetPortNames exception: " + ex.Message + "\r\n";
                    // This goes to the owner's debug window, because the failure happens on the UI
                    // thread outside a connection.
                    show_dbg_msg_callback((int)Form_Main.UI_TYPE.DBG_WND, dbg_str);
                }
                panel_tcp.Visible = false;
                panel_serial.Visible = true;
                // Both panels are moved to the same spot, and only the visible one shows there.
                panel_serial.Location = new Point(10, 35);
            }
        }

        private void btn_connect_Click(object sender, EventArgs e)
        {
            // Clearing both grids first means that each connect, and each disconnect, starts with
            // empty views.
            recv_clear();
            // The button stays disabled while this handler runs; the finally re-enables it,
            // including after the validation returns below.
            btn_connect.Enabled = false;

            try
            {
                if (btn_connect.Text.Equals("Connect"))
                {
                    /* TCP Client */
                    if (comboBox_pro_type.SelectedIndex == 0)
                    {
                        string ip_str = rip_input.get_ip_str();
                        // An empty string from get_ip_str is taken to mean that no valid address
                        // was entered.
                        if (ip_str.Equals(""))
                        {
                            show_dbg_msg_callback((int)Form_Main.UI_TYPE.SHOW_MSG_BOX, "Remote IP invalid");
                            return;
                        }
                        // Only emptiness is checked here; the designer limits the box to 5
                        // characters, and the port is passed on as text.
                        if (textBox_rport.Text.Equals(""))
                        {
                            show_dbg_msg_callback((int)Form_Main.UI_TYPE.SHOW_MSG_BOX, "Remote Port invalid");
                            return;
                        }
                        tcpclient_cfg.RemoteIP = ip_str;
                        tcpclient_cfg.RemotePort = textBox_rport.Text;
                        mb_obj = mb_tcp;
                        mb_obj.change_config_process(tcpclient_cfg);
                        start_thread();
                    }
                    /* COM Client */
                    else if ((comboBox_pro_type.SelectedIndex == 1) || (comboBox_pro_type.SelectedIndex == 2))
                    {
                        // Serial settings go across as the combo boxes' text, for example "115200"
                        // and "NONE".
                        serial_cfg.PortName = cmbBox_com.Text;
                        serial_cfg.BaudRate = cmbBox_baud.Text;
                        serial_cfg.Parity = cmbBox_parity.Text;
                        serial_cfg.DataBits = cmbBox_databits.Text;
                        serial_cfg.StopBits = cmbBox_stopbits.Text;
                        if (comboBox_pro_type.SelectedIndex == 1)
                        {
                            mb_obj = mb_rtu;
                        }
                        else
                        {
                            mb_obj = mb_ascii;
                        }
                        mb_obj.change_config_process(serial_cfg);
                        start_thread();
                    }
                }
                else
                {
                    // The caption reads Disconnect, so the click stops the current connection.
                    stop();
                }
            }
            catch (Exception ex)
            {
                dbg_str = "btn_adu_Click Exception: " + ex.Message + "\r\n";
                generic_update_UI((int)UI_TYPE.MB_DBG_WND, dbg_str);
            }
            finally
            {
                btn_connect.Enabled = true;
            }
        }

        void recv_clear()
        {
            dataGridView_recv.Rows.Clear();
            dataGridView_analyzer.Rows.Clear();
        }

        /// <summary>
        /// Runs start on its own thread so the UI stays responsive while connecting and receiving.
        /// Nothing happens if no protocol has been chosen yet.
        /// </summary>
        public void start_thread()
        {
            if (mb_obj == null)
            {
                return;
            }
            exec_start_thread = new System.Threading.Thread(start);
            exec_start_thread.Start();
        }

        /// <summary>
        /// exec_process holds start_process for the asynchronous call in start. exec_start_thread
        /// runs start and exec_thread runs send.
        /// </summary>
        dg_exec_proc exec_process = null;
        System.Threading.Thread exec_start_thread = null;
        System.Threading.Thread exec_thread = null;
        /// <summary>
        /// _run_flag is true only while the receive loop runs. _cnn_flag is true only during the
        /// connect phase.
        /// </summary>
        bool _run_flag = false;
        bool _cnn_flag = false;

        void start()
        {
            try
            {
                // Raising _cnn_flag marks the connect phase. It lets stop cancel the wait below,
                // and it tells the catch that a failure was a failed connect.
                _run_flag = false;
                _cnn_flag = true;
                generic_update_UI((int)UI_TYPE.CONNECT, 0);
                generic_update_UI((int)UI_TYPE.MB_DBG_WND, "Start...\r\n");

                /* start_process process */
                exec_process = mb_obj.start_process;
                int ret;
                // start_process runs on a thread-pool thread while this thread ticks the progress
                // bar every 500 ms. Clearing _cnn_flag ends the ticking early, but EndInvoke still
                // waits for start_process to return and rethrows any exception it raised.
                IAsyncResult iResult = exec_process.BeginInvoke(null, null);
                while (!iResult.IsCompleted && _cnn_flag)
                {
                    generic_update_UI((int)UI_TYPE.PRG_BAR, 0);
                    Thread.Sleep(500);
                }
                exec_process.EndInvoke(iResult);
                // A Disconnect during the connect phase has cleared _cnn_flag. The receive loop
                // then does not start, and the finally stops the protocol that has just connected.
                if (!_cnn_flag)
                {
                    return;
                }
                // From here on, exceptions are logged to the console instead of being reported as
                // "Connect failed".
                _cnn_flag = false;
                generic_update_UI((int)UI_TYPE.MB_DBG_WND, "Ready\r\n");
                generic_update_UI((int)UI_TYPE.SEND_BTN, true);

                generic_update_UI((int)UI_TYPE.PRG_BAR, 1);
                // recv_process is given the buffer capacity and reports the received byte count in
                // rlen. A positive return with rlen above zero shows the data, a negative rlen
                // ends the loop, and anything else polls again after 1 ms.
                byte[] rbuf = new byte[1024];
                int rlen = 0;
                _run_flag = true;
                while (_run_flag)
                {
                    Thread.Sleep(1);
                    ret = mb_obj.recv_process(ref rbuf, rbuf.Length, ref rlen);
                    if ((ret > 0) && (rlen > 0))
                    {
                        show_recvdata(rbuf, rlen);
                    }
                    else if (rlen < 0)
                    {
                        break;
                    }
                }
            }
            catch (ThreadAbortException) { }
            catch (Exception ex)
            {
                // A ThreadAbortException is swallowed above. For any other exception, _cnn_flag
                // tells a failed connect apart from a failure while receiving.
                if (_cnn_flag)
                {
                    show_dbg_msg_callback((int)Form_Main.UI_TYPE.SHOW_MSG_BOX, "Connect failed");
                }
                else
                {
                    dbg_str = "Form_Modbus start: " + ex.Message + "\r\n";
                    generic_update_UI((int)UI_TYPE.MB_DBG_WND, dbg_str);
                }
            }
            finally
            {
                // Runs however the thread ends: after stop, on an error, or on a negative rlen.
                // After a Disconnect, stop_process is therefore called once from stop and once
                // again here.
                mb_obj.stop_process();
                generic_update_UI((int)UI_TYPE.DISCNN, 0);
            }
        }

        /// <summary>
        /// Called from the UI thread by Disconnect and on closing, and from the send thread when a
        /// send fails. Clearing the flags lets the receive loop exit once its current recv_process
        /// call returns.
        /// </summary>
        public void stop()
        {
            try
            {
                generic_update_UI((int)UI_TYPE.MB_DBG_WND, "Stoped\r\n");
                _run_flag = false;
                _cnn_flag = false;
                mb_obj.stop_process();
                generic_update_UI((int)UI_TYPE.DISCNN, 0);
            }
            catch (Exception ex)
            {
                dbg_str = "stop: " + ex.Message + "\r\n";
                generic_update_UI((int)UI_TYPE.MB_DBG_WND, dbg_str);
            }
        }

        /// <summary>
        /// Closing the window while connected stops the receive loop and the connection, as
        /// Disconnect does.
        /// </summary>
        private void Form_Modbus_User_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Only the receiving phase is stopped here; while the window is still connecting,
            // _run_flag is false.
            if (_run_flag)
            {
                stop();
            }
        }

        /// <summary>
        /// Turns the first rlen bytes into upper-case hex pairs, each followed by a space; for
        /// example, bytes 1 and 3 become "01 03 ". The text is non-empty exactly when rlen is above
        /// zero.
        /// </summary>
        void show_recvdata(byte[] rbuf, int rlen)
        {
            try
            {
                string str = "";
                for (int i = 0; i < rlen; i++)
                {
                    str += rbuf[i].ToString("X2") + " ";
                }
                if (str != null && str.Length > 0)
                {
                    generic_update_UI((int)UI_TYPE.RECV_TXT, str);
                    dbg_str = "recv: " + str + "\r\n";
                    generic_update_UI((int)UI_TYPE.MB_DBG_WND, dbg_str);

                }
            }
            catch (Exception ex)
            {
                dbg_str = "show_recvdata: " + ex.Message + "\r\n";
                generic_update_UI((int)UI_TYPE.MB_DBG_WND, dbg_str);
            }
        }

        private void btn_send_Click(object sender, EventArgs e)
        {
            try
            {
                // The parsing and sending happen on another thread; the click only starts that
                // thread.
                send_thread();    
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void send_thread()
        {
            // Rejects an empty box before any thread is started. Text made only of blank lines or
            // spaces passes this check and is caught in send.
            if (Txt_send.Text.Length == 0)
            {
                show_dbg_msg_callback((int)Form_Main.UI_TYPE.SHOW_MSG_BOX, "Invalid command.");
                return;
            }

            exec_thread = new System.Threading.Thread(send);
            exec_thread.Start();
        }

        /// <summary>
        /// Validates and collects the typed bytes, has the protocol object build a frame from them,
        /// logs it and sends it. Send is disabled for the whole time and re-enabled in the finally.
        /// </summary>
        void send()
        {
            int ret;
            byte[] sbuf = new byte[1024];
            string[] wbuf = new string[1024];
            string[] argv = null;
            string[] lines;

            try
            {
                generic_update_UI((int)UI_TYPE.SEND_BTN, false);

                // Multiline TextBox lines end in "\r\n" (Windows) or "\n" (Mono). Blank lines and
                // repeated spaces are dropped.
                lines = Txt_send.Text.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);
                // After dropping empty entries, text made only of line breaks leaves nothing to
                // parse.
                if (lines == null || lines.Length == 0)
                {
                    show_dbg_msg_callback((int)Form_Main.UI_TYPE.SHOW_MSG_BOX, "Invalid command.");
                    return;
                }

                int j = 0;
                for (int i = 0; i < lines.Length; i++)
                {
                    argv = lines[i].Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
                    if (argv == null || argv.Length == 0)
                    {
                        continue;
                    }
                    for (int k = 0; k < argv.Length; k++)
                    {
                        // Each token must be exactly two characters and parse as hex. For example,
                        // "01 03 00 00 00 0A" gives six tokens, while "1 03" stops at "1" and
                        // shows a message box.
                        if (argv[k].Length != 2)
                        {
                            dbg_str = "Invalid command: " + argv[k];
                            show_dbg_msg_callback((int)Form_Main.UI_TYPE.SHOW_MSG_BOX, dbg_str);
                            return;
                        }
                        try
                        {
                            Convert.ToInt16(argv[k], 16);
                        }
                        catch (Exception)
                        {
                            dbg_str = "Invalid command: " + argv[k];
                            show_dbg_msg_callback((int)Form_Main.UI_TYPE.SHOW_MSG_BOX, dbg_str);
                            return;
                        }
                        wbuf[j++] = argv[k];
                    }
                }

                // Reached with no tokens when every line held only spaces.
                if (j <= 0)
                {
                    show_dbg_msg_callback((int)Form_Main.UI_TYPE.SHOW_MSG_BOX, "Invalid command");
                    return;
                }
                // Copies the j tokens into an array one entry longer, which leaves a trailing null
                // entry.
                argv = new string[j + 1];
                for (int k = 0; k < j; k++)
                {
                    argv[k] = wbuf[k];
                }
                // protocol_process builds the frame into sbuf and returns its length, and that
                // many bytes are logged and then sent. mb_obj is null until the first Connect; in
                // that case this call throws, and the catch logs the error and calls stop.
                ret = mb_obj.protocol_process(argv, ref sbuf);
                dbg_str = "send: ";
                for (int i = 0; i < ret; i++)
                {
                    dbg_str += sbuf[i].ToString("X2") + ",";
                }
                dbg_str += "\r\n";
                generic_update_UI((int)UI_TYPE.MB_DBG_WND, dbg_str);
                mb_obj.send_process(sbuf, ret);
            }
            catch (Exception ex)
            {
                dbg_str = "Form_Modbus_User send data: " + ex.Message + "\r\n";
                generic_update_UI((int)UI_TYPE.MB_DBG_WND, dbg_str);
                // Any failure while building or sending the frame also drops the connection.
                stop();
            }
            finally
            {
                generic_update_UI((int)UI_TYPE.SEND_BTN, true);
            }
        }

        private void btn_clean_Click(object sender, EventArgs e)
        {
            Txt_send.Clear();
        }

        /// <summary>
        /// Decodes the start of a PDU that begins at offset: the unit ID, the function code, and
        /// then either the exception code (when the function code's high bit is set) or the first
        /// data byte. It returns 2, the position of that third byte counted from offset, or -1 if
        /// fewer than three bytes remain before len. Example: 01 83 02 shows Unit ID 0x01, Function
        /// Code 0x83 and Exception Code 0x02, and returns 2.
        /// </summary>
        int protocol_analyzer_adu(byte[] sbuf, int offset, int len)
        {
            int idx = offset;
            string str = "";
            byte fc = 0;

            for (int i = 0; (i < 8) && (idx < len); i++, idx++)
            {
                switch (i)
                {
                    case 0:
                        str = "Unit ID: 0x" + sbuf[idx].ToString("X2");
                        dataGridView_analyzer.Rows.Add(str);
                        break;
                    case 1:
                        fc = sbuf[idx];
                        str = "Function Code: 0x" + sbuf[idx].ToString("X2");
                        dataGridView_analyzer.Rows.Add(str);
                        break;
                    case 2:
                        if ((fc & 0x80) == 0x80)
                        {
                            str = "Exception Code: 0x" + sbuf[idx].ToString("X2");
                            dataGridView_analyzer.Rows.Add(str);
                            return i;
                        }
                        else
                        {
                            str = "[0]: 0x" + sbuf[idx].ToString("X2");
                            dataGridView_analyzer.Rows.Add(str);
                            return i;
                        }
                    default:
                        break;
                }
            }
            return -1;
        }

        /// <summary>
        /// Decodes the MBAP header as three big-endian 16-bit fields and then the PDU from byte 6.
        /// Example: 00 01 00 00 00 06 shows Transaction ID 0x0001, Protocol ID 0x0000 and Data
        /// Length 0x0006. A field is shown only once both of its bytes are present.
        /// </summary>
        void protocol_analyzer_tcp(byte[] sbuf, int len)
        {
            int val;
            string str = "";

            val = 0;
            try
            {
                for (int i = 0; i < 6 && i < len; i++)
                {
                    switch (i)
                    {
                        case 0:
                            val = sbuf[i] << 8;
                            break;
                        case 1:
                            val += sbuf[i];
                            str = "Transaction ID: 0x" + val.ToString("X4");
                            dataGridView_analyzer.Rows.Add(str);
                            break;
                        case 2:
                            val = sbuf[i] << 8;
                            break;
                        case 3:
                            val += sbuf[i];
                            str = "Protocol ID: 0x" + val.ToString("X4");
                            dataGridView_analyzer.Rows.Add(str);
                            break;
                        case 4:
                            val = sbuf[i] << 8;
                            break;
                        case 5:
                            val += sbuf[i];
                            str = "Data Length: 0x" + val.ToString("X4");
                            dataGridView_analyzer.Rows.Add(str);
                            break;
                        default:
                            break;
                    }
                }
                if (len > 6)
                {
                    // The returned position is not needed here, because TCP has no trailer.
                    protocol_analyzer_adu(sbuf, 6, len);
                }
            }
            catch (Exception ex)
            {
                dbg_str = "protocol_analyzer_tcp: " + ex.Message + "\r\n";
                generic_update_UI((int)UI_TYPE.MB_DBG_WND, dbg_str);
            }
        }

        void protocol_analyzer_rtu(byte[] sbuf, int len)
        {
            int val;
            string str = "";

            val = 0;
            try
            {
                int ret = protocol_analyzer_adu(sbuf, 0, len);
                if (ret == -1)
                {
                    return;
                }
                // Since protocol_analyzer_adu returns 2 on success, the CRC line appears only for
                // 5-byte frames. The two bytes after the third are read with the first as the high
                // byte; for example, 01 83 02 C0 F1 shows CRC16 0xC0F1.
                if (ret == (len - 3))
                {
                    val = sbuf[ret + 1] << 8;
                    val += sbuf[ret + 2];
                    str = "CRC16: 0x" + val.ToString("X4");
                    dataGridView_analyzer.Rows.Add(str);
                }
            }
            catch (Exception ex)
            {
                dbg_str = "protocol_analyzer_ascii: " + ex.Message + "\r\n";
                generic_update_UI((int)UI_TYPE.MB_DBG_WND, dbg_str);
            }
        }

        void protocol_analyzer_ascii(byte[] sbuf, int len)
        {
            int pos;
            string str = "";
            byte tmp_val;
            byte[] tmp_sbuf = new byte[256];
            int idx = 0;

            try
            {
                // An ASCII frame must begin with ':'; any other first byte leaves only the cleared
                // grid.
                if (sbuf[0] == ':')
                {
                    str = "Start Code: 0x" + sbuf[0].ToString("X2");
                    dataGridView_analyzer.Rows.Add(str);
                }
                else
                {
                    return;
                }

                pos = 0;
                // Decodes hex characters into bytes, skipping the start code and the last two
                // bytes. pos marks whether a high nibble is pending, and any non-hex character
                // discards a pending half byte. Example: ":0183027A" followed by CR LF (11 bytes)
                // decodes to 01 83 02 7A, with idx equal to 4.
                for (int i = 1; i < (len - 2); i++)
                {
                    if (sbuf[i] >= '0' && sbuf[i] <= '9')
                    {
                        tmp_val = (byte)(sbuf[i] - '0');
                    }
                    else if (sbuf[i] >= 'A' && sbuf[i] <= 'F')
                    {
                        tmp_val = (byte)(sbuf[i] - 'A' + 10);
                    }
                    else if (sbuf[i] >= 'a' && sbuf[i] <= 'f')
                    {
                        tmp_val = (byte)(sbuf[i] - 'a' + 10);
                    }
                    else
                    {
                        pos = 0;
                        continue;
                    }
                    if (pos == 0)
                    {
                        pos++;
                        // The high nibble is stored first. The low nibble is added on the next
                        // digit, and only then does idx advance, so a trailing odd digit is never
                        // counted.
                        tmp_sbuf[idx] = (byte)((tmp_val << 4) & 0xF0);
                    }
                    else if(pos == 1)
                    {
                        pos = 0;
                        tmp_sbuf[idx++] += tmp_val;
                    }
                }

                int ret = protocol_analyzer_adu(tmp_sbuf, 0, idx);
                if (ret == -1)
                {
                    return;
                }
                // True only when exactly four bytes were decoded; the fourth is then shown as the
                // LRC, which is 0x7A in the example above.
                if (ret == (idx - 2))
                {
                    str = "LRC: 0x" + tmp_sbuf[ret + 1].ToString("X2");
                    dataGridView_analyzer.Rows.Add(str);
                }
            }
            catch (Exception ex)
            {
                dbg_str = "protocol_analyzer_ascii: " + ex.Message + "\r\n";
                generic_update_UI((int)UI_TYPE.MB_DBG_WND, dbg_str);
            }
        }

        void protocol_analyzer(string s)
        {
            string[] tSplit = null;
            // As large as start's receive buffer, which one row can fill.
            byte[] rPDU = new byte[1024];

            // Only the latest frame is analyzed; earlier results are cleared.
            dataGridView_analyzer.Rows.Clear();
            if (s.Equals(""))
            {
                return;
            }
            // The hex text from show_recvdata ends with a space, so the last piece is empty and is
            // skipped below. Text with no space at all returns here.
            tSplit = s.Split(' ');
            if (tSplit == null || tSplit.Length < 2)
            {
                return;
            }

            int tlen = 0;
            for (int i = 0; i < tSplit.Length; i++)
            {
                if (tSplit[i] == "" || tSplit[i] == null)
                {
                    continue;
                }
                // Converts the hex text back into bytes. One row can hold up to 1024 bytes, the
                // size of start's receive buffer.
                rPDU[tlen++] = (byte)Convert.ToInt16(tSplit[i], 16);
            }

            // The active protocol object decides how the bytes are decoded.
            if (mb_obj == mb_tcp)
            {
                protocol_analyzer_tcp(rPDU, tlen);
            }
            else if (mb_obj == mb_rtu)
            {

                protocol_analyzer_rtu(rPDU, tlen);
            }
            else if (mb_obj == mb_ascii)
            {
                protocol_analyzer_ascii(rPDU, tlen);
            }

            // Clears the selection so that no analyzer row is highlighted.
            dataGridView_analyzer.ClearSelection();
        }
    }
}
