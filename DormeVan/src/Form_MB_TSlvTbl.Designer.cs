namespace DormeVan
{
    partial class Form_MB_TSlvTbl
    {
        /// <summary>
        /// 設計工具所需的變數。
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// 清除任何使用中的資源。
        /// </summary>
        /// <param name="disposing">如果應該處置 Managed 資源則為 true，否則為 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form 設計工具產生的程式碼

        /// <summary>
        /// 此為設計工具支援所需的方法 - 請勿使用程式碼編輯器修改
        /// 這個方法的內容。
        /// </summary>
        private void InitializeComponent()
        {
            this.dGridView_SlvTbl = new System.Windows.Forms.DataGridView();
            this.btn_add = new System.Windows.Forms.Button();
            this.btn_del = new System.Windows.Forms.Button();
            this.btn_submit = new System.Windows.Forms.Button();
            this.Column5 = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.Column3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dGridView_SlvTbl)).BeginInit();
            this.SuspendLayout();
            // 
            // dGridView_SlvTbl
            // 
            this.dGridView_SlvTbl.AllowUserToAddRows = false;
            this.dGridView_SlvTbl.AllowUserToDeleteRows = false;
            this.dGridView_SlvTbl.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.dGridView_SlvTbl.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dGridView_SlvTbl.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Column5,
            this.Column3,
            this.Column4,
            this.Column2,
            this.Column1});
            this.dGridView_SlvTbl.Dock = System.Windows.Forms.DockStyle.Top;
            this.dGridView_SlvTbl.Location = new System.Drawing.Point(0, 0);
            this.dGridView_SlvTbl.Name = "dGridView_SlvTbl";
            this.dGridView_SlvTbl.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Sunken;
            this.dGridView_SlvTbl.RowHeadersWidth = 50;
            this.dGridView_SlvTbl.RowTemplate.Height = 24;
            this.dGridView_SlvTbl.Size = new System.Drawing.Size(531, 194);
            this.dGridView_SlvTbl.TabIndex = 0;
            this.dGridView_SlvTbl.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dGridView_SlvTbl_CellClick);
            // 
            // btn_add
            // 
            this.btn_add.Location = new System.Drawing.Point(132, 200);
            this.btn_add.Name = "btn_add";
            this.btn_add.Size = new System.Drawing.Size(75, 33);
            this.btn_add.TabIndex = 1;
            this.btn_add.Text = "Add";
            this.btn_add.UseVisualStyleBackColor = true;
            this.btn_add.Click += new System.EventHandler(this.btn_add_Click);
            // 
            // btn_del
            // 
            this.btn_del.Location = new System.Drawing.Point(213, 200);
            this.btn_del.Name = "btn_del";
            this.btn_del.Size = new System.Drawing.Size(75, 33);
            this.btn_del.TabIndex = 2;
            this.btn_del.Text = "Delete";
            this.btn_del.UseVisualStyleBackColor = true;
            this.btn_del.Click += new System.EventHandler(this.btn_del_Click);
            // 
            // btn_submit
            // 
            this.btn_submit.Location = new System.Drawing.Point(294, 200);
            this.btn_submit.Name = "btn_submit";
            this.btn_submit.Size = new System.Drawing.Size(84, 33);
            this.btn_submit.TabIndex = 3;
            this.btn_submit.Text = "Submit";
            this.btn_submit.UseVisualStyleBackColor = true;
            this.btn_submit.Click += new System.EventHandler(this.btn_submit_Click);
            // 
            // Column5
            // 
            this.Column5.HeaderText = "Delete";
            this.Column5.Name = "Column5";
            this.Column5.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.Column5.Width = 68;
            // 
            // Column3
            // 
            this.Column3.HeaderText = "UID Min";
            this.Column3.Name = "Column3";
            this.Column3.Width = 106;
            // 
            // Column4
            // 
            this.Column4.HeaderText = "UID Max";
            this.Column4.Name = "Column4";
            this.Column4.Width = 108;
            // 
            // Column2
            // 
            this.Column2.HeaderText = "IP Address";
            this.Column2.Name = "Column2";
            this.Column2.Width = 130;
            // 
            // Column1
            // 
            this.Column1.HeaderText = "Port";
            this.Column1.Name = "Column1";
            this.Column1.Width = 65;
            // 
            // Form_MB_TSlvTbl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(531, 238);
            this.Controls.Add(this.btn_submit);
            this.Controls.Add(this.btn_del);
            this.Controls.Add(this.btn_add);
            this.Controls.Add(this.dGridView_SlvTbl);
            this.Font = new System.Drawing.Font("Segoe UI Symbol", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Form_MB_TSlvTbl";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "ModBus TCP Slave Table";
            this.Shown += new System.EventHandler(this.Form_MB_TSlvTbl_Shown);
            ((System.ComponentModel.ISupportInitialize)(this.dGridView_SlvTbl)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.DataGridView dGridView_SlvTbl;
        private System.Windows.Forms.Button btn_add;
        private System.Windows.Forms.Button btn_del;
        private System.Windows.Forms.Button btn_submit;
        private System.Windows.Forms.DataGridViewCheckBoxColumn Column5;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column3;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column4;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column2;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column1;
    }
}
