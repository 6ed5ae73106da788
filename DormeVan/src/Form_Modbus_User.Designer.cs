using myLibrary.yForms;

namespace DormeVan
{
    partial class Form_Modbus_User
    {
        private System.ComponentModel.IContainer components = null;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form_Modbus_User));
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
            this.label1 = new System.Windows.Forms.Label();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.btn_clean = new System.Windows.Forms.Button();
            this.Txt_send = new System.Windows.Forms.TextBox();
            this.btn_send = new System.Windows.Forms.Button();
            this.dataGridView_recv = new System.Windows.Forms.DataGridView();
            this.Column_Recv = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridView_analyzer = new System.Windows.Forms.DataGridView();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.rip_input = new ip_input();
            this.groupBox2.SuspendLayout();
            this.panel_serial.SuspendLayout();
            this.panel_tcp.SuspendLayout();
            this.groupBox3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView_recv)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView_analyzer)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.progressBar_cnn);
            this.groupBox2.Controls.Add(this.btn_connect);
            this.groupBox2.Controls.Add(this.comboBox_pro_type);
            this.groupBox2.Controls.Add(this.panel_tcp);
            this.groupBox2.Controls.Add(this.panel_serial);
            this.groupBox2.Controls.Add(this.label1);
            this.groupBox2.Location = new System.Drawing.Point(3, 3);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(232, 205);
            this.groupBox2.TabIndex = 19;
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
            this.btn_connect.Location = new System.Drawing.Point(117, 179);
            this.btn_connect.Name = "btn_connect";
            this.btn_connect.Size = new System.Drawing.Size(75, 24);
            this.btn_connect.TabIndex = 12;
            this.btn_connect.Text = "Connect";
            this.btn_connect.UseVisualStyleBackColor = true;
            this.btn_connect.Click += new System.EventHandler(this.btn_connect_Click);
            // 
            // comboBox_pro_type
            // 
            this.comboBox_pro_type.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_pro_type.FormattingEnabled = true;
            this.comboBox_pro_type.Items.AddRange(new object[] {
            "Modbus TCP",
            "Modbus RTU",
            "Modbus ASCII"});
            this.comboBox_pro_type.Location = new System.Drawing.Point(85, 15);
            this.comboBox_pro_type.Name = "comboBox_pro_type";
            this.comboBox_pro_type.Size = new System.Drawing.Size(107, 23);
            this.comboBox_pro_type.TabIndex = 2;
            this.comboBox_pro_type.SelectedIndexChanged += new System.EventHandler(this.comboBox_pro_type_SelectedIndexChanged);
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
            this.panel_serial.Location = new System.Drawing.Point(10, 35);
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
            this.panel_tcp.Location = new System.Drawing.Point(8, 38);
            this.panel_tcp.Name = "panel_tcp";
            this.panel_tcp.Size = new System.Drawing.Size(220, 74);
            this.panel_tcp.TabIndex = 2;
            // 
            // textBox_rport
            // 
            this.textBox_rport.Location = new System.Drawing.Point(90, 37);
            this.textBox_rport.MaxLength = 5;
            this.textBox_rport.Name = "textBox_rport";
            this.textBox_rport.Size = new System.Drawing.Size(122, 25);
            this.textBox_rport.TabIndex = 13;
            this.textBox_rport.TabStop = false;
            this.textBox_rport.Text = "5001";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(3, 37);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(81, 15);
            this.label3.TabIndex = 2;
            this.label3.Text = "Remote port:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(3, 13);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(71, 15);
            this.label2.TabIndex = 1;
            this.label2.Text = "Remote IP:";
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
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.btn_clean);
            this.groupBox3.Controls.Add(this.Txt_send);
            this.groupBox3.Controls.Add(this.btn_send);
            this.groupBox3.Location = new System.Drawing.Point(237, 3);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(256, 205);
            this.groupBox3.TabIndex = 20;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Send Command";
            // 
            // btn_clean
            // 
            this.btn_clean.Location = new System.Drawing.Point(101, 179);
            this.btn_clean.Name = "btn_clean";
            this.btn_clean.Size = new System.Drawing.Size(75, 24);
            this.btn_clean.TabIndex = 3;
            this.btn_clean.Text = "Clear";
            this.btn_clean.UseVisualStyleBackColor = true;
            this.btn_clean.Click += new System.EventHandler(this.btn_clean_Click);
            // 
            // Txt_send
            // 
            this.Txt_send.Location = new System.Drawing.Point(6, 19);
            this.Txt_send.Multiline = true;
            this.Txt_send.Name = "Txt_send";
            this.Txt_send.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.Txt_send.Size = new System.Drawing.Size(244, 158);
            this.Txt_send.TabIndex = 2;
            // 
            // btn_send
            // 
            this.btn_send.Location = new System.Drawing.Point(176, 179);
            this.btn_send.Name = "btn_send";
            this.btn_send.Size = new System.Drawing.Size(75, 24);
            this.btn_send.TabIndex = 1;
            this.btn_send.Text = "Send";
            this.btn_send.UseVisualStyleBackColor = true;
            this.btn_send.Click += new System.EventHandler(this.btn_send_Click);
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
            this.dataGridView_recv.Location = new System.Drawing.Point(3, 214);
            this.dataGridView_recv.MultiSelect = false;
            this.dataGridView_recv.Name = "dataGridView_recv";
            this.dataGridView_recv.ReadOnly = true;
            this.dataGridView_recv.RowHeadersVisible = false;
            this.dataGridView_recv.RowTemplate.Height = 20;
            this.dataGridView_recv.RowTemplate.ReadOnly = true;
            this.dataGridView_recv.RowTemplate.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridView_recv.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView_recv.Size = new System.Drawing.Size(328, 164);
            this.dataGridView_recv.TabIndex = 21;
            // 
            // Column_Recv
            // 
            this.Column_Recv.HeaderText = "Receive Data";
            this.Column_Recv.Name = "Column_Recv";
            this.Column_Recv.ReadOnly = true;
            this.Column_Recv.Width = 322;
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
            this.dataGridView_analyzer.Location = new System.Drawing.Point(337, 214);
            this.dataGridView_analyzer.MultiSelect = false;
            this.dataGridView_analyzer.Name = "dataGridView_analyzer";
            this.dataGridView_analyzer.ReadOnly = true;
            this.dataGridView_analyzer.RowHeadersVisible = false;
            this.dataGridView_analyzer.RowTemplate.Height = 20;
            this.dataGridView_analyzer.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView_analyzer.Size = new System.Drawing.Size(156, 164);
            this.dataGridView_analyzer.TabIndex = 22;
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.HeaderText = "Protocol analyzer";
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            this.dataGridViewTextBoxColumn1.Width = 150;
            // 
            // rip_input
            // 
            this.rip_input.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.rip_input.Location = new System.Drawing.Point(72, 3);
            this.rip_input.Margin = new System.Windows.Forms.Padding(4);
            this.rip_input.Name = "rip_input";
            this.rip_input.Size = new System.Drawing.Size(140, 31);
            this.rip_input.TabIndex = 0;
            // 
            // Form_Modbus_User
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(498, 383);
            this.Controls.Add(this.dataGridView_analyzer);
            this.Controls.Add(this.dataGridView_recv);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox2);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "Form_Modbus_User";
            this.Text = "Modbus User Define Test";
            this.Shown += new System.EventHandler(this.Form_Modbus_User_Shown);
            this.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.Form_Modbus_User_MouseDoubleClick);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.panel_serial.ResumeLayout(false);
            this.panel_serial.PerformLayout();
            this.panel_tcp.ResumeLayout(false);
            this.panel_tcp.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView_recv)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView_analyzer)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.ProgressBar progressBar_cnn;
        private System.Windows.Forms.Button btn_connect;
        private System.Windows.Forms.ComboBox comboBox_pro_type;
        private System.Windows.Forms.Panel panel_serial;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.ComboBox cmbBox_stopbits;
        private System.Windows.Forms.ComboBox cmbBox_databits;
        private System.Windows.Forms.ComboBox cmbBox_parity;
        private System.Windows.Forms.ComboBox cmbBox_baud;
        private System.Windows.Forms.ComboBox cmbBox_com;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Panel panel_tcp;
        private System.Windows.Forms.TextBox textBox_rport;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private ip_input rip_input;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.Button btn_send;
        private System.Windows.Forms.TextBox Txt_send;
        private System.Windows.Forms.DataGridView dataGridView_recv;
        private System.Windows.Forms.DataGridView dataGridView_analyzer;
        private System.Windows.Forms.Button btn_clean;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column_Recv;
    }
}
