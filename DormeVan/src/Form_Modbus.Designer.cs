using System;

using myLibrary.yForms;
using myLibrary.galnoNo;
using myLibrary.yFiles;

namespace DormeVan
{
    partial class Form_Modbus
    {
        private System.Windows.Forms.SplitContainer splitContainer_main;
        private System.Windows.Forms.TextBox exec_msg;
        private System.Windows.Forms.SplitContainer splitContainer_recv_send;
        private System.Windows.Forms.DataGridView dataGridView_recv;
        private System.Windows.Forms.Panel panel_tcp;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Panel panel_serial;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Panel panel_f1;
        private System.Windows.Forms.Panel panel_f5;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.Label label20;
        private System.Windows.Forms.Label label19;
        private System.Windows.Forms.Label label18;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.Panel panel_f15;
        private System.Windows.Forms.Label label29;
        private System.Windows.Forms.Label label28;
        private System.Windows.Forms.Label label27;
        private System.Windows.Forms.Label label21;
        private System.Windows.Forms.Label label22;
        private System.Windows.Forms.Label label23;
        private System.Windows.Forms.Label label24;
        private System.Windows.Forms.Label label25;
        private System.Windows.Forms.Label label26;
        private System.Windows.Forms.Label label34;
        private System.Windows.Forms.Label label33;
        private System.Windows.Forms.Label label32;
        private System.Windows.Forms.Label label31;
        private System.Windows.Forms.Label label30;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.MaskedTextBox maskedTxt_send;
        private System.Windows.Forms.Button btn_send;
        private System.Windows.Forms.DataGridView dataGridView_analyzer;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.Label led_0;
        private System.Windows.Forms.Label led_4;
        private System.Windows.Forms.Label led_3;
        private System.Windows.Forms.Label led_2;
        private System.Windows.Forms.Label led_1;
        private System.Windows.Forms.Label led_7;
        private System.Windows.Forms.Label led_6;
        private System.Windows.Forms.Label led_5;
        private System.Windows.Forms.Button btn_recv_clean;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton Btn_debug_clear;
        private System.Windows.Forms.Button btn_adu;
        private System.Windows.Forms.ComboBox cmbBox_func_code;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源,为 true;否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form_Modbus));
            this.splitContainer_main = new System.Windows.Forms.SplitContainer();
            this.splitContainer_recv_send = new System.Windows.Forms.SplitContainer();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.btn_send = new System.Windows.Forms.Button();
            this.maskedTxt_send = new System.Windows.Forms.MaskedTextBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.progressBar_cnn = new System.Windows.Forms.ProgressBar();
            this.btn_connect = new System.Windows.Forms.Button();
            this.comboBox_pro_type = new System.Windows.Forms.ComboBox();
            this.panel_serial = new System.Windows.Forms.Panel();
            this.label12 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.cmbBox_stopbits = new System.Windows.Forms.ComboBox();
            this.cmbBox_databits = new System.Windows.Forms.ComboBox();
            this.cmbBox_parity = new System.Windows.Forms.ComboBox();
            this.cmbBox_baud = new System.Windows.Forms.ComboBox();
            this.cmbBox_com = new System.Windows.Forms.ComboBox();
            this.label8 = new System.Windows.Forms.Label();
            this.panel_tcp = new System.Windows.Forms.Panel();
            this.textBox_rport = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.rip_input = new ip_input();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.mTextBox_uid = new System.Windows.Forms.MaskedTextBox();
            this.btn_adu = new System.Windows.Forms.Button();
            this.panel_f5 = new System.Windows.Forms.Panel();
            this.mTextBox_f5_addr = new System.Windows.Forms.MaskedTextBox();
            this.label20 = new System.Windows.Forms.Label();
            this.label15 = new System.Windows.Forms.Label();
            this.cmbBox_ov = new System.Windows.Forms.ComboBox();
            this.label14 = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.panel_f1 = new System.Windows.Forms.Panel();
            this.mTextBox_f1_qty = new System.Windows.Forms.MaskedTextBox();
            this.mTextBox_f1_start_addr = new System.Windows.Forms.MaskedTextBox();
            this.label19 = new System.Windows.Forms.Label();
            this.label16 = new System.Windows.Forms.Label();
            this.label18 = new System.Windows.Forms.Label();
            this.label17 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.panel_f15 = new System.Windows.Forms.Panel();
            this.mTextBox_f15_value = new System.Windows.Forms.MaskedTextBox();
            this.mTextBox_f15_bytecnt = new System.Windows.Forms.MaskedTextBox();
            this.mTextBox_f15_qty = new System.Windows.Forms.MaskedTextBox();
            this.mTextBox_f15_addr = new System.Windows.Forms.MaskedTextBox();
            this.label32 = new System.Windows.Forms.Label();
            this.label31 = new System.Windows.Forms.Label();
            this.label30 = new System.Windows.Forms.Label();
            this.label29 = new System.Windows.Forms.Label();
            this.label28 = new System.Windows.Forms.Label();
            this.label27 = new System.Windows.Forms.Label();
            this.label21 = new System.Windows.Forms.Label();
            this.label22 = new System.Windows.Forms.Label();
            this.label23 = new System.Windows.Forms.Label();
            this.label24 = new System.Windows.Forms.Label();
            this.label25 = new System.Windows.Forms.Label();
            this.label26 = new System.Windows.Forms.Label();
            this.label34 = new System.Windows.Forms.Label();
            this.label33 = new System.Windows.Forms.Label();
            this.cmbBox_func_code = new System.Windows.Forms.ComboBox();
            this.label5 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.led_gray = new System.Windows.Forms.Label();
            this.led_green = new System.Windows.Forms.Label();
            this.dataGridView_analyzer = new System.Windows.Forms.DataGridView();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.btn_recv_clean = new System.Windows.Forms.Button();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.led_7 = new System.Windows.Forms.Label();
            this.led_6 = new System.Windows.Forms.Label();
            this.led_5 = new System.Windows.Forms.Label();
            this.led_4 = new System.Windows.Forms.Label();
            this.led_3 = new System.Windows.Forms.Label();
            this.led_2 = new System.Windows.Forms.Label();
            this.led_1 = new System.Windows.Forms.Label();
            this.led_0 = new System.Windows.Forms.Label();
            this.dataGridView_recv = new System.Windows.Forms.DataGridView();
            this.Column_Recv = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.exec_msg = new System.Windows.Forms.TextBox();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.Btn_debug_clear = new System.Windows.Forms.ToolStripButton();
            this.splitContainer_main.Panel1.SuspendLayout();
            this.splitContainer_main.Panel2.SuspendLayout();
            this.splitContainer_main.SuspendLayout();
            this.splitContainer_recv_send.Panel1.SuspendLayout();
            this.splitContainer_recv_send.Panel2.SuspendLayout();
            this.splitContainer_recv_send.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.panel_serial.SuspendLayout();
            this.panel_tcp.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.panel_f5.SuspendLayout();
            this.panel_f1.SuspendLayout();
            this.panel_f15.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView_analyzer)).BeginInit();
            this.groupBox4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView_recv)).BeginInit();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer_main
            // 
            this.splitContainer_main.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.splitContainer_main.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer_main.Location = new System.Drawing.Point(0, 0);
            this.splitContainer_main.Name = "splitContainer_main";
            this.splitContainer_main.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer_main.Panel1
            // 
            this.splitContainer_main.Panel1.Controls.Add(this.splitContainer_recv_send);
            // 
            // splitContainer_main.Panel2
            // 
            this.splitContainer_main.Panel2.Controls.Add(this.exec_msg);
            this.splitContainer_main.Panel2.Controls.Add(this.toolStrip1);
            this.splitContainer_main.Size = new System.Drawing.Size(544, 538);
            this.splitContainer_main.SplitterDistance = 448;
            this.splitContainer_main.SplitterWidth = 1;
            this.splitContainer_main.TabIndex = 0;
            // 
            // splitContainer_recv_send
            // 
            this.splitContainer_recv_send.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.splitContainer_recv_send.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer_recv_send.Location = new System.Drawing.Point(0, 0);
            this.splitContainer_recv_send.Name = "splitContainer_recv_send";
            this.splitContainer_recv_send.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer_recv_send.Panel1
            // 
            this.splitContainer_recv_send.Panel1.Controls.Add(this.groupBox3);
            this.splitContainer_recv_send.Panel1.Controls.Add(this.groupBox2);
            this.splitContainer_recv_send.Panel1.Controls.Add(this.groupBox1);
            // 
            // splitContainer_recv_send.Panel2
            // 
            this.splitContainer_recv_send.Panel2.Controls.Add(this.led_gray);
            this.splitContainer_recv_send.Panel2.Controls.Add(this.led_green);
            this.splitContainer_recv_send.Panel2.Controls.Add(this.dataGridView_analyzer);
            this.splitContainer_recv_send.Panel2.Controls.Add(this.btn_recv_clean);
            this.splitContainer_recv_send.Panel2.Controls.Add(this.groupBox4);
            this.splitContainer_recv_send.Panel2.Controls.Add(this.dataGridView_recv);
            this.splitContainer_recv_send.Size = new System.Drawing.Size(544, 448);
            this.splitContainer_recv_send.SplitterDistance = 266;
            this.splitContainer_recv_send.SplitterWidth = 1;
            this.splitContainer_recv_send.TabIndex = 0;
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.btn_send);
            this.groupBox3.Controls.Add(this.maskedTxt_send);
            this.groupBox3.Location = new System.Drawing.Point(3, 212);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(348, 47);
            this.groupBox3.TabIndex = 19;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Send Command";
            // 
            // btn_send
            // 
            this.btn_send.Location = new System.Drawing.Point(266, 19);
            this.btn_send.Name = "btn_send";
            this.btn_send.Size = new System.Drawing.Size(75, 24);
            this.btn_send.TabIndex = 1;
            this.btn_send.Text = "Send";
            this.btn_send.UseVisualStyleBackColor = true;
            this.btn_send.Click += new System.EventHandler(btn_send_Click);
            // 
            // maskedTxt_send
            // 
            this.maskedTxt_send.BeepOnError = true;
            this.maskedTxt_send.Location = new System.Drawing.Point(10, 17);
            this.maskedTxt_send.Mask = "aa aa aa aa aa aa aa aa aa aa aa aa aa aa aa aa";
            this.maskedTxt_send.Name = "maskedTxt_send";
            this.maskedTxt_send.RejectInputOnFirstFailure = true;
            this.maskedTxt_send.Size = new System.Drawing.Size(250, 25);
            this.maskedTxt_send.TabIndex = 0;
            this.maskedTxt_send.Text = "010100000008";
            this.maskedTxt_send.TextMaskFormat = System.Windows.Forms.MaskFormat.IncludePromptAndLiterals;
            this.maskedTxt_send.KeyPress += new System.Windows.Forms.KeyPressEventHandler(maskedTxt_send_KeyPress);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.progressBar_cnn);
            this.groupBox2.Controls.Add(this.btn_connect);
            this.groupBox2.Controls.Add(this.comboBox_pro_type);
            this.groupBox2.Controls.Add(this.panel_serial);
            this.groupBox2.Controls.Add(this.panel_tcp);
            this.groupBox2.Controls.Add(this.label1);
            this.groupBox2.Location = new System.Drawing.Point(3, 3);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(231, 205);
            this.groupBox2.TabIndex = 18;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Protocol";
            // 
            // progressBar_cnn
            // 
            this.progressBar_cnn.Location = new System.Drawing.Point(10, 180);
            this.progressBar_cnn.Maximum = 200;
            this.progressBar_cnn.Name = "progressBar_cnn";
            this.progressBar_cnn.Size = new System.Drawing.Size(99, 16);
            this.progressBar_cnn.Step = 3;
            this.progressBar_cnn.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.progressBar_cnn.TabIndex = 13;
            // 
            // btn_connect
            // 
            this.btn_connect.Location = new System.Drawing.Point(117, 176);
            this.btn_connect.Name = "btn_connect";
            this.btn_connect.Size = new System.Drawing.Size(75, 24);
            this.btn_connect.TabIndex = 12;
            this.btn_connect.Text = "Connect";
            this.btn_connect.UseVisualStyleBackColor = true;
            this.btn_connect.Click += new System.EventHandler(btn_connect_Click);
            // 
            // comboBox_pro_type
            // 
            this.comboBox_pro_type.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_pro_type.FormattingEnabled = true;
            this.comboBox_pro_type.Items.AddRange(new object[] {
            "Modbus TCP",
            "Modbus RTU",
            "Modbus ASCII"});
            this.comboBox_pro_type.Location = new System.Drawing.Point(88, 15);
            this.comboBox_pro_type.Name = "comboBox_pro_type";
            this.comboBox_pro_type.Size = new System.Drawing.Size(134, 23);
            this.comboBox_pro_type.TabIndex = 2;
            this.comboBox_pro_type.SelectedIndexChanged += new System.EventHandler(comboBox_pro_type_SelectedIndexChanged);
            // 
            // panel_serial
            // 
            this.panel_serial.BackColor = System.Drawing.Color.Transparent;
            this.panel_serial.Controls.Add(this.label12);
            this.panel_serial.Controls.Add(this.label11);
            this.panel_serial.Controls.Add(this.label10);
            this.panel_serial.Controls.Add(this.label9);
            this.panel_serial.Controls.Add(this.cmbBox_stopbits);
            this.panel_serial.Controls.Add(this.cmbBox_databits);
            this.panel_serial.Controls.Add(this.cmbBox_parity);
            this.panel_serial.Controls.Add(this.cmbBox_baud);
            this.panel_serial.Controls.Add(this.cmbBox_com);
            this.panel_serial.Controls.Add(this.label8);
            this.panel_serial.Location = new System.Drawing.Point(17, 35);
            this.panel_serial.Name = "panel_serial";
            this.panel_serial.Size = new System.Drawing.Size(195, 122);
            this.panel_serial.TabIndex = 4;
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(4, 101);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(57, 15);
            this.label12.TabIndex = 9;
            this.label12.Text = "Stopbits:";
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(3, 78);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(57, 15);
            this.label11.TabIndex = 8;
            this.label11.Text = "Databits:";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(4, 55);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(45, 15);
            this.label10.TabIndex = 7;
            this.label10.Text = "Parity:";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(4, 32);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(61, 15);
            this.label9.TabIndex = 6;
            this.label9.Text = "Baudrate:";
            // 
            // cmbBox_stopbits
            // 
            this.cmbBox_stopbits.FormattingEnabled = true;
            this.cmbBox_stopbits.Items.AddRange(new object[] {
            "1",
            "2"});
            this.cmbBox_stopbits.Location = new System.Drawing.Point(74, 98);
            this.cmbBox_stopbits.Name = "cmbBox_stopbits";
            this.cmbBox_stopbits.Size = new System.Drawing.Size(107, 23);
            this.cmbBox_stopbits.TabIndex = 5;
            // 
            // cmbBox_databits
            // 
            this.cmbBox_databits.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbBox_databits.FormattingEnabled = true;
            this.cmbBox_databits.Items.AddRange(new object[] {
            "5",
            "6",
            "7",
            "8"});
            this.cmbBox_databits.Location = new System.Drawing.Point(74, 75);
            this.cmbBox_databits.Name = "cmbBox_databits";
            this.cmbBox_databits.Size = new System.Drawing.Size(108, 23);
            this.cmbBox_databits.TabIndex = 4;
            // 
            // cmbBox_parity
            // 
            this.cmbBox_parity.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbBox_parity.FormattingEnabled = true;
            this.cmbBox_parity.Items.AddRange(new object[] {
            "NONE",
            "EVEN",
            "ODD",
            "SPACE",
            "MARK"});
            this.cmbBox_parity.Location = new System.Drawing.Point(74, 52);
            this.cmbBox_parity.Name = "cmbBox_parity";
            this.cmbBox_parity.Size = new System.Drawing.Size(108, 23);
            this.cmbBox_parity.TabIndex = 3;
            // 
            // cmbBox_baud
            // 
            this.cmbBox_baud.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbBox_baud.FormattingEnabled = true;
            this.cmbBox_baud.Items.AddRange(new object[] {
            "921600",
            "460800",
            "230400",
            "115200",
            "57600",
            "38400",
            "19200",
            "9600",
            "7200",
            "4800",
            "2400",
            "1200",
            "300"});
            this.cmbBox_baud.Location = new System.Drawing.Point(74, 29);
            this.cmbBox_baud.Name = "cmbBox_baud";
            this.cmbBox_baud.Size = new System.Drawing.Size(108, 23);
            this.cmbBox_baud.TabIndex = 2;
            // 
            // cmbBox_com
            // 
            this.cmbBox_com.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbBox_com.FormattingEnabled = true;
            this.cmbBox_com.Location = new System.Drawing.Point(74, 6);
            this.cmbBox_com.Name = "cmbBox_com";
            this.cmbBox_com.Size = new System.Drawing.Size(108, 23);
            this.cmbBox_com.TabIndex = 1;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(4, 10);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(43, 15);
            this.label8.TabIndex = 0;
            this.label8.Text = "COM:";
            // 
            // panel_tcp
            // 
            this.panel_tcp.BackColor = System.Drawing.Color.Transparent;
            this.panel_tcp.Controls.Add(this.textBox_rport);
            this.panel_tcp.Controls.Add(this.label3);
            this.panel_tcp.Controls.Add(this.label2);
            this.panel_tcp.Controls.Add(this.rip_input);
            this.panel_tcp.Location = new System.Drawing.Point(6, 47);
            this.panel_tcp.Name = "panel_tcp";
            this.panel_tcp.Size = new System.Drawing.Size(228, 74);
            this.panel_tcp.TabIndex = 2;
            // 
            // textBox_rport
            // 
            this.textBox_rport.Location = new System.Drawing.Point(76, 38);
            this.textBox_rport.MaxLength = 5;
            this.textBox_rport.Name = "textBox_rport";
            this.textBox_rport.Size = new System.Drawing.Size(138, 25);
            this.textBox_rport.TabIndex = 13;
            this.textBox_rport.TabStop = false;
            this.textBox_rport.Text = "502";
            this.textBox_rport.MouseClick += new System.Windows.Forms.MouseEventHandler(textBox_rport_MouseClick);
            this.textBox_rport.KeyPress += new System.Windows.Forms.KeyPressEventHandler(textBox_rport_KeyPress);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(0, 42);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(81, 15);
            this.label3.TabIndex = 2;
            this.label3.Text = "Remote port:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(0, 13);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(71, 15);
            this.label2.TabIndex = 1;
            this.label2.Text = "Remote IP:";
            // 
            // rip_input
            // 
            this.rip_input.BackColor = System.Drawing.Color.Transparent;
            this.rip_input.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.rip_input.Location = new System.Drawing.Point(72, 3);
            this.rip_input.Margin = new System.Windows.Forms.Padding(4);
            this.rip_input.Name = "rip_input";
            this.rip_input.Size = new System.Drawing.Size(140, 31);
            this.rip_input.TabIndex = 0;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(6, 18);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(36, 15);
            this.label1.TabIndex = 1;
            this.label1.Text = "Type";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.mTextBox_uid);
            this.groupBox1.Controls.Add(this.btn_adu);
            this.groupBox1.Controls.Add(this.panel_f5);
            this.groupBox1.Controls.Add(this.panel_f1);
            this.groupBox1.Controls.Add(this.panel_f15);
            this.groupBox1.Controls.Add(this.label34);
            this.groupBox1.Controls.Add(this.label33);
            this.groupBox1.Controls.Add(this.cmbBox_func_code);
            this.groupBox1.Controls.Add(this.label5);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Location = new System.Drawing.Point(243, 3);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(287, 210);
            this.groupBox1.TabIndex = 3;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Modbus Application Data Unit";
            // 
            // mTextBox_uid
            // 
            this.mTextBox_uid.Location = new System.Drawing.Point(79, 17);
            this.mTextBox_uid.Mask = "aa";
            this.mTextBox_uid.Name = "mTextBox_uid";
            this.mTextBox_uid.Size = new System.Drawing.Size(41, 25);
            this.mTextBox_uid.TabIndex = 17;
            this.mTextBox_uid.Text = "01";
            this.mTextBox_uid.TextMaskFormat = System.Windows.Forms.MaskFormat.IncludePromptAndLiterals;
            this.mTextBox_uid.KeyPress += new System.Windows.Forms.KeyPressEventHandler(mTextBox_uid_KeyPress);
            // 
            // btn_adu
            // 
            this.btn_adu.Location = new System.Drawing.Point(132, 182);
            this.btn_adu.Name = "btn_adu";
            this.btn_adu.Size = new System.Drawing.Size(112, 24);
            this.btn_adu.TabIndex = 1;
            this.btn_adu.Text = "Make Command";
            this.btn_adu.UseVisualStyleBackColor = true;
            this.btn_adu.Click += new System.EventHandler(btn_adu_Click);
            // 
            // panel_f5
            // 
            this.panel_f5.BackColor = System.Drawing.Color.Transparent;
            this.panel_f5.Controls.Add(this.mTextBox_f5_addr);
            this.panel_f5.Controls.Add(this.label20);
            this.panel_f5.Controls.Add(this.label15);
            this.panel_f5.Controls.Add(this.cmbBox_ov);
            this.panel_f5.Controls.Add(this.label14);
            this.panel_f5.Controls.Add(this.label13);
            this.panel_f5.Location = new System.Drawing.Point(2, 75);
            this.panel_f5.Name = "panel_f5";
            this.panel_f5.Size = new System.Drawing.Size(285, 56);
            this.panel_f5.TabIndex = 9;
            // 
            // mTextBox_f5_addr
            // 
            this.mTextBox_f5_addr.Location = new System.Drawing.Point(121, 2);
            this.mTextBox_f5_addr.Mask = "aaaa";
            this.mTextBox_f5_addr.Name = "mTextBox_f5_addr";
            this.mTextBox_f5_addr.Size = new System.Drawing.Size(38, 25);
            this.mTextBox_f5_addr.TabIndex = 21;
            this.mTextBox_f5_addr.Text = "0000";
            this.mTextBox_f5_addr.TextMaskFormat = System.Windows.Forms.MaskFormat.IncludePromptAndLiterals;
            this.mTextBox_f5_addr.KeyPress += new System.Windows.Forms.KeyPressEventHandler(mTextBox_f5_addr_KeyPress);
            // 
            // label20
            // 
            this.label20.AutoSize = true;
            this.label20.Location = new System.Drawing.Point(101, 5);
            this.label20.Name = "label20";
            this.label20.Size = new System.Drawing.Size(21, 15);
            this.label20.TabIndex = 12;
            this.label20.Text = "0x";
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Location = new System.Drawing.Point(163, 5);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(113, 15);
            this.label15.TabIndex = 4;
            this.label15.Text = "(0x0000~0xFFFF)";
            // 
            // cmbBox_ov
            // 
            this.cmbBox_ov.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbBox_ov.FormattingEnabled = true;
            this.cmbBox_ov.Items.AddRange(new object[] {
            "ON  (0xFF00)",
            "OFF (0x0000)"});
            this.cmbBox_ov.Location = new System.Drawing.Point(104, 30);
            this.cmbBox_ov.Name = "cmbBox_ov";
            this.cmbBox_ov.Size = new System.Drawing.Size(117, 23);
            this.cmbBox_ov.TabIndex = 3;
            this.cmbBox_ov.SelectedIndexChanged += new System.EventHandler(cmbBox_ov_SelectedIndexChanged);
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(3, 33);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(87, 15);
            this.label14.TabIndex = 2;
            this.label14.Text = "Output Value:";
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(3, 5);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(99, 15);
            this.label13.TabIndex = 0;
            this.label13.Text = "Output Address:";
            // 
            // panel_f1
            // 
            this.panel_f1.BackColor = System.Drawing.Color.Transparent;
            this.panel_f1.Controls.Add(this.mTextBox_f1_qty);
            this.panel_f1.Controls.Add(this.mTextBox_f1_start_addr);
            this.panel_f1.Controls.Add(this.label19);
            this.panel_f1.Controls.Add(this.label16);
            this.panel_f1.Controls.Add(this.label18);
            this.panel_f1.Controls.Add(this.label17);
            this.panel_f1.Controls.Add(this.label6);
            this.panel_f1.Controls.Add(this.label7);
            this.panel_f1.Location = new System.Drawing.Point(5, 74);
            this.panel_f1.Name = "panel_f1";
            this.panel_f1.Size = new System.Drawing.Size(276, 56);
            this.panel_f1.TabIndex = 8;
            // 
            // mTextBox_f1_qty
            // 
            this.mTextBox_f1_qty.Location = new System.Drawing.Point(128, 28);
            this.mTextBox_f1_qty.Mask = "aaaa";
            this.mTextBox_f1_qty.Name = "mTextBox_f1_qty";
            this.mTextBox_f1_qty.Size = new System.Drawing.Size(38, 25);
            this.mTextBox_f1_qty.TabIndex = 15;
            this.mTextBox_f1_qty.Text = "0008";
            this.mTextBox_f1_qty.TextMaskFormat = System.Windows.Forms.MaskFormat.IncludePromptAndLiterals;
            this.mTextBox_f1_qty.KeyPress += new System.Windows.Forms.KeyPressEventHandler(mTextBox_f1_qty_KeyPress);
            // 
            // mTextBox_f1_start_addr
            // 
            this.mTextBox_f1_start_addr.Location = new System.Drawing.Point(127, 3);
            this.mTextBox_f1_start_addr.Mask = "aaaa";
            this.mTextBox_f1_start_addr.Name = "mTextBox_f1_start_addr";
            this.mTextBox_f1_start_addr.Size = new System.Drawing.Size(38, 25);
            this.mTextBox_f1_start_addr.TabIndex = 14;
            this.mTextBox_f1_start_addr.Text = "0000";
            this.mTextBox_f1_start_addr.TextMaskFormat = System.Windows.Forms.MaskFormat.IncludePromptAndLiterals;
            this.mTextBox_f1_start_addr.KeyPress += new System.Windows.Forms.KeyPressEventHandler(mTextBox_f1_start_addr_KeyPress);
            // 
            // label19
            // 
            this.label19.AutoSize = true;
            this.label19.Location = new System.Drawing.Point(107, 32);
            this.label19.Name = "label19";
            this.label19.Size = new System.Drawing.Size(21, 15);
            this.label19.TabIndex = 11;
            this.label19.Text = "0x";
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Location = new System.Drawing.Point(165, 6);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(113, 15);
            this.label16.TabIndex = 8;
            this.label16.Text = "(0x0000~0xFFFF)";
            // 
            // label18
            // 
            this.label18.AutoSize = true;
            this.label18.Location = new System.Drawing.Point(107, 6);
            this.label18.Name = "label18";
            this.label18.Size = new System.Drawing.Size(21, 15);
            this.label18.TabIndex = 10;
            this.label18.Text = "0x";
            // 
            // label17
            // 
            this.label17.AutoSize = true;
            this.label17.Location = new System.Drawing.Point(166, 32);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(112, 15);
            this.label17.TabIndex = 9;
            this.label17.Text = "(0x0001~0x07D0)";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(4, 6);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(105, 15);
            this.label6.TabIndex = 4;
            this.label6.Text = "Starting Address:";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(4, 32);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(60, 15);
            this.label7.TabIndex = 6;
            this.label7.Text = "Quantity:";
            // 
            // panel_f15
            // 
            this.panel_f15.BackColor = System.Drawing.Color.Transparent;
            this.panel_f15.Controls.Add(this.mTextBox_f15_value);
            this.panel_f15.Controls.Add(this.mTextBox_f15_bytecnt);
            this.panel_f15.Controls.Add(this.mTextBox_f15_qty);
            this.panel_f15.Controls.Add(this.mTextBox_f15_addr);
            this.panel_f15.Controls.Add(this.label32);
            this.panel_f15.Controls.Add(this.label31);
            this.panel_f15.Controls.Add(this.label30);
            this.panel_f15.Controls.Add(this.label29);
            this.panel_f15.Controls.Add(this.label28);
            this.panel_f15.Controls.Add(this.label27);
            this.panel_f15.Controls.Add(this.label21);
            this.panel_f15.Controls.Add(this.label22);
            this.panel_f15.Controls.Add(this.label23);
            this.panel_f15.Controls.Add(this.label24);
            this.panel_f15.Controls.Add(this.label25);
            this.panel_f15.Controls.Add(this.label26);
            this.panel_f15.Location = new System.Drawing.Point(5, 77);
            this.panel_f15.Name = "panel_f15";
            this.panel_f15.Size = new System.Drawing.Size(277, 119);
            this.panel_f15.TabIndex = 10;
            // 
            // mTextBox_f15_value
            // 
            this.mTextBox_f15_value.Location = new System.Drawing.Point(121, 79);
            this.mTextBox_f15_value.Mask = "aaaa";
            this.mTextBox_f15_value.Name = "mTextBox_f15_value";
            this.mTextBox_f15_value.Size = new System.Drawing.Size(38, 25);
            this.mTextBox_f15_value.TabIndex = 23;
            this.mTextBox_f15_value.Text = "0000";
            this.mTextBox_f15_value.TextMaskFormat = System.Windows.Forms.MaskFormat.IncludePromptAndLiterals;
            this.mTextBox_f15_value.KeyPress += new System.Windows.Forms.KeyPressEventHandler(mTextBox_f15_value_KeyPress);
            // 
            // mTextBox_f15_bytecnt
            // 
            this.mTextBox_f15_bytecnt.Location = new System.Drawing.Point(121, 55);
            this.mTextBox_f15_bytecnt.Mask = "aa";
            this.mTextBox_f15_bytecnt.Name = "mTextBox_f15_bytecnt";
            this.mTextBox_f15_bytecnt.Size = new System.Drawing.Size(38, 25);
            this.mTextBox_f15_bytecnt.TabIndex = 22;
            this.mTextBox_f15_bytecnt.Text = "01";
            this.mTextBox_f15_bytecnt.TextMaskFormat = System.Windows.Forms.MaskFormat.IncludePromptAndLiterals;
            this.mTextBox_f15_bytecnt.KeyPress += new System.Windows.Forms.KeyPressEventHandler(mTextBox_f15_bytecnt_KeyPress);
            // 
            // mTextBox_f15_qty
            // 
            this.mTextBox_f15_qty.Location = new System.Drawing.Point(121, 29);
            this.mTextBox_f15_qty.Mask = "aaaa";
            this.mTextBox_f15_qty.Name = "mTextBox_f15_qty";
            this.mTextBox_f15_qty.Size = new System.Drawing.Size(38, 25);
            this.mTextBox_f15_qty.TabIndex = 21;
            this.mTextBox_f15_qty.Text = "0008";
            this.mTextBox_f15_qty.TextMaskFormat = System.Windows.Forms.MaskFormat.IncludePromptAndLiterals;
            this.mTextBox_f15_qty.KeyPress += new System.Windows.Forms.KeyPressEventHandler(mTextBox_f15_qty_KeyPress);
            // 
            // mTextBox_f15_addr
            // 
            this.mTextBox_f15_addr.Location = new System.Drawing.Point(120, 3);
            this.mTextBox_f15_addr.Mask = "aaaa";
            this.mTextBox_f15_addr.Name = "mTextBox_f15_addr";
            this.mTextBox_f15_addr.Size = new System.Drawing.Size(38, 25);
            this.mTextBox_f15_addr.TabIndex = 20;
            this.mTextBox_f15_addr.Text = "0000";
            this.mTextBox_f15_addr.TextMaskFormat = System.Windows.Forms.MaskFormat.IncludePromptAndLiterals;
            this.mTextBox_f15_addr.KeyPress += new System.Windows.Forms.KeyPressEventHandler(mTextBox_f15_addr_KeyPress);
            // 
            // label32
            // 
            this.label32.AutoSize = true;
            this.label32.Location = new System.Drawing.Point(156, 84);
            this.label32.Name = "label32";
            this.label32.Size = new System.Drawing.Size(113, 15);
            this.label32.TabIndex = 19;
            this.label32.Text = "(0x0000~0xFFFF)";
            // 
            // label31
            // 
            this.label31.AutoSize = true;
            this.label31.Location = new System.Drawing.Point(102, 83);
            this.label31.Name = "label31";
            this.label31.Size = new System.Drawing.Size(21, 15);
            this.label31.TabIndex = 17;
            this.label31.Text = "0x";
            // 
            // label30
            // 
            this.label30.AutoSize = true;
            this.label30.Location = new System.Drawing.Point(3, 82);
            this.label30.Name = "label30";
            this.label30.Size = new System.Drawing.Size(87, 15);
            this.label30.TabIndex = 16;
            this.label30.Text = "Output Value:";
            // 
            // label29
            // 
            this.label29.AutoSize = true;
            this.label29.Location = new System.Drawing.Point(156, 58);
            this.label29.Name = "label29";
            this.label29.Size = new System.Drawing.Size(83, 15);
            this.label29.TabIndex = 15;
            this.label29.Text = "(0x01~0xFF)";
            // 
            // label28
            // 
            this.label28.AutoSize = true;
            this.label28.Location = new System.Drawing.Point(102, 58);
            this.label28.Name = "label28";
            this.label28.Size = new System.Drawing.Size(21, 15);
            this.label28.TabIndex = 13;
            this.label28.Text = "0x";
            // 
            // label27
            // 
            this.label27.AutoSize = true;
            this.label27.Location = new System.Drawing.Point(3, 56);
            this.label27.Name = "label27";
            this.label27.Size = new System.Drawing.Size(75, 15);
            this.label27.TabIndex = 12;
            this.label27.Text = "Byte Count:";
            // 
            // label21
            // 
            this.label21.AutoSize = true;
            this.label21.Location = new System.Drawing.Point(103, 33);
            this.label21.Name = "label21";
            this.label21.Size = new System.Drawing.Size(21, 15);
            this.label21.TabIndex = 11;
            this.label21.Text = "0x";
            // 
            // label22
            // 
            this.label22.AutoSize = true;
            this.label22.Location = new System.Drawing.Point(156, 6);
            this.label22.Name = "label22";
            this.label22.Size = new System.Drawing.Size(113, 15);
            this.label22.TabIndex = 8;
            this.label22.Text = "(0x0000~0xFFFF)";
            // 
            // label23
            // 
            this.label23.AutoSize = true;
            this.label23.Location = new System.Drawing.Point(102, 6);
            this.label23.Name = "label23";
            this.label23.Size = new System.Drawing.Size(21, 15);
            this.label23.TabIndex = 10;
            this.label23.Text = "0x";
            // 
            // label24
            // 
            this.label24.AutoSize = true;
            this.label24.Location = new System.Drawing.Point(156, 32);
            this.label24.Name = "label24";
            this.label24.Size = new System.Drawing.Size(112, 15);
            this.label24.TabIndex = 9;
            this.label24.Text = "(0x0001~0x07D0)";
            // 
            // label25
            // 
            this.label25.AutoSize = true;
            this.label25.Location = new System.Drawing.Point(3, 6);
            this.label25.Name = "label25";
            this.label25.Size = new System.Drawing.Size(105, 15);
            this.label25.TabIndex = 4;
            this.label25.Text = "Starting Address:";
            // 
            // label26
            // 
            this.label26.AutoSize = true;
            this.label26.Location = new System.Drawing.Point(3, 32);
            this.label26.Name = "label26";
            this.label26.Size = new System.Drawing.Size(60, 15);
            this.label26.TabIndex = 6;
            this.label26.Text = "Quantity:";
            // 
            // label34
            // 
            this.label34.AutoSize = true;
            this.label34.Location = new System.Drawing.Point(122, 20);
            this.label34.Name = "label34";
            this.label34.Size = new System.Drawing.Size(83, 15);
            this.label34.TabIndex = 16;
            this.label34.Text = "(0x00~0xFF)";
            // 
            // label33
            // 
            this.label33.AutoSize = true;
            this.label33.Location = new System.Drawing.Point(60, 20);
            this.label33.Name = "label33";
            this.label33.Size = new System.Drawing.Size(21, 15);
            this.label33.TabIndex = 11;
            this.label33.Text = "0x";
            // 
            // cmbBox_func_code
            // 
            this.cmbBox_func_code.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbBox_func_code.FormattingEnabled = true;
            this.cmbBox_func_code.Items.AddRange(new object[] {
            "0x01 Read Coils for DO",
            "0x02 Read Discrete Inputs for DI",
            "0x03 Read Holding Registers",
            "0x05 Write Single Coil",
            "0x0F Write Multiple Coils"});
            this.cmbBox_func_code.Location = new System.Drawing.Point(63, 43);
            this.cmbBox_func_code.Name = "cmbBox_func_code";
            this.cmbBox_func_code.Size = new System.Drawing.Size(220, 23);
            this.cmbBox_func_code.TabIndex = 3;
            this.cmbBox_func_code.SelectedIndexChanged += new System.EventHandler(cmbBox_func_code_SelectedIndexChanged);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(2, 45);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(57, 15);
            this.label5.TabIndex = 2;
            this.label5.Text = "Function";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(6, 20);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(55, 15);
            this.label4.TabIndex = 0;
            this.label4.Text = "Unit ID:";
            // 
            // led_gray
            // 
            this.led_gray.Image = ((System.Drawing.Image)(resources.GetObject("led_gray.Image")));
            this.led_gray.Location = new System.Drawing.Point(483, 124);
            this.led_gray.Name = "led_gray";
            this.led_gray.Size = new System.Drawing.Size(24, 23);
            this.led_gray.TabIndex = 5;
            this.led_gray.Visible = false;
            // 
            // led_green
            // 
            this.led_green.Image = ((System.Drawing.Image)(resources.GetObject("led_green.Image")));
            this.led_green.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.led_green.Location = new System.Drawing.Point(432, 124);
            this.led_green.Name = "led_green";
            this.led_green.Size = new System.Drawing.Size(23, 23);
            this.led_green.TabIndex = 4;
            this.led_green.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.led_green.Visible = false;
            // 
            // dataGridView_analyzer
            // 
            this.dataGridView_analyzer.AllowUserToAddRows = false;
            this.dataGridView_analyzer.AllowUserToDeleteRows = false;
            this.dataGridView_analyzer.BackgroundColor = System.Drawing.SystemColors.Control;
            this.dataGridView_analyzer.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.dataGridView_analyzer.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView_analyzer.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dataGridViewTextBoxColumn1});
            this.dataGridView_analyzer.Location = new System.Drawing.Point(214, 6);
            this.dataGridView_analyzer.MultiSelect = false;
            this.dataGridView_analyzer.Name = "dataGridView_analyzer";
            this.dataGridView_analyzer.ReadOnly = true;
            this.dataGridView_analyzer.RowHeadersVisible = false;
            this.dataGridView_analyzer.RowTemplate.Height = 20;
            this.dataGridView_analyzer.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView_analyzer.Size = new System.Drawing.Size(173, 164);
            this.dataGridView_analyzer.TabIndex = 1;
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.HeaderText = "Protocol analyzer";
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            this.dataGridViewTextBoxColumn1.Width = 160;
            // 
            // btn_recv_clean
            // 
            this.btn_recv_clean.Location = new System.Drawing.Point(441, 150);
            this.btn_recv_clean.Name = "btn_recv_clean";
            this.btn_recv_clean.Size = new System.Drawing.Size(75, 24);
            this.btn_recv_clean.TabIndex = 3;
            this.btn_recv_clean.Text = "Clear";
            this.btn_recv_clean.UseVisualStyleBackColor = true;
            this.btn_recv_clean.Click += new System.EventHandler(btn_recv_clean_Click);
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.led_7);
            this.groupBox4.Controls.Add(this.led_6);
            this.groupBox4.Controls.Add(this.led_5);
            this.groupBox4.Controls.Add(this.led_4);
            this.groupBox4.Controls.Add(this.led_3);
            this.groupBox4.Controls.Add(this.led_2);
            this.groupBox4.Controls.Add(this.led_1);
            this.groupBox4.Controls.Add(this.led_0);
            this.groupBox4.Location = new System.Drawing.Point(404, 3);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(112, 109);
            this.groupBox4.TabIndex = 2;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "Led status";
            // 
            // led_7
            // 
            this.led_7.Image = ((System.Drawing.Image)(resources.GetObject("led_7.Image")));
            this.led_7.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.led_7.Location = new System.Drawing.Point(59, 83);
            this.led_7.Name = "led_7";
            this.led_7.Size = new System.Drawing.Size(44, 23);
            this.led_7.TabIndex = 7;
            this.led_7.Text = "[7]";
            this.led_7.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // led_6
            // 
            this.led_6.Image = ((System.Drawing.Image)(resources.GetObject("led_6.Image")));
            this.led_6.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.led_6.Location = new System.Drawing.Point(59, 60);
            this.led_6.Name = "led_6";
            this.led_6.Size = new System.Drawing.Size(44, 23);
            this.led_6.TabIndex = 6;
            this.led_6.Text = "[6]";
            this.led_6.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // led_5
            // 
            this.led_5.Image = ((System.Drawing.Image)(resources.GetObject("led_5.Image")));
            this.led_5.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.led_5.Location = new System.Drawing.Point(59, 37);
            this.led_5.Name = "led_5";
            this.led_5.Size = new System.Drawing.Size(44, 23);
            this.led_5.TabIndex = 5;
            this.led_5.Text = "[5]";
            this.led_5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // led_4
            // 
            this.led_4.Image = ((System.Drawing.Image)(resources.GetObject("led_4.Image")));
            this.led_4.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.led_4.Location = new System.Drawing.Point(59, 14);
            this.led_4.Name = "led_4";
            this.led_4.Size = new System.Drawing.Size(44, 23);
            this.led_4.TabIndex = 4;
            this.led_4.Text = "[4]";
            this.led_4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // led_3
            // 
            this.led_3.Image = ((System.Drawing.Image)(resources.GetObject("led_3.Image")));
            this.led_3.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.led_3.Location = new System.Drawing.Point(7, 83);
            this.led_3.Name = "led_3";
            this.led_3.Size = new System.Drawing.Size(44, 23);
            this.led_3.TabIndex = 3;
            this.led_3.Text = "[3]";
            this.led_3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // led_2
            // 
            this.led_2.Image = ((System.Drawing.Image)(resources.GetObject("led_2.Image")));
            this.led_2.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.led_2.Location = new System.Drawing.Point(7, 60);
            this.led_2.Name = "led_2";
            this.led_2.Size = new System.Drawing.Size(44, 23);
            this.led_2.TabIndex = 2;
            this.led_2.Text = "[2]";
            this.led_2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // led_1
            // 
            this.led_1.Image = ((System.Drawing.Image)(resources.GetObject("led_1.Image")));
            this.led_1.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.led_1.Location = new System.Drawing.Point(7, 37);
            this.led_1.Name = "led_1";
            this.led_1.Size = new System.Drawing.Size(44, 23);
            this.led_1.TabIndex = 1;
            this.led_1.Text = "[1]";
            this.led_1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // led_0
            // 
            this.led_0.Image = ((System.Drawing.Image)(resources.GetObject("led_0.Image")));
            this.led_0.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.led_0.Location = new System.Drawing.Point(7, 14);
            this.led_0.Name = "led_0";
            this.led_0.Size = new System.Drawing.Size(44, 23);
            this.led_0.TabIndex = 0;
            this.led_0.Text = "[0]";
            this.led_0.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // dataGridView_recv
            // 
            this.dataGridView_recv.AllowUserToAddRows = false;
            this.dataGridView_recv.AllowUserToDeleteRows = false;
            this.dataGridView_recv.BackgroundColor = System.Drawing.SystemColors.Control;
            this.dataGridView_recv.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.dataGridView_recv.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView_recv.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Column_Recv});
            this.dataGridView_recv.Location = new System.Drawing.Point(3, 6);
            this.dataGridView_recv.MultiSelect = false;
            this.dataGridView_recv.Name = "dataGridView_recv";
            this.dataGridView_recv.ReadOnly = true;
            this.dataGridView_recv.RowHeadersVisible = false;
            this.dataGridView_recv.RowTemplate.Height = 20;
            this.dataGridView_recv.RowTemplate.ReadOnly = true;
            this.dataGridView_recv.RowTemplate.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridView_recv.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView_recv.Size = new System.Drawing.Size(205, 164);
            this.dataGridView_recv.TabIndex = 0;
            this.dataGridView_recv.RowEnter += new System.Windows.Forms.DataGridViewCellEventHandler(dataGridView_recv_RowEnter);
            // 
            // Column_Recv
            // 
            this.Column_Recv.HeaderText = "Receive Data";
            this.Column_Recv.Name = "Column_Recv";
            this.Column_Recv.ReadOnly = true;
            this.Column_Recv.Width = 200;
            // 
            // exec_msg
            // 
            this.exec_msg.BackColor = System.Drawing.SystemColors.Window;
            this.exec_msg.Dock = System.Windows.Forms.DockStyle.Fill;
            this.exec_msg.ForeColor = System.Drawing.SystemColors.WindowText;
            this.exec_msg.Location = new System.Drawing.Point(0, 25);
            this.exec_msg.Multiline = true;
            this.exec_msg.Name = "exec_msg";
            this.exec_msg.ReadOnly = true;
            this.exec_msg.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.exec_msg.Size = new System.Drawing.Size(540, 60);
            this.exec_msg.TabIndex = 1;
            // 
            // toolStrip1
            // 
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.Btn_debug_clear});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(540, 25);
            this.toolStrip1.TabIndex = 0;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // Btn_debug_clear
            // 
            this.Btn_debug_clear.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.Btn_debug_clear.Image = ((System.Drawing.Image)(resources.GetObject("Btn_debug_clear.Image")));
            this.Btn_debug_clear.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.Btn_debug_clear.Name = "Btn_debug_clear";
            this.Btn_debug_clear.Size = new System.Drawing.Size(23, 22);
            this.Btn_debug_clear.Text = "toolStripButton1";
            this.Btn_debug_clear.Click += new System.EventHandler(Btn_debug_clear_Click);
            // 
            // Form_Modbus
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(544, 538);
            this.Controls.Add(this.splitContainer_main);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.Name = "Form_Modbus";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Modbus Test Utility";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(Form_Modbus_FormClosing);
            this.Shown += new System.EventHandler(Form_Modbus_Shown);
            this.splitContainer_main.Panel1.ResumeLayout(false);
            this.splitContainer_main.Panel2.ResumeLayout(false);
            this.splitContainer_main.Panel2.PerformLayout();
            this.splitContainer_main.ResumeLayout(false);
            this.splitContainer_recv_send.Panel1.ResumeLayout(false);
            this.splitContainer_recv_send.Panel2.ResumeLayout(false);
            this.splitContainer_recv_send.ResumeLayout(false);
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.panel_serial.ResumeLayout(false);
            this.panel_serial.PerformLayout();
            this.panel_tcp.ResumeLayout(false);
            this.panel_tcp.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.panel_f5.ResumeLayout(false);
            this.panel_f5.PerformLayout();
            this.panel_f1.ResumeLayout(false);
            this.panel_f1.PerformLayout();
            this.panel_f15.ResumeLayout(false);
            this.panel_f15.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView_analyzer)).EndInit();
            this.groupBox4.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView_recv)).EndInit();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);

        }
        private System.Windows.Forms.TextBox textBox_rport;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column_Recv;
        private System.Windows.Forms.Button btn_connect;
        private System.Windows.Forms.ProgressBar progressBar_cnn;
        private System.Windows.Forms.Label led_green;
        private System.Windows.Forms.Label led_gray;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private ip_input rip_input;
        private System.Windows.Forms.ComboBox comboBox_pro_type;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.ComboBox cmbBox_stopbits;
        private System.Windows.Forms.ComboBox cmbBox_databits;
        private System.Windows.Forms.ComboBox cmbBox_parity;
        private System.Windows.Forms.ComboBox cmbBox_baud;
        private System.Windows.Forms.ComboBox cmbBox_com;
        private System.Windows.Forms.ComboBox cmbBox_ov;
        private System.Windows.Forms.MaskedTextBox mTextBox_uid;
        private System.Windows.Forms.MaskedTextBox mTextBox_f1_qty;
        private System.Windows.Forms.MaskedTextBox mTextBox_f1_start_addr;
        private System.Windows.Forms.MaskedTextBox mTextBox_f15_addr;
        private System.Windows.Forms.MaskedTextBox mTextBox_f15_qty;
        private System.Windows.Forms.MaskedTextBox mTextBox_f15_value;
        private System.Windows.Forms.MaskedTextBox mTextBox_f15_bytecnt;
        private System.Windows.Forms.MaskedTextBox mTextBox_f5_addr;
    }
}
