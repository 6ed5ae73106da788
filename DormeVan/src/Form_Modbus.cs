/*
 * Builds Modbus request frames from hex fields, sends them through the TCP, RTU or ASCII protocol
 * object chosen at Connect time, and decodes each received frame into a field list and eight LED
 * images. Connect starts a worker thread running start. That thread calls the protocol's
 * start_process asynchronously while ticking the progress bar, then polls recv_process and passes
 * each frame, as a hex string, through generic_update_UI. Each Send runs on its own thread: it
 * cuts the masked text at the first unfilled pair, splits it into hex tokens and lets mb_obj frame
 * and transmit them. Worker threads touch controls only through generic_update_UI and a UI_TYPE
 * code. Connect, receive, send and stop coordinate through mb_obj, _run_flag and _cnn_flag.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using System.IO.Ports;

using myLibrary.yForms;
using myLibrary.galnoNo;
using myLibrary.yFiles;

namespace DormeVan
{
    public partial class Form_Modbus : Form
    {
        /// <summary>
        /// These values are the type codes passed to generic_update_UI. The protocol objects pass
        /// MB_DBG_WND as a plain 0, so the order must not change.
        /// </summary>
        public enum UI_TYPE
        {
            MB_DBG_WND = 0,
            /// <summary>
            /// Later members take consecutive values, so RECV_TXT is 1 and PRG_BAR is 6; CNN_BTN
            /// has no branch in func_update_UI, so passing it changes nothing.
            /// </summary>
            RECV_TXT,
            SEND_BTN,
            CNN_BTN,
            CONNECT,
            DISCNN,
            PRG_BAR,
        }

        /// <summary>
        /// Same signature as generic_update_UI, so an instance can be handed to Invoke to run
        /// func_update_UI on the UI thread.
        /// </summary>
        private delegate void callback_update_UI(int type, object argv);
        /// <summary>
        /// Wraps mb_obj.start_process so start can run it through BeginInvoke and keep ticking the
        /// progress bar; the int it returns is discarded by EndInvoke.
        /// </summary>
        private delegate int dg_exec_proc();
        /// <summary>
        /// Supplied by the owning form; this code passes it Form_Main.UI_TYPE codes (DBG_WND,
        /// SHOW_MSG_BOX), not this form's UI_TYPE.
        /// </summary>
        public delegate void show_dbg_msg(int type, Object argv);

        /// <summary>
        /// Filled from the TCP or serial panel at each Connect and handed to the chosen protocol's
        /// change_config_process.
        /// </summary>
        private publicData.TCPClientSettings tcpclient_cfg = new publicData.TCPClientSettings("");
        private publicData.COMSettings serial_cfg = new publicData.COMSettings("");
        /// <summary>
        /// Invoked without a null check, so the constructor argument must be a real delegate.
        /// </summary>
        private show_dbg_msg show_dbg_msg_callback;
        /// <summary>
        /// Scratch text written by the UI, receive and send threads, each reading it right after
        /// writing it.
        /// </summary>
        private string dbg_str;
        private callback_update_UI handle_update_ui;

        /// <summary>
        /// The protocol picked at the last Connect; null until the first one, which is why
        /// start_thread and send_thread test it. It stays set after a disconnect, so the analyzer
        /// keeps decoding in that format.
        /// </summary>
        private Interface_modbus mb_obj;
        /// <summary>
        /// Each protocol object is built once in the constructor and reused across connections;
        /// protocol_analyzer tells the formats apart by comparing mb_obj with these references.
        /// </summary>
        private Modbus_tcp mb_tcp;
        private Modbus_rtu mb_rtu;
        private Modbus_ascii mb_ascii;

        private dg_exec_proc exec_process;
        /// <summary>
        /// Replaced on every Connect and every Send; the threads are never joined, they end on
        /// their own.
        /// </summary>
        private Thread exec_start_thread;
        private Thread exec_thread;

        /// <summary>
        /// _run_flag is true only while the receive loop runs, and stop clears it to end that loop.
        /// _cnn_flag is true only during the connect phase, and clearing it makes start stop
        /// waiting and return.
        /// </summary>
        private bool _run_flag = false;
        private bool _cnn_flag = false;

        public Form_Modbus(show_dbg_msg showCallback)
        {
            // Controls must exist before anything below hands out delegates that can reach them.
            InitializeComponent();

            // Built once so Invoke always has a delegate to marshal.
            handle_update_ui = new callback_update_UI(func_update_UI);
            show_dbg_msg_callback = showCallback;

            // Each protocol reports to the UI through generic_update_UI, from whatever thread it
            // runs on.
            mb_tcp = new Modbus_tcp(new Modbus_tcp.change_main_ui(generic_update_UI));
            mb_rtu = new Modbus_rtu(new Modbus_rtu.change_main_ui(generic_update_UI));
            mb_ascii = new Modbus_ascii(new Modbus_ascii.change_main_ui(generic_update_UI));
        }

        /// <summary>
        /// Protocol objects and worker threads call this method. Invoke runs func_update_UI on the
        /// UI thread and blocks the caller until it finishes. A failure is written to the console.
        /// </summary>
        private void generic_update_UI(int type, object argv)
        {
            try
            {
                // On the UI thread, for example from make_command or the analyzer, the call runs
                // directly instead of through Invoke.
                if (InvokeRequired)
                {
                    Invoke(handle_update_ui, type, argv);
                }
                else
                {
                    func_update_UI(type, argv);
                }
            }
            catch (Exception e)
            {
                // Invoke fails only once the window is gone, so the text goes to the console.
                dbg_str = "generic_update_UI Exception: " + e.Message + "\r\n";
                Console.WriteLine(dbg_str);
            }
        }

        /// <summary>
        /// argv must match the type: a string for MB_DBG_WND and RECV_TXT, a bool for SEND_BTN,
        /// and an int for PRG_BAR. A wrong type throws and is reported as debug text.
        /// </summary>
        private void func_update_UI(int type, object argv)
        {
            try
            {
                // Text is appended as given, so callers add their own "\r\n".
                if (type == (int)UI_TYPE.MB_DBG_WND)//debug显示区
                {
                    string rstr = (string)argv;
                    exec_msg.AppendText(rstr);
                }
                else if (type == (int)UI_TYPE.RECV_TXT)//接收区
                {
                    //显示到接收区
                    string rstr = (string)argv;
                    // The new row is the last one, so the index is recomputed from Count; the
                    // analyzer then reads the value back from that cell, so the decoded bytes are
                    // exactly the row text.
                    int rowIndex = dataGridView_recv.Rows.Add(rstr);

                    rowIndex = dataGridView_recv.Rows.Count - 1;
                    if (rowIndex >= 0)
                    {
                        // Highlighting the newest row keeps the highlighted row and the analyzer
                        // panel showing the same frame.
                        dataGridView_recv.Rows[rowIndex].Selected = true;
                        rstr = (string)dataGridView_recv.Rows[rowIndex].Cells[0].Value;
                        protocol_analyzer(rstr);//显示数据
                    }
                }
                else if (type == (int)UI_TYPE.SEND_BTN)//按钮状态（send）
                {
                    // true re-enables Send and focuses it, so Enter can send again.
                    bool flag = (bool)argv;
                    btn_send.Enabled = flag;
                    if (flag)
                    {
                        btn_send.Focus();
                    }
                }
                else if (type == (int)UI_TYPE.CONNECT)
                {
                    // Sent by start as the connect phase begins. The button now reads Disconnect,
                    // so a second click runs stop, and Send stays off until start sends SEND_BTN
                    // true.
                    btn_connect.Text = "Disconnect";
                    progressBar_cnn.Value = 10;
                    btn_send.Enabled = false;
                }
                else if (type == (int)UI_TYPE.DISCNN)
                {
                    // Arrives from stop and from start's finally, so it can come twice; both leave
                    // the same state. Send is re-enabled here, and send_thread still refuses via
                    // get_status when nothing is connected.
                    btn_connect.Text = "Connect";
                    progressBar_cnn.Value = 0;
                    btn_send.Enabled = true;
                }
                else if (type == (int)UI_TYPE.PRG_BAR)
                {
                    // 0 is a tick, 1 means connected, 2 clears the bar.
                    int idx = (int)argv;

                    if (idx == 0)
                    {
                        // With Maximum 200 and Step 3, a bar starting at 0 reaches 198 after 66
                        // ticks and 200 after 67. The next tick resets it to 0 and steps to 3, so
                        // at one tick per 500 ms a full sweep takes about 33 seconds.
                        if (progressBar_cnn.Value >= progressBar_cnn.Maximum)
                        {
                            progressBar_cnn.Value = 0;
                        }
                        progressBar_cnn.PerformStep();
                    }
                    else if (idx == 1)
                    {
                        progressBar_cnn.Value = progressBar_cnn.Maximum;
                    }
                    else if (idx == 2)
                    {
                        progressBar_cnn.Value = 0;
                    }
                }
                else
                {
                    // Unknown codes are ignored.
                    return;
                }
            }
            catch (Exception e)
            {
                // Failures such as an argv of the wrong type end up here. This call passes a
                // string, so the debug branch cannot fail on its cast again.
                dbg_str = "Form_Modbus func_update_UI Exception: " + e.Message + "\r\n";
                generic_update_UI((int)UI_TYPE.MB_DBG_WND, dbg_str);
            }
        }

        private void Btn_debug_clear_Click(object sender, EventArgs e)
        {
            // Clears only the debug text, not the received rows.
            exec_msg.Clear();
        }

        private void Form_Modbus_Shown(object sender, EventArgs e)
        {
            // Setting Text on a DropDownList combo selects the matching item, which raises
            // SelectedIndexChanged. That shows the TCP panel and builds the first command.
            comboBox_pro_type.Text = comboBox_pro_type.Items[0].ToString();
            cmbBox_func_code.Text = cmbBox_func_code.Items[0].ToString();
            cmbBox_ov.Text = cmbBox_ov.Items[0].ToString();

            maskedTxt_send.ValidatingType = typeof(int);

            // Index 3 is "115200" and databits index 3 is "8", giving 115200 baud, no parity, 8
            // data bits and 1 stop bit.
            cmbBox_baud.Text = cmbBox_baud.Items[3].ToString();
            cmbBox_parity.Text = cmbBox_parity.Items[0].ToString();
            cmbBox_databits.Text = cmbBox_databits.Items[3].ToString();
            cmbBox_stopbits.Text = cmbBox_stopbits.Items[0].ToString();
        }

        private void comboBox_pro_type_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Index 0 is Modbus TCP; indices 1 and 2 (RTU, ASCII) share the serial panel.
            if (comboBox_pro_type.SelectedIndex == 0)
            {
                panel_tcp.Visible = true;
                panel_serial.Visible = false;
                // Both panels sit in the same spot inside the protocol group, and only one is
                // visible at a time.
                panel_tcp.Location = new Point(10, 35);
            }
            else
            {
                //获取目前的串口列表
                cmbBox_com.Items.Clear();
                try
                {
                    // The port list is rebuilt each time a serial protocol is chosen, so
                    // reselecting RTU or ASCII picks up ports added since.
                    String[] portNames = SerialPort.GetPortNames();
                    for (int i = 0; i < portNames.Length; i++)
                    {
                        cmbBox_com.Items.Add(portNames[i]);
                    }
                    // With no ports the combo stays empty, and Connect would copy an empty
                    // PortName.
                    if (portNames.Length > 0)
                    {
                        cmbBox_com.Text = cmbBox_com.Items[0].ToString();
                    }
                }
                catch (Exception ex)
                {
                    dbg_str = "GetPortNames exception: " + ex.Message + "\r\n";
                    // Scan errors go to the owner's debug window, not this form's text box.
                    show_dbg_msg_callback((int)Form_Main.UI_TYPE.DBG_WND, dbg_str);
                }
                panel_tcp.Visible = false;
                panel_serial.Visible = true;
                panel_serial.Location = new Point(14, 35);
            }
        }

        private void cmbBox_func_code_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Indices 0 to 2 (functions 0x01, 0x02, 0x03) share the start address and quantity
            // panel, index 3 (0x05) uses panel_f5, and index 4 (0x0F) uses panel_f15.
            if ((cmbBox_func_code.SelectedIndex == 0)
                || (cmbBox_func_code.SelectedIndex == 1)
                || (cmbBox_func_code.SelectedIndex == 2))
            {
                panel_f1.Visible = true;
                panel_f5.Visible = false;
                panel_f15.Visible = false;
                panel_f1.Location = new Point(3, 72);
            }
            else if (cmbBox_func_code.SelectedIndex == 3)
            {
                panel_f5.Visible = true;
                panel_f1.Visible = false;
                panel_f15.Visible = false;
                panel_f5.Location = new Point(3, 72);
            }
            else if (cmbBox_func_code.SelectedIndex == 4)
            {
                panel_f15.Visible = true;
                panel_f1.Visible = false;
                panel_f5.Visible = false;
                panel_f15.Location = new Point(3, 72);
            }

            // Every function change rebuilds the command text from the now visible fields.
            make_command();
        }

        private void check_hex_input(object sender, KeyPressEventArgs e)//只允许输入0-9,a-f
        {
            // Accepts 0-9 (48-57), a-f (97-102), A-F (65-70), backspace (8) and '.' (46).
            if (((e.KeyChar >= 48) && (e.KeyChar <= 57))
                || ((e.KeyChar >= 97) && (e.KeyChar <= 102))
                || ((e.KeyChar >= 65) && (e.KeyChar <= 70))
                || (e.KeyChar == 8)
                || (e.KeyChar == 46))
            {
                if ((e.KeyChar >= 97) && (e.KeyChar <= 102))
                {
                    // Lower case is shifted by 32 to upper case, for example 'b' (98) becomes 'B'
                    // (66).
                    e.KeyChar = (char)(e.KeyChar - 32);
                }
            }
            else
            {
                // Any other key, including Enter, is swallowed; the KeyPress handlers have already
                // acted on Enter before calling this.
                e.KeyChar = (char)0;
                e.Handled = true;
            }
        }

        private void check_int_input(object sender, KeyPressEventArgs e)//只允许输入0-9
        {
            // Only digits, backspace and '.' pass. With MaxLength 5 the port text stays at most
            // five characters and is passed on as text.
            if ((e.KeyChar < 48) || (e.KeyChar > 57))
            {
                if ((e.KeyChar != 8) && (e.KeyChar != 46))
                {
                    e.KeyChar = (char)0;
                    e.Handled = true;
                }
            }
        }

        private void text_Enter(object sender, EventArgs e)
        {
            // The cast means only TextBox senders may use this. Selecting all lets a click
            // followed by typing replace the whole port.
            TextBox txt = (TextBox)sender;
            txt.SelectAll();
        }

        private void maskedTxt_send_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Enter sends first; check_hex_input then swallows the Enter key so it does not reach
            // the mask.
            if (e.KeyChar == 13)
            {
                send_thread();
            }

            check_hex_input(sender, e);
        }

        private void btn_send_Click(object sender, EventArgs e)
        {
            send_thread();
        }

        /// <summary>
        /// As in each field handler below, Enter rebuilds the command and the key is then filtered
        /// to hex.
        /// </summary>
        private void mTextBox_uid_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == 13)
            {
                make_command();
            }

            check_hex_input(sender, e);
        }

        private void mTextBox_f1_qty_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == 13)
            {
                make_command();
            }

            check_hex_input(sender, e);
        }

        private void mTextBox_f1_start_addr_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == 13)
            {
                make_command();
            }

            check_hex_input(sender, e);
        }

        private void mTextBox_f15_addr_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == 13)
            {
                make_command();
            }

            check_hex_input(sender, e);
        }

        private void mTextBox_f15_bytecnt_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == 13)
            {
                make_command();
            }

            check_hex_input(sender, e);
        }

        private void mTextBox_f15_qty_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == 13)
            {
                make_command();
            }

            check_hex_input(sender, e);
        }

        private void mTextBox_f15_value_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == 13)
            {
                make_command();
            }

            check_hex_input(sender, e);
        }

        private void mTextBox_f5_addr_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == 13)
            {
                make_command();
            }

            check_hex_input(sender, e);
        }

        void make_command()
        {
            try
            {
                // Clearing first means a failed check leaves only prompt characters, which
                // send_thread rejects as "Invalid command.".
                maskedTxt_send.Clear();

                // With IncludePromptAndLiterals an unfilled mask position shows as '_'. Any '_'
                // therefore means the field is not fully typed, for example "1_" for the unit ID.
                if (mTextBox_uid.Text.IndexOf('_') >= 0)
                {
                    show_dbg_msg_callback((int)Form_Main.UI_TYPE.SHOW_MSG_BOX, "Unit ID invalid");
                    return;
                }

                // This switch only validates; no selection (SelectedIndex -1) falls to default and
                // leaves the send box empty.
                switch (cmbBox_func_code.SelectedIndex)
                {
                    case 0:
                    case 1:
                    case 2:
                        if (mTextBox_f1_start_addr.Text.IndexOf('_') >= 0 ||
                            mTextBox_f1_qty.Text.IndexOf('_') >= 0)
                        {
                            show_dbg_msg_callback((int)Form_Main.UI_TYPE.SHOW_MSG_BOX, "Starting Address or Quantity invalid");
                            return;
                        }
                        break;
                    case 3:
                        if (mTextBox_f5_addr.Text.IndexOf('_') >= 0)
                        {
                            show_dbg_msg_callback((int)Form_Main.UI_TYPE.SHOW_MSG_BOX, "Output Address invalid");
                            return;
                        }
                        break;
                    case 4:
                        if (mTextBox_f15_addr.Text.IndexOf('_') >= 0 ||
                            mTextBox_f15_qty.Text.IndexOf('_') >= 0 )
                        {
                            show_dbg_msg_callback((int)Form_Main.UI_TYPE.SHOW_MSG_BOX, "Starting Address or Quantity invalid");
                            return;
                        }
                        if (mTextBox_f15_bytecnt.Text.IndexOf('_') >= 0 ||
                            mTextBox_f15_value.Text.IndexOf('_') >= 0)
                        {
                            show_dbg_msg_callback((int)Form_Main.UI_TYPE.SHOW_MSG_BOX, "Byte Count or Output Value invalid");
                            return;
                        }
                        break;
                    default:
                        return;
                }

                // A local string, since the receive and send threads write dbg_str meanwhile.
                string cmd_str = mTextBox_uid.Text;

                // Concatenates unit ID, function code and fields as hex digits. The defaults 01,
                // 0x01, 0000 and 0008 give "010100000008", which the send mask shows as "01 01 00
                // 00 00 08" followed by empty pairs.
                switch (cmbBox_func_code.SelectedIndex)
                {
                    case 0:
                        cmd_str += "01" + mTextBox_f1_start_addr.Text + mTextBox_f1_qty.Text;
                        break;
                    case 1:
                        cmd_str += "02" + mTextBox_f1_start_addr.Text + mTextBox_f1_qty.Text;
                        break;
                    case 2:
                        cmd_str += "03" + mTextBox_f1_start_addr.Text + mTextBox_f1_qty.Text;
                        break;
                    case 3:
                        cmd_str += "05" + mTextBox_f5_addr.Text;
                        // Index 0 is the ON item, 0xFF00; any other index writes 0x0000, the two
                        // coil values Modbus defines for function 0x05.
                        if (cmbBox_ov.SelectedIndex == 0)
                            cmd_str += "FF00";
                        else
                            cmd_str += "0000";
                        break;
                    case 4:
                        // With the defaults this gives 01 0F 0000 0008 01 0000, nine bytes, within
                        // the sixteen pairs of the send mask; the value box always contributes two
                        // bytes.
                        cmd_str += "0F" + mTextBox_f15_addr.Text + mTextBox_f15_qty.Text
                        + mTextBox_f15_bytecnt.Text + mTextBox_f15_value.Text;
                        break;
                }

                maskedTxt_send.Text = cmd_str;
            }
            catch (Exception ex)
            {
                dbg_str = "btn_adu_Click Exception: " + ex.Message + "\r\n";
                generic_update_UI((int)UI_TYPE.MB_DBG_WND, dbg_str);
            }
        }

        private void btn_adu_Click(object sender, EventArgs e)
        {
            make_command();
        }

        private void btn_connect_Click(object sender, EventArgs e)
        {
            // Received rows and the analyzer are cleared on both Connect and Disconnect.
            recv_clear();
            // Blocks repeat clicks while the handler runs; the finally re-enables the button even
            // after the early returns. start_thread returns at once, so the button is usable again
            // during the connect phase.
            btn_connect.Enabled = false;

            try
            {
                // The button text is the state: "Connect" starts a connection, anything else stops
                // one.
                if (btn_connect.Text.Equals("Connect"))
                {
                    if (comboBox_pro_type.SelectedIndex == 0)
                    {
                        //检查ip地址是否合法
                        string ip_str = rip_input.get_ip_str();
                        // An empty string from get_ip_str is treated as an invalid address.
                        if (ip_str.Equals(""))
                        {
                            show_dbg_msg_callback((int)Form_Main.UI_TYPE.SHOW_MSG_BOX, "Remote IP invalid");
                            return;
                        }

                        if (textBox_rport.Text.Equals(""))
                        {
                            show_dbg_msg_callback((int)Form_Main.UI_TYPE.SHOW_MSG_BOX, "Remote Port invalid");
                            return;
                        }
                        tcpclient_cfg.RemoteIP = ip_str;
                        tcpclient_cfg.RemotePort = textBox_rport.Text;
                        // mb_obj is set before configuring and starting, and from then on send and
                        // the analyzer use this protocol.
                        mb_obj = mb_tcp;
                        mb_obj.change_config_process(tcpclient_cfg);

                        start_thread();

                    }
                    else if (comboBox_pro_type.SelectedIndex == 1
                        || comboBox_pro_type.SelectedIndex == 2)
                    {
                        // The combo texts are copied as they display, for example BaudRate
                        // "115200" and Parity "NONE".
                        serial_cfg.PortName = cmbBox_com.Text;
                        serial_cfg.BaudRate = cmbBox_baud.Text;
                        serial_cfg.Parity = cmbBox_parity.Text;
                        serial_cfg.DataBits = cmbBox_databits.Text;
                        serial_cfg.StopBits = cmbBox_stopbits.Text;

                        // Index 1 is RTU and index 2 is ASCII; both take the same serial settings.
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
                else//运行状态
                {
                    // Runs on the UI thread. start's finally then also calls stop_process and
                    // sends DISCNN once its loop ends.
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

        private void textBox_rport_KeyPress(object sender, KeyPressEventArgs e)
        {
            check_int_input(sender, e);
        }

        private void textBox_rport_MouseClick(object sender, MouseEventArgs e)
        {
            text_Enter(sender, e);
        }

        /// <summary>
        /// Runs on the receive thread and formats the first rlen bytes as upper-case hex, each
        /// followed by a space; {0x01, 0x03} gives "01 03 ". The trailing space yields an empty
        /// last token, which protocol_analyzer skips.
        /// </summary>
        private void show_recvdata(Byte[] rbuf, int rlen)
        {
            try
            {
                string rstr = "";

                for (int i = 0; i < rlen; i++)
                {
                    rstr += rbuf[i].ToString("X2") + " ";
                }

                // rlen 0 leaves the string empty, and then nothing is shown.
                if (rstr != null && rstr.Length > 0)
                {
                    generic_update_UI((int)UI_TYPE.RECV_TXT, rstr);
                    dbg_str = "recv: " + rstr + "\r\n";
                    generic_update_UI((int)UI_TYPE.MB_DBG_WND, dbg_str);
                }
            }
            catch (Exception ex)
            {
                dbg_str = "show_recvdata: " + ex.Message + "\r\n";
                generic_update_UI((int)UI_TYPE.MB_DBG_WND, dbg_str);
            }
        }

        public void start_thread()
        {
            // Without a chosen protocol nothing starts, silently.
            if (mb_obj == null)
                return;

            exec_start_thread = new Thread(new ThreadStart(start));
            exec_start_thread.Start();
        }

        private void start()
        {
            try
            {
                // Clearing _run_flag and setting _cnn_flag marks the connect phase, during which
                // stop ends the wait by clearing _cnn_flag.
                _run_flag = false;
                _cnn_flag = true;

                generic_update_UI((int)UI_TYPE.CONNECT, 0);
                generic_update_UI((int)UI_TYPE.MB_DBG_WND, "Start...\r\n");

                // Running start_process through BeginInvoke lets this thread keep ticking the
                // progress bar while the connect blocks.
                exec_process = new dg_exec_proc(mb_obj.start_process);

                IAsyncResult iar = exec_process.BeginInvoke
                (null, null);
                // Ends when the connect finishes or stop has cleared _cnn_flag; a 3-second connect
                // gives about six ticks.
                while (!iar.IsCompleted && _cnn_flag == true)
                {
                    generic_update_UI((int)UI_TYPE.PRG_BAR, 0);
                    Thread.Sleep(500);
                }

                // Waits for start_process even after a stop and rethrows its exception. That
                // exception reaches the catch while _cnn_flag is still true and is shown as
                // "Connect failed".
                exec_process.EndInvoke(iar);

                // A Disconnect during the connect phase has cleared _cnn_flag. The receive loop
                // then does not start, and the finally stops the protocol that has just connected.
                if (_cnn_flag == false)
                    return;
                // From here on errors are logged as debug text, not shown as a connect failure.
                _cnn_flag = false;

                generic_update_UI((int)UI_TYPE.MB_DBG_WND, "Ready\r\n");
                generic_update_UI((int)UI_TYPE.SEND_BTN, true);
                generic_update_UI((int)UI_TYPE.PRG_BAR, 1);

                // One 1024-byte buffer is reused on every call; recv_process reports the byte
                // count through recv_len.
                byte[] localRecvbuf = new byte[1024];
                int recv_len = 0;
                int sts = 0;

                _run_flag = true;

                // Polls about once a millisecond. A frame is shown when sts and recv_len are both
                // positive; a negative recv_len leaves the loop, and the finally disconnects.
                while (_run_flag == true)//数据接收
                {
                    System.Threading.Thread.Sleep(1);

                    sts = mb_obj.recv_process(ref localRecvbuf, localRecvbuf.Length, ref recv_len);

                    if ((sts > 0) && (recv_len > 0))
                    {
                        show_recvdata(localRecvbuf, recv_len);
                    }
                    else if (recv_len < 0)
                    {
                        break;
                    }
                }
            }
            catch (ThreadAbortException) { }
            catch (Exception ee)
            {
                // _cnn_flag still true means the failure came from the connect phase.
                if (_cnn_flag == true)
                {
                    show_dbg_msg_callback((int)Form_Main.UI_TYPE.SHOW_MSG_BOX, "Connect failed");
                }
                else
                {
                    dbg_str = "Form_Modbus start: " + ee.Message + "\r\n";
                    generic_update_UI((int)UI_TYPE.MB_DBG_WND, dbg_str);
                }
            }
            finally
            {
                // Runs however start ends: stop, negative length or error. After a Disconnect
                // click, stop_process and DISCNN therefore run twice.
                mb_obj.stop_process();
                generic_update_UI((int)UI_TYPE.DISCNN, 0);
            }
        }

        public void send_thread()
        {
            // get_status 0 is taken to mean not connected.
            if (mb_obj == null || mb_obj.get_status() == 0)
            {
                show_dbg_msg_callback((int)Form_Main.UI_TYPE.SHOW_MSG_BOX, "Please Connect first.");
                return;
            }

            // This is exactly what make_command's Clear leaves: sixteen "__" pairs separated by
            // spaces.
            if (maskedTxt_send.Text.Equals("__ __ __ __ __ __ __ __ __ __ __ __ __ __ __ __"))
            {
                show_dbg_msg_callback((int)Form_Main.UI_TYPE.SHOW_MSG_BOX, "Invalid command.");
                return;
            }

            // Each send gets its own thread, so the UI stays responsive while the protocol
            // transmits.
            exec_thread = new Thread(new ThreadStart(send));
            exec_thread.Start();
        }

        private void send()
        {
            // protocol_process fills this buffer with the outgoing frame and returns its length.
            byte[] txData = new byte[560];
            string[] t_num = null;

            try
            {
                // Send stays disabled while this runs; the finally re-enables it on every path.
                generic_update_UI((int)UI_TYPE.SEND_BTN, false);

                int index;
                string ts = maskedTxt_send.Text;
                // "01 03 00 00 00 02 __ __" is cut to "01 03 00 00 00 02 ". A single '_' left
                // after the cut means a half-typed pair, such as "01 0_".
                index = ts.IndexOf("__");//判断有没有填充完整

                string pinstr;
                if (index != -1)
                {
                    pinstr = maskedTxt_send.Text.Substring(0, index);
                }
                else
                {
                    pinstr = maskedTxt_send.Text;
                }
                index = pinstr.IndexOf("_");
                if (index != -1)//判定是否还含有"_"
                {
                    show_dbg_msg_callback((int)Form_Main.UI_TYPE.SHOW_MSG_BOX, "Invalid command.");
                    return;
                }

                // The trailing space yields an empty last token, which goes to protocol_process
                // along with the rest. Text starting with "__" cuts to "", splits to one token and
                // is rejected below.
                t_num = pinstr.Split(' ');

                if (t_num.Length < 2)
                {
                    show_dbg_msg_callback((int)Form_Main.UI_TYPE.SHOW_MSG_BOX, "Invalid command.");
                    return;
                }

                int send_len = mb_obj.protocol_process(t_num, ref txData);
                string send_str = "send: ";
                for (int i = 0; i < send_len; i++)
                {
                    // Sent bytes are logged comma-separated, received ones space-separated.
                    send_str += txData[i].ToString("X2") + ",";
                }
                send_str += "\r\n";
                generic_update_UI((int)UI_TYPE.MB_DBG_WND, send_str);
                mb_obj.send_process(txData, send_len);
            }
            catch (Exception ex)
            {
                // Any send error also disconnects.
                stop();
                dbg_str = "Form_Modbus send data: " + ex.Message + "\r\n";
                generic_update_UI((int)UI_TYPE.MB_DBG_WND, dbg_str);
            }
            finally
            {
                generic_update_UI((int)UI_TYPE.SEND_BTN, true);
            }
        }

        /// <summary>
        /// Called from the UI thread (Disconnect, closing) and from the send thread. Clearing both
        /// flags ends start in either phase.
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
            catch (Exception e)
            {
                dbg_str = "stop: " + e.Message + "\r\n";
                generic_update_UI((int)UI_TYPE.MB_DBG_WND, dbg_str);
            }
        }

        private void cmbBox_ov_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Switching ON/OFF rebuilds the 0x05 command.
            make_command();
        }

        /// <summary>
        /// Decodes the Modbus PDU starting at offset, reading at most 8 bytes (all registers of an
        /// 0x03 reply). Byte 0 is the unit ID and byte 1 the function code. Returns the position, relative to offset, of the last
        /// byte decoded, or -1 if the data ran out first. The TCP, RTU and ASCII callers use this
        /// return value to find the checksum.
        /// </summary>
        int protocol_analyzer_adu(byte[] sbuf, int offset, int len)
        {
            int index = offset;
            int data = 0;
            string rstr = "";
            byte func_code = 0;
            byte byte_cnt = 0;
            byte cur_bytes = 0;

            int idx;
            // idx numbers the PDU fields 0 to 7 and index walks the buffer from offset. They
            // advance together, except inside the 0x03 register loop.
            for (idx = 0; idx < 8 && index < len; idx++, index++)
            {
                int i;
                switch (idx)
                {
                    case 0:
                        rstr = "Unit ID: 0x" + sbuf[index].ToString("X2");
                        dataGridView_analyzer.Rows.Add(rstr);
                        break;
                    case 1:
                        func_code = sbuf[index];
                        rstr = "Function Code: 0x" + sbuf[index].ToString("X2");
                        dataGridView_analyzer.Rows.Add(rstr);
                        break;
                    case 2:
                        // A high bit in the function code, for example 0x83, marks an exception
                        // reply: byte 2 is the exception code, and 2 is returned.
                        if ((func_code & 0x80) == 0x80)
                        {
                            rstr = "Exception Code: 0x" + sbuf[index].ToString("X2");
                            dataGridView_analyzer.Rows.Add(rstr);
                            return idx;
                        }
                        else if (func_code == 0x01 || func_code == 0x02 || func_code == 0x03)
                        {
                            byte_cnt = sbuf[index];
                            rstr = "Byte count: 0x" + sbuf[index].ToString("X2");
					        dataGridView_analyzer.Rows.Add(rstr);
                        }
                        else
                        {
                            // For 0x05 and 0x0F, byte 2 is the high byte of the address.
                            data = sbuf[index] << 8;
                        }
                        break;
                    case 3:
                        if (func_code == 0x01 || func_code == 0x02)
                        {
                            // Only the first status byte is decoded: bit i lights led_i, so 0x05
                            // lights LEDs 0 and 2. A byte count of 0 shows nothing, and 3 is
                            // returned either way.
                            cur_bytes++;
                            if (cur_bytes <= byte_cnt)
                            {
                                rstr = "Status[" + (cur_bytes - 1) + "]: 0x" + sbuf[index].ToString("X2");
                                dataGridView_analyzer.Rows.Add(rstr);
                                for (i = 0; i < 8; i++)
                                {
                                    data = (sbuf[index] >> i) & 1;
                                    change_led(1, i, data);
                                }
                            }
                            return idx;
                        }
                        else if (func_code == 0x03)
                        {
                            // Each register is a big-endian 16-bit value, for example 10 01 becomes
                            // 0x1001. Returns the position of the last register byte.
                            for (i = 0; i < byte_cnt / 2 && index + 1 < len; i++, index += 2)
                            {
                                // With byte count 4 and bytes 00 0A 01 00 this shows Register[0]
                                // 0x000A and Register[1] 0x0100, then returns 3 + 2*2 - 1 = 6, the
                                // position of the last register byte.
                                rstr = "Register[" + i + "]: 0x" + ((sbuf[index] << 8) + sbuf[index + 1]).ToString("X4");
                                dataGridView_analyzer.Rows.Add(rstr);
                            }
                            return idx + i * 2 - 1;
                        }
                        else
                        {
                            // The low byte completes the address, for example 00 13 gives 0x0013.
                            // Function codes other than 0x05 and 0x0F get only the bare value.
                            data += sbuf[index];
                            rstr = "";
                            if (func_code == 0x0F)
                            {
                                rstr = "Starting Address: ";
                            }
                            else if (func_code == 0x05)
                            {
                                rstr = "Output Address: ";
                            }
                            rstr += "0x" + data.ToString("X4");
                            dataGridView_analyzer.Rows.Add(rstr);
                        }
                        break;
                    case 4:
                        // Bytes 4 and 5 form the second 16-bit field, again high byte first.
                        data = sbuf[index] << 8;
                        break;
                    case 5:
                        data += sbuf[index];
                        rstr = "";
                        if (func_code == 0x0F)
                        {
                            rstr = "Quantity: ";
                        }
                        else if (func_code == 0x05)
                        {
                            rstr = "Output Value: ";
                        }
                        rstr += "0x" + data.ToString("X4");
                        dataGridView_analyzer.Rows.Add(rstr);
                        // Returns 5 for 0x05 and 0x0F; for 0x0F the byte count and values after
                        // the quantity are not decoded.
                        return idx;
                }
            }
            // Reached when the data ends before the decoder finishes, for example a frame of only
            // unit ID and function code.
            return -1;
        }

        void protocol_analyzer_tcp(byte[] sbuf, int len)
        {
            int data;
            string rstr = "";
            data = 0;
            try
            {
                // The six-byte TCP header holds three big-endian 16-bit fields: 00 01 00 00 00 06
                // shows Transaction 0x0001, Protocol 0x0000 and Length 0x0006.
                for (int i = 0; i < 6 && i < len; i++)
                {
                    switch (i)
                    {
                        case 0:
                            data = sbuf[i] << 8;
                            break;
                        case 1:
                            data += sbuf[i];
                            rstr = "Transaction ID: 0x" + data.ToString("X4");
                            dataGridView_analyzer.Rows.Add(rstr);
                            break;
                        case 2:
                            data = sbuf[i] << 8;
                            break;
                        case 3:
                            data += sbuf[i];
                            rstr = "Protocol ID: 0x" + data.ToString("X4");
                            dataGridView_analyzer.Rows.Add(rstr);
                            break;
                        case 4:
                            data = sbuf[i] << 8;
                            break;
                        case 5:
                            data += sbuf[i];
                            rstr = "Data Length: 0x" + data.ToString("X4");
                            dataGridView_analyzer.Rows.Add(rstr);
                            break;
                    }
                }

                // The unit ID starts at byte 6. The return value is not needed, since TCP carries
                // no checksum.
                if(len > 6)
                    protocol_analyzer_adu(sbuf, 6, len);
            }
            catch (Exception ex)
            {
                dbg_str = "protocol_analyzer_tcp: " + ex.Message + "\r\n";
                generic_update_UI((int)UI_TYPE.MB_DBG_WND, dbg_str);
            }
        }

        void protocol_analyzer_rtu(byte[] sbuf, int len)
        {
            int data;
            string rstr = "";
            data = 0;

            try
            {
                int idx = protocol_analyzer_adu(sbuf, 0, len);

                if (idx == -1)
                    return;
                
                // The checksum is shown only when exactly two bytes follow the last decoded field.
                // For 01 01 01 05 xx yy, len is 6 and idx is 3, so bytes 4 and 5 are shown with
                // byte 4 as the high byte.
                if(idx == len - 3)
                {
                    data = sbuf[idx + 1] << 8;
                    data += sbuf[idx + 2];

                    rstr = "CRC16: 0x" + data.ToString("X4");
                    dataGridView_analyzer.Rows.Add(rstr);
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
            int data;
            string rstr = "";
            byte ch;
            byte[] data_tmp = new byte[256];
            int data_len = 0;

            data = 0;
            try
            {
                // Without ':' (0x3A) as the first byte nothing further is decoded.
                if(sbuf[0] == ':')
                {
                    rstr = "Start Code: 0x" + sbuf[0].ToString("X2");
                    dataGridView_analyzer.Rows.Add(rstr);
                }
                else
                {
                    return;
                }

                int pos = 0;
                // Starts after ':' and stops before the last two bytes, so the line ending is not
                // parsed; each two hex characters become one byte, for example '0' '1' gives 0x01.
                for (int i = 0x01; i < (len - 2); i++)
                {
                    if ((sbuf[i] >= '0') && (sbuf[i] <= '9'))
                        ch = (byte)(sbuf[i] - '0');
                    else if ((sbuf[i] >= 'A') && (sbuf[i] <= 'F'))
                        ch = (byte)(sbuf[i] - 'A' + 10);
                    else if ((sbuf[i] >= 'a') && (sbuf[i] <= 'f'))
                        ch = (byte)(sbuf[i] - 'a' + 10);
                    else
                    {
                        // Any non-hex character restarts pairing, so a stray character drops a
                        // half-built byte.
                        pos = 0;
                        continue;
                    }

                    if (pos == 0)
                    {
                        pos++;
                        // The first character of a pair supplies the high nibble.
                        data_tmp[data_len] = (byte)((ch << 4) & 0xF0);
                    }
                    else if (pos == 1)
                    {
                        pos = 0;
                        // The second character adds the low nibble and completes the byte.
                        data_tmp[data_len++] += ch;
                    }
                }

                // The decoded bytes are parsed like an RTU frame, starting at 0.
                int idx = protocol_analyzer_adu(data_tmp, 0, data_len);

                if (idx == -1)
                    return;

                // The LRC is shown only when exactly one byte follows the last decoded field.
                if (idx == data_len - 2)
                {
                    rstr = "LRC: 0x" + data_tmp[idx + 1].ToString("X2");
                    dataGridView_analyzer.Rows.Add(rstr);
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
            string[] t_num = null;
            // As large as start's receive buffer, which one row can fill.
            byte[] data = new byte[1024];

            //帧格式
            dataGridView_analyzer.Rows.Clear();
            // Resetting the LEDs first means only the current frame's status bits show green.
            change_led(0, 0, 0);

            // Under Mono RowEnter fires inside Rows.Add before the value is set, so s can be null.
            if (s == null || s.Equals(""))
            {
                return;
            }
            t_num = s.Split(' ');
            if ((t_num == null) || (t_num.Length < 2))
            {
                return;
            }
            int j = 0;
            // Empty tokens from trailing or doubled spaces are skipped, and each other token is
            // read as hex, so "0A" becomes 10.
            for (int i = 0; i < t_num.Length; i++)
            {
                if ((t_num[i] != "") && t_num[i] != null)
                    data[j++] = (byte)Convert.ToInt16(t_num[i], 16);
            }

            // The decoder follows the last connected protocol; while mb_obj is null the frame is
            // not decoded.
            if (mb_obj == mb_tcp)
            {
                protocol_analyzer_tcp(data, j);
            }
            else if (mb_obj == mb_rtu)
            {
                protocol_analyzer_rtu(data, j);
            }
            else if (mb_obj == mb_ascii)
            {
                protocol_analyzer_ascii(data, j);
            }

            // Leaves no analyzer row highlighted.
            dataGridView_analyzer.ClearSelection();
        }

        private void dataGridView_recv_RowEnter(object sender, DataGridViewCellEventArgs e)
        {
            DataGridView dataGridView = (DataGridView)sender;
            // Decoding on every row entry lets the user click an older frame to see its fields
            // again.
            string rstr = (string)dataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value;
            protocol_analyzer(rstr);
        }

        private void recv_clear()
        {
            // Also used by Connect, so each connection starts with empty grids and gray LEDs.
            dataGridView_recv.Rows.Clear();
            dataGridView_analyzer.Rows.Clear();
            change_led(0, 0, 0);
        }

        private void btn_recv_clean_Click(object sender, EventArgs e)
        {
            recv_clear();
        }

        private void change_led(int cmd, int idx, int value)
        {
            // cmd 0 paints all eight LEDs with the hidden led_gray image; cmd 1 copies the hidden
            // led_green image onto one LED.
            if(cmd == 0)//全部灰色
            {
                led_0.Image = led_gray.Image;
                led_1.Image = led_gray.Image;
                led_2.Image = led_gray.Image;
                led_3.Image = led_gray.Image;
                led_4.Image = led_gray.Image;
                led_5.Image = led_gray.Image;
                led_6.Image = led_gray.Image;
                led_7.Image = led_gray.Image;
            }
            else if(cmd == 1)
            {
                // A zero bit leaves the LED unchanged, so callers reset with cmd 0 before lighting
                // bits.
                if (value == 0)
                    return;

                switch (idx)
                {
                    case 0:
                        led_0.Image = led_green.Image;
                        break;
                    case 1:
                        led_1.Image = led_green.Image;
                        break;
                    case 2:
                        led_2.Image = led_green.Image;
                        break;
                    case 3:
                        led_3.Image = led_green.Image;
                        break;
                    case 4:
                        led_4.Image = led_green.Image;
                        break;
                    case 5:
                        led_5.Image = led_green.Image;
                        break;
                    case 6:
                        led_6.Image = led_green.Image;
                        break;
                    case 7:
                        led_7.Image = led_green.Image;
                        break;
                }
            }

        }

        private void Form_Modbus_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Runs only once the receive loop has started; during the connect phase _run_flag is
            // still false.
            if (_run_flag == true)
            {
                stop();
                show_dbg_msg_callback((int)Form_Main.UI_TYPE.SHOW_MSG_BOX, "Leaving modbus test.");
            }
        }
    }
}
